<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="convert_files" Title="files" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlSchool" runat="server" />
    <asp:TextBox ID="TextBox1" runat="server" />
    <asp:Button ID="Button1" runat="server" Text="Button1" OnClick="Button1_Click" />
    <asp:Literal ID="FailureText" runat="server" />
</asp:Content>
