<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_RegistrationInfo" Title="اطلاعات ثبت نام" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    مانده شهریه: <asp:TextBox ID="txtFinalSalary" runat="server" ReadOnly="true" />
    حداقل پرداخت: <asp:Label ID="lblminSalary" runat="server" />
    <asp:Panel ID="Panel1" runat="server">
        <asp:Button ID="btnReg" runat="server" Text="پرداخت" OnClick="btnReg_Click" />
    </asp:Panel>
    <a href='RegInvoice.aspx?ID=<%= ViewState["RegisterCode"] %>'>رسید ثبت نام</a>
    <asp:Literal ID="FailureText" runat="server" />
</asp:Content>
