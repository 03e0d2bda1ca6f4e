<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_RegisterExamSession" Title="ثبت آزمون جلسه" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><div><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Literal ID="FailureText" runat="server" />
    <asp:TextBox ID="txtCaptcha" runat="server" />
    <msc:CaptchaControl ID="Captcha1" runat="server" />
    <asp:Label ID="lblMessage" runat="server" />
</asp:Content>
