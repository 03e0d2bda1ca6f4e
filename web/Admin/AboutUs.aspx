<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_AboutUs" Title="درباره ما" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <ck:CkEditor ID="editor1" runat="server" />
    <asp:Button ID="btnSave" runat="server" Text="ذخیره" OnClick="btnSave_Click" />
    <asp:Label ID="lblMessage" runat="server" />
</asp:Content>
