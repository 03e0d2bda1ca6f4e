<%@ Page Language="C#" MasterPageFile="~/Guest/Guest.master" Inherits="Guest_FinalExamRegister" Title="ثبت آزمون نهایی" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
</asp:Content>
