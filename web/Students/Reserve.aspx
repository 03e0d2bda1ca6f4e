<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_Reserve" Title="Reserve" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblMessage" runat="server" />
    <asp:Label ID="lblCurrTerm" runat="server" />
    <asp:DropDownList ID="cmbTerm" runat="server" />
    <asp:Label ID="lblTermName" runat="server" />
    <asp:DropDownList ID="cmbLevelGroups" runat="server" OnSelectedIndexChanged="cmbLevelGroups_SelectedIndexChanged" />
    <asp:Label ID="lblLevelGrpName" runat="server" />
    <asp:DropDownList ID="cmbLevel" runat="server" OnSelectedIndexChanged="cmbLevel_SelectedIndexChanged" />
    <asp:Label ID="lblLevelName" runat="server" />
    <asp:TextBox ID="txtSalary" runat="server" />
    <asp:Label ID="lblMinSalary" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
</asp:Content>
