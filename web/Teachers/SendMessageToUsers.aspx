<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_SendMessageToUsers" Title="ارسال پیام به کاربران" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="pnlAll" runat="server"></div>
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><div><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Literal ID="FailureText" runat="server" />
</asp:Content>
