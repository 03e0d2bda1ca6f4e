<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_DeleteMessages" Title="حذف پیام ها" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">

</asp:Content>
