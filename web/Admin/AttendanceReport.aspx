<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_AttendanceReport" Title="گزارش حضور و غیاب" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlSchool" runat="server" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:DropDownList ID="ddlHighGrp" runat="server" OnSelectedIndexChanged="ddlHighGrp_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlGroup" runat="server" />
    <asp:DropDownList ID="ddlTerms" runat="server" OnSelectedIndexChanged="ddlTerms_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlLevel" runat="server" OnSelectedIndexChanged="ddlLevel_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlLevelGroup" runat="server" OnSelectedIndexChanged="ddlLevelGroup_SelectedIndexChanged" />
    <asp:Label ID="lblCount" runat="server" />
    <asp:Repeater ID="rptrClasses" runat="server">
        <ItemTemplate><div><asp:Literal ID="lblClassCode" runat="server" /><asp:Literal ID="rbClass" runat="server" /><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:CheckBox ID="chkAbsents" runat="server" Text="chkAbsents" />
    <pdc:PersianDateTextBox ID="pdBeginDate" runat="server" />
    <pdc:PersianDateTextBox ID="pdEndDate" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><div><asp:Literal ID="lblClassCode" runat="server" /><asp:Literal ID="rbClass" runat="server" /><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
    <pg:PagingControl ID="Paging1" runat="server" />
</asp:Content>
