<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_Registration" Title="ثبت نام" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblCurrTerm" runat="server" />
    <asp:DropDownList ID="ddlTerms" runat="server" OnSelectedIndexChanged="ddlTerms_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlLevelGroup" runat="server" OnSelectedIndexChanged="ddlLevelGroup_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlLevel" runat="server" OnSelectedIndexChanged="ddlLevel_SelectedIndexChanged" />
    <asp:Panel ID="pnlReserve" runat="server"></asp:Panel>
    <asp:Label ID="lblStatus" runat="server" />
    <div id="errBox" runat="server"></div>
    <asp:Label ID="lblMessage" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="rptrDiscounts" runat="server">
        <ItemTemplate><div><asp:Literal ID="Repeater2" runat="server" /><asp:Literal ID="lblClassCode" runat="server" /><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand" OnItemDataBound="Repeater1_ItemDataBound">
        <ItemTemplate><div><asp:Literal ID="Repeater2" runat="server" /><asp:Literal ID="lblClassCode" runat="server" /><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
    <pg:PagingControl ID="Paging1" runat="server" />
</asp:Content>
