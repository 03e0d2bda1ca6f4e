<%@ Page Language="C#" MasterPageFile="~/Reseller/MasterPage.master" Inherits="Reseller_ChangePassword" Title="ChangePassword" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:TextBox ID="ConfirmNewPassword" runat="server" />
    <asp:TextBox ID="NewPassword" runat="server" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:TextBox ID="CurrentPassword" runat="server" />
</asp:Content>
