<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Upload" Title="بارگذاری" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">

</asp:Content>
