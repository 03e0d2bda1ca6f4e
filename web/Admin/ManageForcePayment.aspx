<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_ManageForcePayment" Title="ManageForcePayment" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlSchool" runat="server" />
    <asp:TextBox ID="txtMinSalary" runat="server" />
    <asp:TextBox ID="txtMaxSalary" runat="server" />
    <asp:TextBox ID="txtRegPerc" runat="server" />
    <asp:TextBox ID="txtWaitPerc" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Label ID="lblMessage" runat="server" />
</asp:Content>
