<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_AccessLevelDtls" Title="جزئیات سطح دسترسی" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Repeater ID="Repeater3" runat="server">
        <HeaderTemplate><table><tr><th><asp:CheckBox ID="chkAll" runat="server" AutoPostBack="true" OnCheckedChanged="chkAll_CheckedChanged" Text="همه" /></th><th>مورد</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><asp:CheckBox ID="chkSelect" runat="server" Checked='<%# GetEnable(Eval("Enable")) %>' /><asp:HiddenField ID="hiddenItemID" runat="server" Value='<%# Eval("ItemID") %>' /></td><td><%# Eval("ItemText") %></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <asp:Button ID="btnReg" runat="server" Text="ثبت" OnClick="btnReg_Click" />
    <asp:Label ID="lblMessage" runat="server" />
</asp:Content>
