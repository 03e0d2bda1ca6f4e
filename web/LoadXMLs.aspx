<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="LoadXMLs" Title="LoadXMLs" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblMessage" runat="server" />
</asp:Content>
