<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_Discounts" Title="Discounts" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlSchool" runat="server" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="rptrDiscounts" runat="server" OnItemCommand="rptrDiscounts_ItemCommand">
        <ItemTemplate><div><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
