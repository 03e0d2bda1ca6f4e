<%@ Page Language="C#" MasterPageFile="~/Reseller/MasterPage.master" Inherits="Reseller_AddStudent" Title="AddStudent" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlHighGroups" runat="server" OnSelectedIndexChanged="ddlHighGroups_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlGroups" runat="server" />
    <asp:TextBox ID="txtNCode" runat="server" />
    <asp:TextBox ID="txtFName" runat="server" />
    <asp:TextBox ID="txtLName" runat="server" />
    <asp:TextBox ID="txtLFName" runat="server" />
    <asp:TextBox ID="txtLLName" runat="server" />
    <asp:TextBox ID="txtFatherName" runat="server" />
    <asp:TextBox ID="txtShsh" runat="server" />
    <asp:TextBox ID="txtBLocation" runat="server" />
    <asp:DropDownList ID="ddlSex" runat="server" />
    <asp:TextBox ID="txtTel" runat="server" />
    <asp:TextBox ID="txtMobil" runat="server" />
    <asp:TextBox ID="txtEmail" runat="server" />
    <asp:TextBox ID="txtAddress" runat="server" />
    <div id="errBoxStdExist" runat="server"></div>
    <div id="divSuccess" runat="server"></div>
    <asp:RequiredFieldValidator ID="LFNameValidator" runat="server" ControlToValidate="ddlHighGroups" />
    <asp:RequiredFieldValidator ID="LLNameValidator" runat="server" ControlToValidate="ddlHighGroups" />
    <asp:RequiredFieldValidator ID="FatherNameValidator" runat="server" ControlToValidate="ddlHighGroups" />
    <asp:RequiredFieldValidator ID="ShshValidator" runat="server" ControlToValidate="ddlHighGroups" />
    <asp:RequiredFieldValidator ID="BLocationValidator" runat="server" ControlToValidate="ddlHighGroups" />
    <asp:RequiredFieldValidator ID="TelValidator" runat="server" ControlToValidate="ddlHighGroups" />
    <asp:RequiredFieldValidator ID="MobilValidator" runat="server" ControlToValidate="ddlHighGroups" />
    <asp:RequiredFieldValidator ID="EmailValidator1" runat="server" ControlToValidate="ddlHighGroups" />
    <asp:RegularExpressionValidator ID="EmailValidator2" runat="server" ControlToValidate="ddlHighGroups" />
    <asp:RequiredFieldValidator ID="AddressValidator" runat="server" ControlToValidate="ddlHighGroups" />
</asp:Content>
