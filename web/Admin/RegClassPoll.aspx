<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_RegClassPoll" Title="ثبت کلاس نظرسنجی" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <p><%= msg %></p>
</asp:Content>
