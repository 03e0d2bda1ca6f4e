<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_StudentSalary" Title="شهریه زبان آموز" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <img id="bpm" runat="server" />
    <table id="registrations">
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <HeaderTemplate><tr><th>کلاس</th><th>ترم</th><th>درس</th><th>استاد</th><th>شهریه</th><th>پرداخت شده</th><th>مانده</th><th></th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><asp:Label ID="lblClassCode" runat="server" Text='<%# Eval("ClassCode") %>' /></td><td><%# Eval("TermName") %></td><td><%# Eval("LevelName") %></td>
            <td><%# Eval("TeacherFullName") %></td><td><%# Eval("FinalSalary") %></td><td><%# Eval("StdPayment") %></td><td><%# Eval("Remain") %></td>
            <td><asp:LinkButton ID="lnkPays" runat="server" CommandName="GetPays" CommandArgument='<%# Eval("RegisterCode") %>' Text="پرداخت ها" /></td></tr></ItemTemplate>
    </asp:Repeater>
    </table>
    <asp:Literal ID="FailureText" runat="server" />
    کلاس: <asp:Label ID="lblClassName" runat="server" />
    مانده: <asp:Label ID="lblRemain" runat="server" />
    <asp:Panel ID="pnlPay" runat="server" Visible="false">
        مبلغ: <asp:TextBox ID="txtPayAmount" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="پرداخت" OnClick="Button1_Click" />
    </asp:Panel>
    <asp:HyperLink ID="HyperLink1" runat="server" Text="HyperLink1" />
    <asp:Literal ID="Literal1" runat="server" />
    <table id="payments">
    <asp:Repeater ID="Repeater2" runat="server">
        <HeaderTemplate><tr><th>مبلغ</th><th>تاریخ</th><th>نوع</th><th>شماره</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("PaymentAmount") %></td><td><%# Eval("PaymentDate") %></td><td><%# Eval("PaymentTypeName") %></td><td><%# Eval("DocNumber") %></td></tr></ItemTemplate>
    </asp:Repeater>
    </table>
    <asp:Literal ID="lblmessage" runat="server" />
</asp:Content>
