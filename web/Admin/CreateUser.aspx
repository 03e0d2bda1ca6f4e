<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_CreateUser" Title="ایجاد کاربر" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <p>شعبه: <asp:DropDownList ID="ddlSchool" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" /></p>
    <p>سطح دسترسی: <asp:DropDownList ID="ddlAccessLevel" runat="server" /></p>
    <p>نام کامل: <asp:TextBox ID="txtFullName" runat="server" /></p>
    <p>ایمیل: <asp:TextBox ID="txtEmail" runat="server" /></p>
    <p>نام کاربری: <asp:TextBox ID="txtUserName" runat="server" /></p>
    <p>رمز: <asp:TextBox ID="txtPass" runat="server" TextMode="Password" /></p>
    <p>تکرار رمز: <asp:TextBox ID="txtConfirmPass" runat="server" TextMode="Password" /></p>
    <asp:Button ID="btnSave" runat="server" Text="ذخیره" OnClick="btnSave_Click" />
    <asp:Label ID="lblMessage" runat="server" />
</asp:Content>
