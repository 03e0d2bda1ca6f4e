<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_Settings" Title="تنظیمات" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:TextBox ID="txtCenterName" runat="server" />
    <asp:TextBox ID="txtCenterAddress" runat="server" />
    <asp:TextBox ID="txtCenterPhones" runat="server" />
    <asp:TextBox ID="txtWebSite" runat="server" />
    <asp:TextBox ID="txtStudentName" runat="server" />
    <asp:Image ID="Image1" runat="server" />
    <asp:CheckBox ID="chkRepCardFa" runat="server" Text="chkRepCardFa" />
    <asp:CheckBox ID="chkRepCardEn" runat="server" Text="chkRepCardEn" />
    <asp:CheckBox ID="chkGuestActive" runat="server" Text="chkGuestActive" />
    <asp:DropDownList ID="ddlGuestPass" runat="server" />
    <asp:TextBox ID="txtFromEmail" runat="server" />
    <asp:TextBox ID="txtPassword" runat="server" />
    <asp:TextBox ID="txtHost" runat="server" />
    <asp:TextBox ID="txtEmailName" runat="server" />
    <asp:TextBox ID="txtEmailPort" runat="server" />
    <asp:CheckBox ID="chkNeedConfirmMessages" runat="server" Text="chkNeedConfirmMessages" />
    <asp:Button ID="btnReg" runat="server" Text="ذخیره" OnClick="btnReg_Click" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:FileUpload ID="FileUpload1" runat="server" />
</asp:Content>
