<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_SendMessageToStudents" Title="ارسال پیام به هم کلاسی ها" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="pnlAll" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server">
        <HeaderTemplate><table><tr><th>کلاس</th><th>ترم</th><th>درس</th><th>استاد</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("ClassCode") %></td><td><%# Eval("TermName") %></td><td><%# Eval("LevelName") %></td><td><%# Eval("TeacherFullName") %></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    </div>
</asp:Content>
