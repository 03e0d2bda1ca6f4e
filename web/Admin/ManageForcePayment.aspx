<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_ManageForcePayment" Title="بازه حداقل پرداخت" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <p>شعبه: <asp:DropDownList ID="ddlSchool" runat="server" /></p>
    <p>از شهریه: <asp:TextBox ID="txtMinSalary" runat="server" /> تا: <asp:TextBox ID="txtMaxSalary" runat="server" /></p>
    <p>درصد ثبت نام: <asp:TextBox ID="txtRegPerc" runat="server" /> درصد انتظار: <asp:TextBox ID="txtWaitPerc" runat="server" /></p>
    <asp:Button ID="btnSave" runat="server" Text="ذخیره" OnClick="btnSave_Click" />
    <asp:Label ID="lblMessage" runat="server" />
</asp:Content>
