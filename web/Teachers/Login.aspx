<%@ Page Language="C#" Inherits="Teachers_Login" %>
<!DOCTYPE html>
<html dir="rtl">
<head runat="server">
    <meta charset="utf-8" />
    <title>ورود اساتید</title>
    <link id="skin_color" runat="server" rel="stylesheet" />
</head>
<body>
    <form id="form1" runat="server">
        <h1><%= CenterName %></h1>
        <div id="ErrDiv" runat="server"><asp:Literal ID="StdFailureText" runat="server" /></div>
        <div>
            آموزشگاه <asp:DropDownList ID="ddlSchool" runat="server" />
            کد پرسنلی یا ایمیل <input type="text" id="txtNCode" runat="server" />
            رمز <input type="password" id="txtPassword" runat="server" />
            <asp:Button ID="btnStdLogin" runat="server" Text="ورود" OnClick="btnStdLogin_Click" />
        </div>
        <div id="form2" runat="server">
            <div id="Errdiv2" runat="server"><asp:Label ID="lblMessage" runat="server" Visible="false" /></div>
            آموزشگاه <asp:DropDownList ID="ddlSchool2" runat="server" />
            ایمیل <input type="text" id="txtEmail" runat="server" />
            <asp:Button ID="btnSendPass" runat="server" Text="ارسال رمز" OnClick="btnSendPass_Click" />
        </div>
        <div><%= Brand %></div>
    </form>
</body>
</html>
