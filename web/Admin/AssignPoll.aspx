<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_AssignPoll" Title="AssignPoll" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">

</asp:Content>
