<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_StudentClasses" Title="کلاس های من" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server" OnItemDataBound="Repeater1_ItemDataBound" OnItemCommand="Repeater1_ItemCommand">
        <HeaderTemplate><table><tr><th>کلاس</th><th>عنوان</th><th>ترم</th><th>درس</th><th>استاد</th><th>زمان</th><th></th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><asp:Label ID="lblClassCode" runat="server" Text='<%# Eval("ClassCode") %>' /></td><td><%# Eval("ClassTitle") %></td><td><%# Eval("TermName") %></td><td><%# Eval("LevelName") %></td><td><%# Eval("TeacherFullName") %></td>
            <td><asp:Repeater ID="Repeater2" runat="server"><ItemTemplate><%# Eval("DayName") %> <%# Eval("TimeName") %> <%# Eval("RoomName") %><br /></ItemTemplate></asp:Repeater></td>
            <td><asp:LinkButton ID="lnkDel" runat="server" CommandName="delReg" CommandArgument='<%# Eval("RegisterCode") %>' Visible='<%# !Convert.ToBoolean(Eval("isOK")) %>' Text="حذف" /></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
</asp:Content>
