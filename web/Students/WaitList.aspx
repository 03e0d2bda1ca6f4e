<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_WaitList" Title="فهرست انتظار" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Image ID="bpm" runat="server" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Literal ID="Literal1" runat="server" />
    <p>ترم جاری: <asp:Label ID="lblCurrTerm" runat="server" /></p>
    <p>ترم: <asp:DropDownList ID="cmbTerm" runat="server" /></p>
    <p>گروه: <asp:DropDownList ID="cmbLevelGroups" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmbLevelGroups_SelectedIndexChanged" /></p>
    <p>سطح: <asp:DropDownList ID="cmbLevel" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmbLevel_SelectedIndexChanged" /></p>
    <p>شهریه: <asp:TextBox ID="txtSalary" runat="server" /> پیش پرداخت: <asp:Label ID="lblMinSalary" runat="server" /></p>
    <asp:Button ID="btnReg" runat="server" Text="ثبت" OnClick="btnReg_Click" />
    <table>
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <HeaderTemplate><tr><th>ترم</th><th>سطح</th><th>شهریه</th><th>پرداخت</th><th></th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("TermName") %></td><td><%# Eval("LevelName") %></td>
            <td><asp:Label ID="lblSalary" runat="server" Text='<%# Eval("Salary") %>' /></td><td><%# Eval("PaymentAmount") %></td>
            <td><asp:LinkButton ID="lnkPay" runat="server" CommandName="GoPay" CommandArgument='<%# Eval("WebID") %>' Text="پرداخت" />
                <asp:LinkButton ID="lnkDel" runat="server" CommandName="delReg" CommandArgument='<%# Eval("WaitID") %>' Text="حذف" />
                <a href='WaitInvoice.aspx?ID=<%# Eval("WaitID") %>'>فاکتور</a></td></tr></ItemTemplate>
    </asp:Repeater>
    </table>
</asp:Content>
