<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_StudentDue" Title="سررسید زبان آموز" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <img id="bpm" runat="server" alt="" />
    <asp:Literal ID="FailureText" runat="server" />
    <table>
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <ItemTemplate><tr><td><asp:Label ID="lblClassCode" runat="server" Text='<%# Eval("ClassCode") %>' /></td><td><%# Eval("TermName") %></td><td><%# Eval("LevelName") %></td>
            <td><%# Eval("FinalSalary") %></td><td><%# Eval("Remain") %></td>
            <td><asp:LinkButton ID="lnkPays" runat="server" CommandName="GetPays" CommandArgument='<%# Eval("RegisterCode") %>' Text="اقساط" /></td></tr></ItemTemplate>
    </asp:Repeater>
    </table>
    <h4><asp:Label ID="lblClassName" runat="server" /></h4>
    <asp:Literal ID="Literal3" runat="server" />
    <table>
    <asp:Repeater ID="Repeater5" runat="server" OnItemCommand="Repeater5_ItemCommand">
        <ItemTemplate><tr><td><%# Eval("dueDate") %></td><td><asp:Label ID="lblAmount" runat="server" Text='<%# Eval("amount") %>' /></td>
            <td><asp:Label ID="lblpayoffDate" runat="server" Text='<%# Eval("payoffDate") %>' /></td>
            <td><asp:LinkButton ID="lnkPay" runat="server" CommandName="GoPay" CommandArgument='<%# Eval("paymentDueDatesID") %>' Text="پرداخت" /></td></tr></ItemTemplate>
    </asp:Repeater>
    </table>
    <p>مانده: <asp:Label ID="lblRemain" runat="server" /></p>
    <asp:Literal ID="Literal1" runat="server" />
    <table>
    <asp:Repeater ID="Repeater2" runat="server">
        <ItemTemplate><tr><td><%# Eval("PaymentDate") %></td><td><%# Eval("PaymentAmount") %></td><td><%# Eval("PaymentTypeName") %></td></tr></ItemTemplate>
    </asp:Repeater>
    </table>
    <p>مانده: <asp:Label ID="lblRemain2" runat="server" /></p>
    <asp:HyperLink ID="HyperLink1" runat="server" NavigateUrl="~/Students/StudentEPayments.aspx" Text="پرداخت های اینترنتی" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
</asp:Content>
