<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_WaitList" Title="فهرست انتظار" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Image ID="bpm" runat="server" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:Label ID="lblCurrTerm" runat="server" />
    <asp:DropDownList ID="cmbLevelGroups" runat="server" OnSelectedIndexChanged="cmbLevelGroups_SelectedIndexChanged" />
    <asp:DropDownList ID="cmbLevel" runat="server" OnSelectedIndexChanged="cmbLevel_SelectedIndexChanged" />
    <asp:TextBox ID="txtSalary" runat="server" />
    <asp:Label ID="lblMinSalary" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <ItemTemplate><div><asp:Literal ID="lblSalary" runat="server" /><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:DropDownList ID="cmbTerm" runat="server" />
    <asp:Literal ID="Literal1" runat="server" />
</asp:Content>
