<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_SendAlert" Title="صدور اخطار" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">

</asp:Content>
