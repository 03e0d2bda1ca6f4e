<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_ChangePassword" Title="ChangePassword" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:TextBox ID="TextBox1" runat="server" />
    <asp:TextBox ID="TextBox2" runat="server" />
    <asp:Button ID="Button3" runat="server" Text="Button3" OnClick="Button3_Click" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Literal ID="Literal1" runat="server" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="TextBox1" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="TextBox1" />
</asp:Content>
