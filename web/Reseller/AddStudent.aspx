<%@ Page Language="C#" MasterPageFile="~/Reseller/MasterPage.master" Inherits="Reseller_AddStudent" Title="تشکیل پرونده" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="divSuccess" runat="server" visible="false">پرونده با موفقیت تشکیل شد؛ رمز: <%= ViewState["GuestPassText"] %></div>
    <div id="errBoxStdExist" runat="server" visible="false">این زبان آموز قبلا ثبت شده است</div>
    گروه: <asp:DropDownList ID="ddlHighGroups" runat="server" AutoPostBack="true" DataTextField="HighGroupName" DataValueField="HighGroupID" OnSelectedIndexChanged="ddlHighGroups_SelectedIndexChanged" />
    زیرگروه: <asp:DropDownList ID="ddlGroups" runat="server" DataTextField="GroupName" DataValueField="GroupID" />
    کد ملی: <asp:TextBox ID="txtNCode" runat="server" />
    نام: <asp:TextBox ID="txtFName" runat="server" />
    نام خانوادگی: <asp:TextBox ID="txtLName" runat="server" />
    نام لاتین: <asp:TextBox ID="txtLFName" runat="server" /><asp:RequiredFieldValidator ID="LFNameValidator" runat="server" ControlToValidate="txtLFName" Text="*" />
    نام خانوادگی لاتین: <asp:TextBox ID="txtLLName" runat="server" /><asp:RequiredFieldValidator ID="LLNameValidator" runat="server" ControlToValidate="txtLLName" Text="*" />
    نام پدر: <asp:TextBox ID="txtFatherName" runat="server" /><asp:RequiredFieldValidator ID="FatherNameValidator" runat="server" ControlToValidate="txtFatherName" Text="*" />
    شماره شناسنامه: <asp:TextBox ID="txtShsh" runat="server" /><asp:RequiredFieldValidator ID="ShshValidator" runat="server" ControlToValidate="txtShsh" Text="*" />
    محل تولد: <asp:TextBox ID="txtBLocation" runat="server" /><asp:RequiredFieldValidator ID="BLocationValidator" runat="server" ControlToValidate="txtBLocation" Text="*" />
    جنسیت: <asp:DropDownList ID="ddlSex" runat="server"><asp:ListItem Value="1" Text="مرد" /><asp:ListItem Value="0" Text="زن" /></asp:DropDownList>
    تلفن: <asp:TextBox ID="txtTel" runat="server" /><asp:RequiredFieldValidator ID="TelValidator" runat="server" ControlToValidate="txtTel" Text="*" />
    همراه: <asp:TextBox ID="txtMobil" runat="server" /><asp:RequiredFieldValidator ID="MobilValidator" runat="server" ControlToValidate="txtMobil" Text="*" />
    ایمیل: <asp:TextBox ID="txtEmail" runat="server" /><asp:RequiredFieldValidator ID="EmailValidator1" runat="server" ControlToValidate="txtEmail" Text="*" />
    <asp:RegularExpressionValidator ID="EmailValidator2" runat="server" ControlToValidate="txtEmail" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" Text="*" />
    نشانی: <asp:TextBox ID="txtAddress" runat="server" /><asp:RequiredFieldValidator ID="AddressValidator" runat="server" ControlToValidate="txtAddress" Text="*" />
    <asp:Button ID="btnRegister" runat="server" Text="ثبت" OnClick="btnRegister_Click" />
</asp:Content>
