<%@ Page Language="C#" MasterPageFile="~/Reseller/MasterPage.master" Inherits="Reseller_ChangePassword" Title="تغییر رمز" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <p>رمز فعلی: <asp:TextBox ID="CurrentPassword" runat="server" TextMode="Password" /></p>
    <p>رمز جدید: <asp:TextBox ID="NewPassword" runat="server" TextMode="Password" /></p>
    <p>تکرار رمز جدید: <asp:TextBox ID="ConfirmNewPassword" runat="server" TextMode="Password" /></p>
    <asp:Button ID="btnReg" runat="server" Text="تغییر" OnClick="btnReg_Click" />
    <asp:Label ID="lblMessage" runat="server" />
</asp:Content>
