<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_SendAlert" Title="SendAlert" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">

</asp:Content>
