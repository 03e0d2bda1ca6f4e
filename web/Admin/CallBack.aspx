<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_CallBack" Title="نتیجه پرداخت" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:Label ID="lblResult" runat="server" />
    <asp:Label ID="lblAuthority" runat="server" />
    <asp:Label ID="lblID" runat="server" />
</asp:Content>
