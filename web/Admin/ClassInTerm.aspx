<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_ClassInTerm" Title="ترم در کلاس" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><div><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
