<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_EPayment" Title="پرداخت الکترونیکی" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server">
        <HeaderTemplate><table><tr><th>ثبت نام</th><th>کلاس</th><th>ترم</th><th>درس</th><th>استاد</th><th>شهریه</th><th>تخفیف</th><th>پرداخت شده</th><th>مانده</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("RegisterCode") %></td><td><%# Eval("ClassCode") %></td><td><%# Eval("TermName") %></td><td><%# Eval("LevelName") %></td><td><%# Eval("TeacherFullName") %></td><td><%# Eval("FinalSalary") %></td><td><%# Eval("Discount") %></td><td><%# Eval("StdPayment") %></td><td><%# Eval("Remain") %></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <div id="errBox" runat="server" visible="false"><asp:Label ID="lblError" runat="server" /></div>
    مبلغ قابل پرداخت: <asp:TextBox ID="txtAmount" runat="server" ReadOnly="true" />
    حداقل پرداخت: <asp:Label ID="lblMinSalary" runat="server" />
    مبلغ پرداختی: <asp:TextBox ID="txtPayment" runat="server" Enabled="false" />
    درگاه: <asp:DropDownList ID="ddlGetWays" runat="server" />
    <asp:Button ID="Button1" runat="server" Text="پرداخت" OnClick="Button1_Click" />
    <asp:Button ID="Button2" runat="server" Text="انصراف" PostBackUrl="~/Students/StudentClasses.aspx" />
    <asp:Literal ID="lblmessage" runat="server" />
</asp:Content>
