<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_RegPlacementExamWithSession" Title="ثبت نام آزمون تعیین سطح" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server">
        <HeaderTemplate><table id="exam"><tr><th>آزمون</th><th>تاریخ</th><th>هزینه</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("ExamName") %></td><td><%# Eval("ExamDate") %></td><td><%# Eval("ExamCost") %></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <asp:Repeater ID="Repeater2" runat="server" OnItemCommand="Repeater2_ItemCommand">
        <HeaderTemplate><table><tr><th>جلسه</th><th>تاریخ</th><th>ساعت</th><th>ظرفیت</th><th>ثبت نام شده</th><th></th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("ExamSession_ID") %></td><td><%# Eval("ExamSession_Date") %></td><td><%# Eval("ExamSession_Time") %></td><td><%# Eval("ExamSession_Capacity") %></td><td><%# Eval("RegCount") %></td>
            <td><asp:LinkButton ID="lnkSelect" runat="server" CommandName="SelectExam" CommandArgument='<%# Eval("ExamSession_ID") %>' Text="انتخاب" /></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
</asp:Content>
