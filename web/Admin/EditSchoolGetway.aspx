<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_EditSchoolGetway" Title="EditSchoolGetway" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:DropDownList ID="ddlSchool" runat="server" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlHighGroups" runat="server" OnSelectedIndexChanged="ddlHighGroups_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlLevelGroups" runat="server" />
    <asp:DropDownList ID="ddlGetways" runat="server" />
    <asp:DropDownList ID="ddlBankAccounts" runat="server" />
    <asp:Button ID="btnReg" runat="server" Text="ثبت" OnClick="btnReg_Click" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
</asp:Content>
