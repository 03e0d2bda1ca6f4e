<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_Reserve" Title="رزرو" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblMessage" runat="server" />
    <asp:Label ID="lblCurrTerm" runat="server" />
    <asp:DropDownList ID="cmbTerm" runat="server" />
    <asp:Label ID="lblTermName" runat="server" />
    <asp:DropDownList ID="cmbLevelGroups" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmbLevelGroups_SelectedIndexChanged" />
    <asp:Label ID="lblLevelGrpName" runat="server" />
    <asp:DropDownList ID="cmbLevel" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmbLevel_SelectedIndexChanged" />
    <asp:Label ID="lblLevelName" runat="server" />
    <asp:TextBox ID="txtSalary" runat="server" />
    <asp:Label ID="lblMinSalary" runat="server" />
    <asp:Button ID="btnReg" runat="server" Text="رزرو" OnClick="btnReg_Click" />
    <asp:Literal ID="FailureText" runat="server" />
</asp:Content>
