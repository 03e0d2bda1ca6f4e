<%@ Page Language="C#" MasterPageFile="~/Reseller/MasterPage.master" Inherits="Reseller_AccessDenied" Title="عدم دسترسی" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    شما به این صفحه دسترسی ندارید
</asp:Content>
