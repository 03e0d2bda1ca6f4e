<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_StudentsMessages" Title="پیام ها زبان آموزان" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Repeater ID="rptr" runat="server" OnItemCommand="rptr_ItemCommand">
        <ItemTemplate><div><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
    <pg:PagingControl ID="Paging1" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
</asp:Content>
