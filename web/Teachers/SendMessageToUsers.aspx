<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_SendMessageToUsers" Title="ارسال پیام به کاربران" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="pnlAll" runat="server"></div>
    <asp:Repeater ID="Repeater1" runat="server">
        <HeaderTemplate><table id="managers"><tr><th>نام</th><th>نام کاربری</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("FullName") %></td><td><%# Eval("username") %></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <asp:Literal ID="FailureText" runat="server" />
</asp:Content>
