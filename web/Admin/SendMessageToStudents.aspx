<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_SendMessageToStudents" Title="ارسال پیام به زبان آموزان" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <div id="errBox" runat="server"></div>
    <asp:DropDownList ID="ddlTerms" runat="server" />
    <asp:DropDownList ID="ddlTeachers" runat="server" />
    <div id="pnlAll" runat="server"></div>
</asp:Content>
