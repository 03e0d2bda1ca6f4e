<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_ExamRegSettings" Title="تنظیمات ثبت آزمون" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlSchool" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
    <pdc:PersianDateTextBox ID="pdBeginDate" runat="server" />
    <pdc:PersianDateTextBox ID="pdEndDate" runat="server" />
    <asp:Button ID="btnReg" runat="server" Text="ثبت" OnClick="btnReg_Click" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:DropDownList ID="ddlTerms" runat="server" />
    <asp:Button ID="btnAddTerm" runat="server" Text="افزودن ترم" OnClick="btnAddTerm_Click" />
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <ItemTemplate><div><%# Eval("TermName") %> <asp:LinkButton ID="lnkDel" runat="server" CommandName="delete" CommandArgument='<%# Eval("ID") %>' Text="حذف" /></div></ItemTemplate>
    </asp:Repeater>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
</asp:Content>
