<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_Attend" Title="حضور و غیاب" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <HeaderTemplate><table><tr><th>کلاس</th><th>ترم</th><th>درس</th><th>استاد</th><th></th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("ClassCode") %></td><td><%# Eval("TermName") %></td><td><%# Eval("LevelName") %></td><td><%# Eval("TeacherFullName") %></td>
            <td><asp:LinkButton ID="lnkAttend" runat="server" CommandName="GetAttend" CommandArgument='<%# Eval("ClassCode") %>' Text="حضور و غیاب" /></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <asp:HyperLink ID="HyperLink1" runat="server" NavigateUrl="#" Text="" />
    <asp:Label ID="lblClassName" runat="server" />
    <asp:Literal ID="Literal1" runat="server" />
    <asp:Repeater ID="Repeater2" runat="server">
        <HeaderTemplate><table id="attend"><tr><th>جلسه</th><th>تاریخ</th><th>روز</th><th>ساعت</th><th>حضور</th><th>توضیح</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("SessionNumber") %></td><td><%# Eval("SessionDate") %></td><td><%# Eval("DayName") %></td><td><%# Eval("TimeName") %></td><td><%# Eval("PresentAbsent") %></td><td><%# Eval("Desciption") %></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
</asp:Content>
