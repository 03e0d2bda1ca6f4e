<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_OnlinePaymentsReport" Title="OnlinePaymentsReport" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlSchool" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:DropDownList ID="ddlType" runat="server" />
    <pdc:PersianDateTextBox ID="pdBeginDate" runat="server" />
    <pdc:PersianDateTextBox ID="pdEndDate" runat="server" />
    <asp:Label ID="lblCount" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><div><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
    <pg:PagingControl ID="Paging1" runat="server" />
    <asp:Label ID="lblSum" runat="server" />
</asp:Content>
