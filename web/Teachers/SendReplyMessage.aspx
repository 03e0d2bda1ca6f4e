<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_SendReplyMessage" Title="ارسال پاسخ پیام" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">

</asp:Content>
