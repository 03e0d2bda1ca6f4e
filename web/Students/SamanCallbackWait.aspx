<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_SamanCallbackWait" Title="نتیجه پرداخت" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblMessage" runat="server" />
    <asp:Label ID="lblAuthority" runat="server" />
    <asp:Label ID="lblResult" runat="server" />
</asp:Content>
