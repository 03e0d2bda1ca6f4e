<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_ClassAttachment" Title="پیوست کلاس" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server" OnItemDataBound="Repeater1_ItemDataBound" OnItemCommand="Repeater1_ItemCommand">
        <HeaderTemplate><table id="classes"><tr><th>کلاس</th><th>درس</th><th>ترم</th><th>زمان</th><th></th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><asp:Label ID="lblClassCode" runat="server" Text='<%# Eval("ClassCode") %>' /> <%# Eval("ClassTitle") %></td><td><%# Eval("LevelName") %></td><td><%# Eval("TermName") %></td>
            <td><asp:Repeater ID="Repeater2" runat="server"><ItemTemplate><%# Eval("DayName") %> <%# Eval("TimeName") %> <%# Eval("RoomName") %><br /></ItemTemplate></asp:Repeater></td>
            <td><a href="DataAttachment.aspx?cid=<%# Eval("ClassCode") %>&amp;sid=<%# Session["SchoolID"] %>">فایل ها</a> <asp:LinkButton ID="lnkScores" runat="server" CommandName="Scores" CommandArgument='<%# Eval("ClassCode") %>' Text="نمرات" /></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
</asp:Content>
