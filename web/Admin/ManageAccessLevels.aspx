<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_ManageAccessLevels" Title="ManageAccessLevels" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:TextBox ID="txtlevelName" runat="server" />
    <asp:DropDownList ID="ddlSchool" runat="server" />
    <asp:Label ID="lblMessage" runat="server" />
</asp:Content>
