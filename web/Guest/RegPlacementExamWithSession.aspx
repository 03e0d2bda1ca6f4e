<%@ Page Language="C#" MasterPageFile="~/Guest/Guest.master" Inherits="Guest_RegPlacementExamWithSession" Title="RegPlacementExamWithSession" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><div><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Repeater ID="Repeater2" runat="server" OnItemCommand="Repeater2_ItemCommand">
        <ItemTemplate><div><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
