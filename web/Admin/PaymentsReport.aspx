<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_PaymentsReport" Title="گزارش پرداخت ها" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlSchool" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:DropDownList ID="ddlHighGrp" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlHighGrp_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlGroup" runat="server" />
    <asp:DropDownList ID="ddlTerms" runat="server" />
    <asp:DropDownList ID="ddlPaymentTypes" runat="server" />
    <asp:DropDownList ID="ddlLevel" runat="server" />
    <asp:DropDownList ID="ddlLevelGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLevelGroup_SelectedIndexChanged" />
    <pdc:PersianDateTextBox ID="pdBeginDate" runat="server" />
    <pdc:PersianDateTextBox ID="pdEndDate" runat="server" />
    <asp:Button ID="btnReg" runat="server" Text="نمایش" OnClick="btnReg_Click" />
    <asp:Label ID="lblCount" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server">
        <HeaderTemplate><table id="payments"><tr><th>کد ملی</th><th>نام</th><th>مبلغ</th><th>تاریخ</th><th>نوع</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("NCode") %></td><td><%# Eval("FName") %> <%# Eval("LName") %></td><td><%# Eval("PaymentAmount") %></td><td><%# Eval("PaymentDate") %></td><td><%# Eval("PaymentTypeName") %></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <pg:PagingControl ID="Paging1" runat="server" OnClick="Paging_Click" />
    <asp:Label ID="lblSum" runat="server" />
</asp:Content>
