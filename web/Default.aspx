<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="_Default" Title="انتخاب" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <img id="centerLogo" runat="server" />
    <asp:DropDownList ID="ddlSchool" runat="server" />
    <asp:Button ID="btnGuest" runat="server" Text="مهمان" OnClick="btnGuest_Click" />
    <asp:Literal ID="lblmessage" runat="server" />
    <div id="GuestPanel" runat="server"></div>
    <asp:TextBox ID="txtName" runat="server" />
    <asp:TextBox ID="txtEmail" runat="server" />
    <asp:TextBox ID="txtPhone" runat="server" />
    <asp:TextBox ID="txtTitle" runat="server" />
    <asp:TextBox ID="txtBody" runat="server" />
    <asp:TextBox ID="txtCaptcha" runat="server" />
    <msc:CaptchaControl ID="Captcha1" runat="server" />
    <asp:ImageButton ID="ImageButton1" runat="server" />
    <asp:Button ID="btnSendContact" runat="server" Text="تماس ارسال" OnClick="btnSendContact_Click" />
    <asp:Label ID="lblmessage2" runat="server" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="ddlSchool" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator8" runat="server" ControlToValidate="ddlSchool" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="ddlSchool" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator10" runat="server" ControlToValidate="ddlSchool" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="ddlSchool" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="ddlSchool" />
</asp:Content>
