<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_DeleteMessages" Title="حذف پیام ها" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">

</asp:Content>
