<%@ Page Language="C#" MasterPageFile="~/Reseller/MasterPage.master" Inherits="Reseller_Registration" Title="ثبت نام" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblStudent" runat="server" />
    <asp:DropDownList ID="ddlTerms" runat="server" OnSelectedIndexChanged="ddlTerms_SelectedIndexChanged" />
    <asp:Label ID="lblCurrTerm" runat="server" />
    <asp:DropDownList ID="ddlHighGrp" runat="server" OnSelectedIndexChanged="ddlHighGrp_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlGroup" runat="server" OnSelectedIndexChanged="ddlGroup_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlLevelGroup" runat="server" OnSelectedIndexChanged="ddlLevelGroup_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlLevel" runat="server" OnSelectedIndexChanged="ddlLevel_SelectedIndexChanged" />
    <asp:Literal ID="FailureText" runat="server" />
    <div id="errBox" runat="server"></div>
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <ItemTemplate><div><asp:Literal ID="Repeater2" runat="server" /><asp:Literal ID="lblClassCode" runat="server" /><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
    <pg:PagingControl ID="Paging1" runat="server" />
    <asp:Label ID="lblMessage" runat="server" />
</asp:Content>
