<%@ Page Language="C#" MasterPageFile="~/Reseller/MasterPage.master" Inherits="Reseller_RegInvoice" Title="رسید ثبت نام" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Image ID="Logo" runat="server" /> <%= CenterName %> - <%= SchoolName %> | <%= ViewState["CenterPhones"] %> | <%= ViewState["CenterAddress"] %>
    <asp:Image ID="Image1" runat="server" />
    <table>
        <tr><td><%= StudentName %></td><td><%= ViewState["FullName"] %></td><td>نام پدر</td><td><%= ViewState["FatherName"] %></td></tr>
        <tr><td>کلاس</td><td><%= ViewState["ClassCode"] %></td><td>ترم</td><td><%= ViewState["TermName"] %></td></tr>
        <tr><td>درس</td><td><%= ViewState["LevelName"] %></td><td>استاد</td><td><%= ViewState["TeacherFullName"] %></td></tr>
        <tr><td>شهریه</td><td id="Salary"><%= ViewState["Salary"] %></td><td>تخفیف</td><td><%= ViewState["Discount"] %></td></tr>
        <tr><td>پرداخت شده</td><td><%= ViewState["SumPayment"] %></td><td>مانده</td><td id="Remain"><%= ViewState["Remain"] %></td></tr>
    </table>
    <table>
        <tr><th>شنبه</th><th>یکشنبه</th><th>دوشنبه</th><th>سه شنبه</th><th>چهارشنبه</th><th>پنجشنبه</th><th>جمعه</th></tr>
        <tr><td><asp:Label ID="lbl1" runat="server" /></td><td><asp:Label ID="lbl2" runat="server" /></td><td><asp:Label ID="lbl3" runat="server" /></td><td><asp:Label ID="lbl4" runat="server" /></td><td><asp:Label ID="lbl5" runat="server" /></td><td><asp:Label ID="lbl6" runat="server" /></td><td><asp:Label ID="lbl7" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbl01" runat="server" /></td><td><asp:Label ID="lbl02" runat="server" /></td><td><asp:Label ID="lbl03" runat="server" /></td><td><asp:Label ID="lbl04" runat="server" /></td><td><asp:Label ID="lbl05" runat="server" /></td><td><asp:Label ID="lbl06" runat="server" /></td><td><asp:Label ID="lbl07" runat="server" /></td></tr>
    </table>
    <asp:Repeater ID="rptrPayments" runat="server">
        <HeaderTemplate><table><tr><th>پرداخت</th><th>مبلغ</th><th>تاریخ</th><th>شماره سند</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("PaymentCode") %></td><td><%# Eval("PaymentAmount") %></td><td><%# Eval("PaymentDate") %></td><td><%# Eval("DocNumber") %></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
</asp:Content>
