<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_DataQuestion" Title="سوال های نظرسنجی" %>
<asp:Content ContentPlaceHolderID="jsContent" runat="server">
    <asp:Label ID="lblPoll" runat="server" />
    <form id="new" method="get" action="RegQuestion.aspx">
        <input type="hidden" name="id" value="0" /><input type="hidden" name="action" value="reg" /><input type="hidden" name="pid" value="<%= Request.QueryString["id"] %>" />
        سوال <input type="text" name="txt" />
        نوع <select name="typ"><option value="1">تک گزینه ای</option><option value="2">چند گزینه ای</option><option value="3">تشریحی</option></select>
        <button type="submit">ثبت</button>
    </form>
    <asp:Repeater ID="rptrQuestions" runat="server">
        <HeaderTemplate><table id="questions"><tr><th>سوال</th><th></th><th></th><th></th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("Question_Text") %></td><td><form id="question<%# Eval("Question_ID") %>" method="get" action="RegQuestion.aspx">
            <input type="hidden" name="id" value="<%# Eval("Question_ID") %>" /><input type="hidden" name="action" value="reg" /><input type="hidden" name="pid" value="<%# Eval("Question_QuestionGroup_Ref") %>" />
            <input type="text" name="txt" value="<%# Eval("Question_Text") %>" />
            <select name="typ"><option value="1">تک گزینه ای</option><option value="2" <%# (int)Eval("Question_QuestionType") == 2 ? "selected" : "" %>>چند گزینه ای</option><option value="3" <%# (int)Eval("Question_QuestionType") == 3 ? "selected" : "" %>>تشریحی</option></select>
            <button type="submit">ذخیره</button></form></td>
            <td><a href="RegQuestion.aspx?action=del&amp;id=<%# Eval("Question_ID") %>&amp;pid=<%# Eval("Question_QuestionGroup_Ref") %>">حذف</a></td>
            <td><a href="QuestionOption.aspx?id=<%# Eval("Question_ID") %>">گزینه ها</a></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
</asp:Content>
