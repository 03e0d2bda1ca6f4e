<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_QuestionOption" Title="گزینه سوال" %>
<asp:Content ContentPlaceHolderID="jsContent" runat="server">
    <asp:Label ID="lblQuestion" runat="server" />
    <form id="new" method="get" action="RegQuestionOption.aspx">
        <input type="hidden" name="qoid" value="0" /><input type="hidden" name="action" value="reg" /><input type="hidden" name="qid" value="<%= Request.QueryString["id"] %>" />
        گزینه <input type="text" name="txt" />
        <button type="submit">ثبت</button>
    </form>
    <asp:Repeater ID="rptrQuestionOption" runat="server">
        <HeaderTemplate><table id="options"><tr><th>گزینه</th><th></th><th></th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("QuestionOption_Text") %></td><td><form id="option<%# Eval("QuestionOption_ID") %>" method="get" action="RegQuestionOption.aspx">
            <input type="hidden" name="qoid" value="<%# Eval("QuestionOption_ID") %>" /><input type="hidden" name="action" value="reg" /><input type="hidden" name="qid" value="<%# Eval("QuestionOption_Question_Ref") %>" />
            <input type="text" name="txt" value="<%# Eval("QuestionOption_Text") %>" />
            <button type="submit">ذخیره</button></form></td>
            <td><a href="RegQuestionOption.aspx?action=del&amp;qoid=<%# Eval("QuestionOption_ID") %>&amp;qid=<%# Eval("QuestionOption_Question_Ref") %>">حذف</a></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
</asp:Content>
