<%@ Page Language="C#" MasterPageFile="~/Reseller/MasterPage.master" Inherits="Reseller_Login" Title="ورود" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>ورود نمایندگان <%= CenterName %></h3>
    <p>نام کاربری یا ایمیل: <input type="text" id="txtNCode" runat="server" /></p>
    <p>رمز: <input type="password" id="txtPassword" runat="server" /></p>
    <asp:Button ID="btnStdLogin" runat="server" Text="ورود" OnClick="btnStdLogin_Click" />
    <div id="ErrDiv" runat="server"><asp:Literal ID="StdFailureText" runat="server" /></div>
    <p>ایمیل: <input type="text" id="txtEmail" runat="server" /></p>
    <asp:Button ID="btnSendPass" runat="server" Text="ارسال رمز" OnClick="btnSendPass_Click" />
    <div id="Errdiv2" runat="server"><asp:Label ID="lblMessage" runat="server" /></div>
</asp:Content>
