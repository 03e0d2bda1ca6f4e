<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_RegPlacementExam" Title="ثبت نام آزمون تعیین سطح" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server">
        <HeaderTemplate><table id="exam"><tr><th>آزمون</th><th>تاریخ</th><th>هزینه</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("ExamName") %></td><td><%# Eval("ExamDate") %></td><td><%# Eval("ExamCost") %></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <asp:Button ID="btnReg" runat="server" Text="ثبت نام" OnClick="btnReg_Click" />
    <asp:Label ID="lblMessage" runat="server" />
</asp:Content>
