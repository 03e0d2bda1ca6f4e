<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_SendReplyMessage" Title="ارسال پاسخ پیام" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">

</asp:Content>
