<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_SendMessageToStudents" Title="ارسال پیام به زبان آموزان" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <div id="errBox" runat="server"></div>
    <asp:DropDownList ID="ddlTerms" runat="server" />
    <div id="pnlAll" runat="server"></div>
</asp:Content>
