<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="CImage" Title="CImage" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">

</asp:Content>
