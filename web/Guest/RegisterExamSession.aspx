<%@ Page Language="C#" MasterPageFile="~/Guest/Guest.master" Inherits="Guest_RegisterExamSession" Title="ثبت آزمون جلسه" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><div><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Literal ID="FailureText" runat="server" />
    <msc:CaptchaControl ID="Captcha1" runat="server" />
    <asp:TextBox ID="txtCaptcha" runat="server" />
    <asp:TextBox ID="txtNCode" runat="server" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:TextBox ID="txtFName" runat="server" />
    <asp:TextBox ID="txtLname" runat="server" />
    <asp:TextBox ID="txtTel" runat="server" />
    <asp:TextBox ID="txtMobile" runat="server" />
</asp:Content>
