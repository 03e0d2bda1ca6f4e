<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_CompleteExamReg" Title="CompleteExamReg" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlGetWays" runat="server" />
    <asp:Label ID="lblmessage" runat="server" />
    <div id="errBox2" runat="server"></div>
    <asp:TextBox ID="txtAmount" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
</asp:Content>
