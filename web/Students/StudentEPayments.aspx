<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_StudentEPayments" Title="پرداخت های اینترنتی" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <table id="payments">
    <asp:Repeater ID="Repeater2" runat="server">
        <HeaderTemplate><tr><th>سفارش</th><th>مبلغ</th><th>تاریخ</th><th>شرح</th><th>مرجع</th><th>تایید</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("OrderID") %></td><td><%# Eval("Amount") %></td><td><%# Eval("PayDate") %></td>
            <td><%# Eval("Description") %></td><td><%# Eval("ReferenceBank") %></td><td><%# Eval("Confirmed") %></td></tr></ItemTemplate>
    </asp:Repeater>
    </table>
    <asp:Literal ID="FailureText" runat="server" />
</asp:Content>
