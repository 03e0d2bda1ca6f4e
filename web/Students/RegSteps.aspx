<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_RegSteps" Title="ثبت نام در کلاس" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <p>کلاس: <asp:Label ID="lblClass" runat="server" /> ترم: <asp:Label ID="lblTerm" runat="server" />
        سطح: <asp:Label ID="lblLevel" runat="server" /> استاد: <asp:Label ID="lblTeacher" runat="server" /></p>
    <p>شهریه: <asp:Label ID="lblSalary" runat="server" /> حداقل پرداخت: <asp:Label ID="lblMinSalary" runat="server" /></p>
    <asp:Button ID="btnReg" runat="server" Text="ثبت نام" OnClick="btnReg_Click" />
</asp:Content>
