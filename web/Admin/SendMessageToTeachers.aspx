<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_SendMessageToTeachers" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="pnlAll" runat="server">
        </div>
    </form>
</body>
</html>
