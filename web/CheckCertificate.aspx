<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="CheckCertificate" Title="گواهینامه بررسی" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <img id="centerLogo" runat="server" />
    <asp:TextBox ID="txtCertificate" runat="server" />
    <asp:TextBox ID="txtCaptcha" runat="server" />
    <msc:CaptchaControl ID="Captcha1" runat="server" />
    <asp:ImageButton ID="ImageButton1" runat="server" />
    <asp:Button ID="btnFindCert" runat="server" Text="جستجو" OnClick="btnFindCert_Click" />
    <asp:Literal ID="lblMessage" runat="server" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
</asp:Content>
