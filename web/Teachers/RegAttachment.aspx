<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_RegAttachment" Title="ثبت پیوست" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <p><%= msg %></p>
</asp:Content>
