<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_SendMessageToTeachers" Title="SendMessageToTeachers" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <div id="errBox" runat="server"></div>
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><div><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
    <div id="pnlAll" runat="server"></div>
</asp:Content>
