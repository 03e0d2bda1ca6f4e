<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_Message" Title="پیام" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblSubject" runat="server" />
    <asp:Label ID="lblDate" runat="server" />
    <asp:Label ID="lblSender" runat="server" />
    <asp:Label ID="lblSender2" runat="server" />
    <div id="body"><%= ViewState["MessageBody"] %></div>
    <% if (Convert.ToString(ViewState["Attachment"]) != "") { %><a id="attachment" href="../<%= ViewState["Attachment"] %>">پیوست</a><% } %>
</asp:Content>
