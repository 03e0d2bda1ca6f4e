<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="TestEmail" Title="آزمون ایمیل" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    ایمیل: <asp:TextBox ID="txtEmail" runat="server" />
    <asp:Button ID="Button2" runat="server" Text="اطلاعات کاربری" OnClick="Button2_Click" />
    <asp:Button ID="Button3" runat="server" Text="لیست انتظار" OnClick="Button3_Click" />
    <asp:Button ID="Button4" runat="server" Text="ثبت نام" OnClick="Button4_Click" />
    <asp:Button ID="Button5" runat="server" Text="ثبت نام (مدیر)" OnClick="Button5_Click" />
</asp:Content>
