<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_StudentAccessDtls" Title="StudentAccessDtls" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlSchool" runat="server" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
    <asp:Repeater ID="Repeater3" runat="server">
        <ItemTemplate><div><asp:Literal ID="chkAll" runat="server" /><asp:Literal ID="chkSelect" runat="server" /><asp:Literal ID="hiddenItemID" runat="server" /><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Label ID="lblMessage" runat="server" />
</asp:Content>
