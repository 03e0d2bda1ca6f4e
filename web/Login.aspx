<%@ Page Language="C#" Inherits="Login" %>
<!DOCTYPE html>
<html dir="rtl">
<head runat="server">
    <meta charset="utf-8" />
    <title>ورود مدیران</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1><%= CenterName %></h1>
        <div id="ErrDiv" runat="server"><asp:Literal ID="StdFailureText" runat="server" /></div>
        <div>
            نام کاربری <input type="text" id="txtusername" runat="server" />
            رمز <input type="password" id="txtPassword" runat="server" />
            <asp:Button ID="btnLogin" runat="server" Text="ورود" OnClick="btnLogin_Click" />
        </div>
        <div id="Errdiv2" runat="server"><asp:Label ID="lblMessage" runat="server" Visible="false" /></div>
        <div>
            ایمیل <input type="text" id="txtEmail" runat="server" />
            <asp:Button ID="btnSendPass" runat="server" Text="ارسال رمز" OnClick="btnSendPass_Click" />
        </div>
        <div><%= Brand %></div>
    </form>
</body>
</html>
