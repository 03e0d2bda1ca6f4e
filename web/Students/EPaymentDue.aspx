<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_EPaymentDue" Title="پرداخت قسط" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater5" runat="server">
        <HeaderTemplate><table><tr><th>قسط</th><th>ترم</th><th>درس</th><th>مبلغ</th><th>سررسید</th><th>پرداخت شده</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("paymentDueDatesID") %></td><td><%# Eval("TermName") %></td><td><%# Eval("LevelName") %></td><td><%# Eval("amount") %></td><td><%# Eval("dueDate") %></td><td><%# Eval("PayAmount") %></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    مبلغ: <asp:TextBox ID="txtAmount" runat="server" ReadOnly="true" />
    درگاه: <asp:DropDownList ID="ddlGetWays" runat="server" />
    <asp:Button ID="Button1" runat="server" Text="پرداخت" OnClick="Button1_Click" />
    <asp:Label ID="lblmessage" runat="server" />
</asp:Content>
