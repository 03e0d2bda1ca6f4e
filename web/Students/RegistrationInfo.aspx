<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_RegistrationInfo" Title="اطلاعات ثبت نام" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Panel ID="Panel1" runat="server"></asp:Panel>
    <asp:TextBox ID="txtFinalSalary" runat="server" />
    <asp:Label ID="lblminSalary" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
</asp:Content>
