<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="TestEmail" Title="TestEmail" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:TextBox ID="txtEmail" runat="server" />
    <asp:Button ID="Button2" runat="server" Text="Button2" OnClick="Button2_Click" />
    <asp:Button ID="Button3" runat="server" Text="Button3" OnClick="Button3_Click" />
    <asp:Button ID="Button4" runat="server" Text="Button4" OnClick="Button4_Click" />
    <asp:Button ID="Button5" runat="server" Text="Button5" OnClick="Button5_Click" />
</asp:Content>
