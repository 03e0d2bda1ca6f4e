<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_ShowMessage" Title="نمایش پیام" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    عنوان: <asp:Label ID="lblSubject" runat="server" />
    تاریخ: <asp:Label ID="lblDate" runat="server" />
    <asp:Label ID="lblSender" runat="server" />
    <div id="MessageBody"><%= ViewState["MessageBody"] %></div>
    <% if (Convert.ToString(ViewState["Attachment"]) != "") { %><a id="attachment" href="../<%= ViewState["Attachment"] %>">پیوست</a><% } %>
</asp:Content>
