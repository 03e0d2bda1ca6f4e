<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_StudentsInClass" Title="کلاس در زبان آموزان" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater3" runat="server">
        <ItemTemplate><div><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
