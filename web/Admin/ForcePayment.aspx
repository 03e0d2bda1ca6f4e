<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_ForcePayment" Title="پرداخت اجباری" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlSchool" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
    <asp:Literal ID="FailureText" runat="server" />
    <a id="add" href="ManageForcePayment.aspx">افزودن بازه</a>
    <table id="force">
    <asp:Repeater ID="rptr" runat="server" OnItemCommand="rptr_ItemCommand">
        <HeaderTemplate><tr><th>از شهریه</th><th>تا شهریه</th><th>درصد ثبت نام</th><th>درصد انتظار</th><th></th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("MinSalary") %></td><td><%# Eval("MaxSalary") %></td><td><%# Eval("RegPerc") %></td><td><%# Eval("WaitPerc") %></td>
            <td><a href='ManageForcePayment.aspx?id=<%# Eval("ID") %>'>ویرایش</a> <asp:LinkButton ID="lnkDel" runat="server" CommandName="del" CommandArgument='<%# Eval("ID") %>' Text="حذف" /></td></tr></ItemTemplate>
    </asp:Repeater>
    </table>
</asp:Content>
