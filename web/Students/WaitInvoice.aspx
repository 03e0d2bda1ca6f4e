<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_WaitInvoice" Title="فاکتور انتظار" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Image ID="Logo" runat="server" />
    <h3><%= CenterName %> - فاکتور پیش ثبت نام</h3>
    <asp:Image ID="Image1" runat="server" />
    <p><%= StudentName %>: <%= FullName %> | تلفن: <%= Phone %> | موبایل: <%= Mobile %> | آدرس: <%= Address %></p>
    <p>ترم: <%= TermName %> | سطح: <%= LevelName %> | تاریخ: <%= RegDate %></p>
    <p>شهریه: <%= Salary %> | پیش پرداخت: <%= Payment %></p>
    <asp:Literal ID="FailureText" runat="server" />
</asp:Content>
