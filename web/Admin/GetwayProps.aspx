<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_GetwayProps" Title="تنظیمات درگاه" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <%= ViewState["SchoolName"] %> - <%= ViewState["GetwayName"] %>
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server">
        <HeaderTemplate><table></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("PropName") %></td><td><asp:TextBox ID="TextBox1" runat="server" Text='<%# Eval("PropValue") %>' /><asp:HiddenField ID="hPropID" runat="server" Value='<%# Eval("ID") %>' /></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <asp:Button ID="btnReg" runat="server" Text="ذخیره" OnClick="btnReg_Click" />
    <asp:Label ID="lblMessage" runat="server" />
</asp:Content>
