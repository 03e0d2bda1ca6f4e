<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_StudentSalary" Title="شهریه زبان آموز" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <img id="bpm" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <ItemTemplate><div><asp:Literal ID="lblClassCode" runat="server" /><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Label ID="lblClassName" runat="server" />
    <asp:Label ID="lblRemain" runat="server" />
    <asp:TextBox ID="txtPayAmount" runat="server" />
    <asp:Panel ID="pnlPay" runat="server"></asp:Panel>
    <asp:HyperLink ID="HyperLink1" runat="server" Text="HyperLink1" />
    <asp:Literal ID="Literal1" runat="server" />
    <asp:Repeater ID="Repeater2" runat="server">
        <ItemTemplate><div><asp:Literal ID="lblClassCode" runat="server" /><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Literal ID="lblmessage" runat="server" />
</asp:Content>
