<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_GetwayProps" Title="GetwayProps" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblMessage" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><div><asp:Literal ID="TextBox1" runat="server" /><asp:Literal ID="hPropID" runat="server" /><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
