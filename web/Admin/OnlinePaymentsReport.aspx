<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_OnlinePaymentsReport" Title="گزارش پرداخت های اینترنتی" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlSchool" runat="server" />
    <asp:DropDownList ID="ddlType" runat="server"><asp:ListItem Value="1" Text="تایید شده" /><asp:ListItem Value="2" Text="تایید نشده" /></asp:DropDownList>
    از <pdc:PersianDateTextBox ID="pdBeginDate" runat="server" /> تا <pdc:PersianDateTextBox ID="pdEndDate" runat="server" />
    <asp:Button ID="btnReg" runat="server" Text="نمایش" OnClick="btnReg_Click" />
    <asp:Literal ID="FailureText" runat="server" />
    تعداد: <asp:Label ID="lblCount" runat="server" />
    <table id="payments">
    <asp:Repeater ID="Repeater1" runat="server">
        <HeaderTemplate><tr><th>سفارش</th><th>کد ملی</th><th>نام</th><th>مبلغ</th><th>تاریخ</th><th>مرجع</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("OrderID") %></td><td><%# Eval("NCode") %></td><td><%# Eval("FName") %> <%# Eval("LName") %></td>
            <td><%# Eval("PaymentAmount") %></td><td><%# Eval("PayDate") %></td><td><%# Eval("ReferenceBank") %></td></tr></ItemTemplate>
    </asp:Repeater>
    </table>
    <pg:PagingControl ID="Paging1" runat="server" OnClick="Paging_Click" />
    جمع: <asp:Label ID="lblSum" runat="server" />
</asp:Content>
