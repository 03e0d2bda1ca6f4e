<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="_Default" Title="انتخاب" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <img id="centerLogo" runat="server" visible="false" />
    <div><%= ViewState["CenterName"] %></div>
    <div id="AboutUs"><%= ViewState["AboutUs"] %></div>
    <div id="GuestPanel" runat="server">
        شعبه: <asp:DropDownList ID="ddlSchool" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="ddlSchool" ValidationGroup="guest" Text="*" />
        <asp:Button ID="btnGuest" runat="server" Text="ورود مهمان" OnClick="btnGuest_Click" ValidationGroup="guest" />
        <asp:Literal ID="lblmessage" runat="server" />
        <div id="Terms"><%= ViewState["TermsCondition"] %></div>
    </div>
    <div>
        نام: <asp:TextBox ID="txtName" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator8" runat="server" ControlToValidate="txtName" ValidationGroup="contact" Text="*" />
        ایمیل: <asp:TextBox ID="txtEmail" runat="server" /><asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtEmail" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ValidationGroup="contact" Text="*" />
        تلفن: <asp:TextBox ID="txtPhone" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator10" runat="server" ControlToValidate="txtPhone" ValidationGroup="contact" Text="*" />
        عنوان: <asp:TextBox ID="txtTitle" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtTitle" ValidationGroup="contact" Text="*" />
        متن: <asp:TextBox ID="txtBody" runat="server" TextMode="MultiLine" /><asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtBody" ValidationGroup="contact" Text="*" />
        <msc:CaptchaControl ID="Captcha1" runat="server" />
        کد تصویر: <asp:TextBox ID="txtCaptcha" runat="server" />
        <asp:Button ID="btnSendContact" runat="server" Text="ارسال" OnClick="btnSendContact_Click" ValidationGroup="contact" />
        <asp:Label ID="lblmessage2" runat="server" />
    </div>
</asp:Content>
