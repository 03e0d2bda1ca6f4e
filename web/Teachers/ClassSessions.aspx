<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_ClassSessions" Title="جلسات کلاس" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Repeater ID="Repeater1" runat="server" OnItemDataBound="Repeater1_ItemDataBound" OnItemCommand="Repeater1_ItemCommand">
        <HeaderTemplate><table id="classes"><tr><th>کلاس</th><th>درس</th><th>ترم</th><th>زمان</th><th></th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><asp:Label ID="lblClassCode" runat="server" Text='<%# Eval("ClassCode") %>' /> <%# Eval("ClassTitle") %></td><td><%# Eval("LevelName") %></td><td><%# Eval("TermName") %></td>
            <td><asp:Repeater ID="Repeater2" runat="server"><ItemTemplate><%# Eval("DayName") %> <%# Eval("TimeName") %> <%# Eval("RoomName") %><br /></ItemTemplate></asp:Repeater></td>
            <td><asp:LinkButton ID="lnkScores" runat="server" CommandName="Scores" CommandArgument='<%# Eval("ClassCode") %>' Text="نمرات" /></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater3" runat="server" OnItemCommand="Repeater3_ItemCommand">
        <HeaderTemplate><table id="sessions"><tr><th>جلسه</th><th>تاریخ</th><th>روز</th><th>ساعت</th><th>وضعیت</th><th></th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("SessionNumber") %></td><td><%# Eval("SessionDate") %></td><td><%# Eval("DayName") %></td><td><%# Eval("TimeName") %></td><td><%# Eval("Status") %></td>
            <td><asp:LinkButton ID="lnkAttend" runat="server" CommandName="Attend" CommandArgument='<%# Eval("SessionID") %>' Text="حضور و غیاب" /></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
</asp:Content>
