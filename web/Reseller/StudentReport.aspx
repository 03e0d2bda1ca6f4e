<%@ Page Language="C#" MasterPageFile="~/Reseller/MasterPage.master" Inherits="Reseller_StudentReport" Title="گزارش زبان آموز" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlHighGrp" runat="server" OnSelectedIndexChanged="ddlHighGrp_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlGroup" runat="server" />
    <asp:TextBox ID="txtSearch" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><div><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
    <pg:PagingControl ID="Paging1" runat="server" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:Label ID="lblCount" runat="server" />
</asp:Content>
