<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_WaitInvoice" Title="فاکتور انتظار" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Image ID="Image1" runat="server" />
    <asp:Image ID="Logo" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
</asp:Content>
