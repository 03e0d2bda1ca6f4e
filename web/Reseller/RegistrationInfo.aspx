<%@ Page Language="C#" MasterPageFile="~/Reseller/MasterPage.master" Inherits="Reseller_RegistrationInfo" Title="اطلاعات ثبت نام" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="divMessage" runat="server">ثبت نام انجام شد</div>
    <asp:HyperLink ID="hpPrint" runat="server" Text="چاپ" />
    <asp:Panel ID="Panel1" runat="server"><p>پرداخت اینترنتی</p></asp:Panel>
    <table>
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <ItemTemplate><tr><td><%# Eval("FName") %> <%# Eval("LName") %></td><td><%# Eval("TermName") %></td><td><%# Eval("LevelName") %></td>
            <td>شهریه: <%# Eval("FinalSalary") %></td><td>پرداخت: <%# Eval("StdPayment") %></td><td>مانده: <%# Eval("Remain") %></td></tr></ItemTemplate>
    </asp:Repeater>
    </table>
    <asp:Literal ID="FailureText" runat="server" />
    <p>مانده: <asp:TextBox ID="txtFinalSalary" runat="server" /> حداقل: <asp:Label ID="lblminSalary" runat="server" /></p>
    <p>مبلغ: <asp:TextBox ID="txtPayment" runat="server" /> نوع: <asp:DropDownList ID="ddlType" runat="server" DataTextField="PaymentTypeName" DataValueField="PeymentTypeCode" /></p>
    <p>شماره سند: <asp:TextBox ID="txtDocNumber" runat="server" /> توضیح: <asp:TextBox ID="txtDescription" runat="server" /></p>
    <asp:Button ID="btnReg" runat="server" Text="ثبت پرداخت" OnClick="btnReg_Click" />
    <asp:Panel ID="errBox2" runat="server"><asp:Label ID="lblMessage" runat="server" /></asp:Panel>
    <table>
    <asp:Repeater ID="rptr" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <ItemTemplate><tr><td><%# Eval("PaymentAmount") %></td><td><%# Eval("PaymentTypeName") %></td><td><%# Eval("DocNumber") %></td>
            <td><asp:LinkButton ID="lnkDel" runat="server" CommandName="del" CommandArgument='<%# Eval("PaymentCode") %>' Text="حذف" /></td></tr></ItemTemplate>
    </asp:Repeater>
    </table>
</asp:Content>
