<%@ Page Language="C#" MasterPageFile="~/Reseller/MasterPage.master" Inherits="Reseller_Login" Title="ورود" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <input type="text" id="txtNCode" runat="server" />
    <input type="password" id="txtPassword" runat="server" />
    <div id="ErrDiv" runat="server"></div>
    <asp:Literal ID="StdFailureText" runat="server" />
    <input type="text" id="txtEmail" runat="server" />
    <div id="Errdiv2" runat="server"></div>
    <asp:Label ID="lblMessage" runat="server" />
</asp:Content>
