<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_CustomRepCardEn" Title="CustomRepCardEn" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Image ID="Logo" runat="server" />
    <asp:Image ID="Image1" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater2" runat="server" OnItemDataBound="Repeater2_ItemDataBound">
        <ItemTemplate><div><asp:Literal ID="hScore" runat="server" /><asp:Literal ID="imgExcellent" runat="server" /><asp:Literal ID="imgGood" runat="server" /><asp:Literal ID="imgNeed" runat="server" /><asp:Literal ID="imgNot" runat="server" /><asp:Literal ID="imgOK" runat="server" /><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
