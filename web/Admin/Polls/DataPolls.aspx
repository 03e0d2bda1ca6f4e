<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_Polls_DataPolls" Title="DataPolls" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Repeater ID="rptrPolls" runat="server">
        <ItemTemplate><div><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
