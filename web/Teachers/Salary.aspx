<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_Salary" Title="شهریه" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">

</asp:Content>
