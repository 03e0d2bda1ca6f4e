<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_Discounts" Title="Discounts" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlSchool" runat="server" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="rptrDiscounts" runat="server" OnItemCommand="rptrDiscounts_ItemCommand">
        <ItemTemplate><div><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
