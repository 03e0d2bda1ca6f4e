<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_CreateUser" Title="ایجاد کاربر" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlSchool" runat="server" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
    <asp:TextBox ID="txtFullName" runat="server" />
    <asp:TextBox ID="txtEmail" runat="server" />
    <asp:TextBox ID="txtUserName" runat="server" />
    <asp:DropDownList ID="ddlAccessLevel" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:TextBox ID="txtPass" runat="server" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:TextBox ID="txtConfirmPass" runat="server" />
</asp:Content>
