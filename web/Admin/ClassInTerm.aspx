<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_ClassInTerm" Title="کلاس های ترم" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server">
        <HeaderTemplate><table><tr><th>کلاس</th><th>ترم</th><th>استاد</th><th>درس</th><th>نوع</th><th>ویژگی</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("ClassCode") %></td><td><%# Eval("TermName") %></td><td><%# Eval("TeacherName") %></td><td><%# Eval("LevelName") %></td><td><%# Eval("ClassTypeName") %></td><td><%# Eval("Property") %></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
</asp:Content>
