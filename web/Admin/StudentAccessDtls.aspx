<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_StudentAccessDtls" Title="دسترسی زبان آموزان" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlSchool" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
    <table id="items">
    <asp:Repeater ID="Repeater3" runat="server">
        <HeaderTemplate><tr><th><asp:CheckBox ID="chkAll" runat="server" AutoPostBack="true" OnCheckedChanged="chkAll_CheckedChanged" Text="همه" /></th><th>بخش</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><asp:CheckBox ID="chkSelect" runat="server" Checked='<%# GetEnable(Eval("Enable")) %>' />
            <asp:HiddenField ID="hiddenItemID" runat="server" Value='<%# Eval("ItemID") %>' /></td><td><%# Eval("ItemName") %></td></tr></ItemTemplate>
    </asp:Repeater>
    </table>
    <asp:Button ID="btnReg" runat="server" Text="ذخیره" OnClick="btnReg_Click" />
    <asp:Label ID="lblMessage" runat="server" />
</asp:Content>
