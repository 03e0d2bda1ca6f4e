<%@ Page Language="C#" MasterPageFile="~/Reseller/MasterPage.master" Inherits="Reseller_RegisterReport" Title="ثبت گزارش" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlHighGrp" runat="server" OnSelectedIndexChanged="ddlHighGrp_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlGroup" runat="server" />
    <asp:DropDownList ID="ddlTerms" runat="server" />
    <asp:DropDownList ID="ddlTeachers" runat="server" />
    <asp:DropDownList ID="ddlClassTypes" runat="server" />
    <asp:DropDownList ID="ddlLevelGroup" runat="server" OnSelectedIndexChanged="ddlLevelGroup_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlLevel" runat="server" />
    <asp:TextBox ID="txtSearchFname" runat="server" />
    <asp:TextBox ID="txtSearchLname" runat="server" />
    <pdc:PersianDateTextBox ID="pdBeginDate" runat="server" />
    <pdc:PersianDateTextBox ID="pdEndDate" runat="server" />
    <asp:Label ID="lblCount" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <ItemTemplate><div><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
    <pg:PagingControl ID="Paging1" runat="server" />
</asp:Content>
