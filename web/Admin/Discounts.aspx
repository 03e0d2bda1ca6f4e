<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_Discounts" Title="تخفیف ها" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlSchool" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
    <asp:Literal ID="FailureText" runat="server" />
    <table>
    <asp:Repeater ID="rptrDiscounts" runat="server" OnItemCommand="rptrDiscounts_ItemCommand">
        <ItemTemplate><tr><td><%# Eval("DiscountName") %></td><td><%# (bool)Eval("Active") ? "فعال" : "غیر فعال" %></td>
            <td><asp:LinkButton ID="lnkActivate" runat="server" CommandName="Activate" CommandArgument='<%# Eval("DiscountTypeCode") %>' Text="فعال / غیر فعال" /></td></tr></ItemTemplate>
    </asp:Repeater>
    </table>
</asp:Content>
