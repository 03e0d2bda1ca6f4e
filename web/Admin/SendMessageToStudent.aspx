<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_SendMessageToStudent" Title="ارسال پیام به زبان آموز" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="pnlAll" runat="server"></div>
</asp:Content>
