<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_SelectPoll" Title="SelectPoll" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlPolls" runat="server" />
</asp:Content>
