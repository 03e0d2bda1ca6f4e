<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_RegQuestionOption" Title="ثبت سوال گزینه" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="msg"><%= msg %></div>
</asp:Content>
