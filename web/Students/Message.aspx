<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_Message" Title="پیام" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3><asp:Label ID="lblSubject" runat="server" /></h3>
    <p><asp:Label ID="lblDate" runat="server" /> <asp:Label ID="lblSender" runat="server" /></p>
    <div><%= ViewState["MessageBody"] %></div>
    <% if (Convert.ToString(ViewState["Attachment"]) != "") { %><a id="attachment" href="../<%= ViewState["Attachment"] %>">پیوست</a><% } %>
    <p><asp:Label ID="lblSender2" runat="server" /></p>
</asp:Content>
