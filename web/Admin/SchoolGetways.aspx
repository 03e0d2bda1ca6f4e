<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_SchoolGetways" Title="SchoolGetways" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlSchool" runat="server" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlHighGroups" runat="server" OnSelectedIndexChanged="ddlHighGroups_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlLevelGroups" runat="server" />
    <asp:DropDownList ID="ddlGetways" runat="server" />
    <asp:DropDownList ID="ddlBankAccounts" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <ItemTemplate><div><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
