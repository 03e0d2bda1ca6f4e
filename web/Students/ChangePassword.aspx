<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_ChangePassword" Title="تغییر رمز" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
    رمز جدید: <asp:TextBox ID="TextBox1" runat="server" TextMode="Password" /><asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="TextBox1" Text="*" />
    تکرار رمز: <asp:TextBox ID="TextBox2" runat="server" TextMode="Password" /><asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="TextBox2" Text="*" />
    <asp:Button ID="Button3" runat="server" Text="تغییر رمز" OnClick="Button3_Click" />
    <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Literal ID="Literal1" runat="server" />
    </ContentTemplate></asp:UpdatePanel>
</asp:Content>
