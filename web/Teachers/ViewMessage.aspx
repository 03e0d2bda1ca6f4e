<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_ViewMessage" Title="مشاهده پیام" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Label ID="lblSubject" runat="server" />
    <asp:Label ID="lblSender" runat="server" />
    <asp:Label ID="lblDate" runat="server" />
    <div id="body"><%= ViewState["MessageBody"] %></div>
    <% if (Convert.ToString(ViewState["Attachment"]) != "") { %><a id="attachment" href="../<%= ViewState["Attachment"] %>">پیوست</a><% } %>
    <asp:Label ID="lblmessage" runat="server" />
    <div id="errBox2" runat="server"></div>
    <asp:TextBox ID="txtSubject" runat="server" />
    <ck:CkEditor ID="txtBody" runat="server" />
    <asp:FileUpload ID="FileUpload1" runat="server" />
    <asp:Button ID="btnSend" runat="server" Text="ارسال" OnClick="btnSend_Click" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtSubject" />
</asp:Content>
