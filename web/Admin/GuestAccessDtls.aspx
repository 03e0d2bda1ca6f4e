<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_GuestAccessDtls" Title="دسترسی مهمان" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlSchool" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
    <table>
    <asp:Repeater ID="Repeater3" runat="server">
        <HeaderTemplate><tr><th><asp:CheckBox ID="chkAll" runat="server" AutoPostBack="true" OnCheckedChanged="chkAll_CheckedChanged" Text="همه" /></th><th>صفحه</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><asp:CheckBox ID="chkSelect" runat="server" Checked='<%# GetEnable(Eval("Enable")) %>' /><asp:HiddenField ID="hiddenItemID" runat="server" Value='<%# Eval("ItemID") %>' /></td><td><%# Eval("ItemName") %></td></tr></ItemTemplate>
    </asp:Repeater>
    </table>
    <asp:Repeater ID="rptrGuestFields" runat="server">
        <ItemTemplate><div>
            <asp:CheckBox ID="chkShsh" runat="server" Text="شماره شناسنامه" Checked='<%# GetEnable(Eval("Shsh")) %>' />
            <asp:CheckBox ID="chkLFName" runat="server" Text="نام لاتین" Checked='<%# GetEnable(Eval("LFName")) %>' />
            <asp:CheckBox ID="chkLLName" runat="server" Text="نام خانوادگی لاتین" Checked='<%# GetEnable(Eval("LLName")) %>' />
            <asp:CheckBox ID="chkFatherName" runat="server" Text="نام پدر" Checked='<%# GetEnable(Eval("FatherName")) %>' />
            <asp:CheckBox ID="chkBLocation" runat="server" Text="محل تولد" Checked='<%# GetEnable(Eval("BLocation")) %>' />
            <asp:CheckBox ID="chkEmail" runat="server" Text="ایمیل" Checked='<%# GetEnable(Eval("Email")) %>' />
            <asp:CheckBox ID="chkTel" runat="server" Text="تلفن" Checked='<%# GetEnable(Eval("Tel")) %>' />
            <asp:CheckBox ID="chkMobil" runat="server" Text="موبایل" Checked='<%# GetEnable(Eval("Mobil")) %>' />
            <asp:CheckBox ID="chkAddress" runat="server" Text="آدرس" Checked='<%# GetEnable(Eval("Address")) %>' />
        </div></ItemTemplate>
    </asp:Repeater>
    <asp:Button ID="btnReg" runat="server" Text="ثبت" OnClick="btnReg_Click" />
    <asp:Label ID="lblMessage" runat="server" />
</asp:Content>
