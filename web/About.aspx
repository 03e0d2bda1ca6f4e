<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="About" Title="درباره" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">

</asp:Content>
