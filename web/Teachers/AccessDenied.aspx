<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Title="عدم دسترسی" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    شما به این صفحه دسترسی ندارید
</asp:Content>
