<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_ManageAccessLevels" Title="سطح دسترسی" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    نام سطح: <asp:TextBox ID="txtlevelName" runat="server" />
    شعبه: <asp:DropDownList ID="ddlSchool" runat="server" />
    <asp:Button ID="btnSave" runat="server" Text="ذخیره" OnClick="btnSave_Click" />
    <asp:Label ID="lblMessage" runat="server" />
</asp:Content>
