<%@ Page Language="C#" MasterPageFile="~/Reseller/MasterPage.master" Inherits="Reseller_AccessDenied" Title="AccessDenied" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">

</asp:Content>
