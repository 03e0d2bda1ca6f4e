<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_DataAttachment" Title="پیوست فهرست" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Repeater ID="rptrAttachment" runat="server">
        <ItemTemplate><div><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
