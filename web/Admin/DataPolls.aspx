<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_Polls_DataPolls" Title="نظرسنجی ها" %>
<asp:Content ContentPlaceHolderID="jsContent" runat="server">
    <asp:SqlDataSource ID="schools" runat="server" ConnectionString="<%$ ConnectionStrings:SolmedexConnection %>" SelectCommand="SelectUserBranches" SelectCommandType="StoredProcedure">
        <SelectParameters><asp:SessionParameter Name="username" SessionField="username" /></SelectParameters>
    </asp:SqlDataSource>
    <form id="school" method="get" action="DataPolls.aspx">
        <select name="sid"><asp:Repeater ID="rptrSchools" runat="server" DataSourceID="schools"><ItemTemplate><option value="<%# Eval("SchoolID") %>" <%# Eval("SchoolID").ToString() == Request.QueryString["sid"] ? "selected" : "" %>><%# Eval("SchoolName") %></option></ItemTemplate></asp:Repeater></select>
        <button type="submit">نمایش</button>
    </form>
    <% if (!string.IsNullOrEmpty(Request.QueryString["sid"])) { %>
    <form id="new" method="get" action="RegPoll.aspx">
        <input type="hidden" name="id" value="0" /><input type="hidden" name="action" value="reg" /><input type="hidden" name="schlid" value="<%= Request.QueryString["sid"] %>" />
        عنوان <input type="text" name="txt" />
        باز <select name="io"><option value="true">بله</option><option value="false">خیر</option></select>
        عمومی <select name="ispub"><option value="false">خیر</option><option value="true">بله</option></select>
        <button type="submit">ثبت</button>
    </form>
    <% } %>
    <asp:Repeater ID="rptrPolls" runat="server">
        <HeaderTemplate><table id="polls"><tr><th>نظرسنجی</th><th></th><th></th><th></th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("QuestionGroup_Name") %></td><td><form id="poll<%# Eval("QuestionGroup_ID") %>" method="get" action="RegPoll.aspx">
            <input type="hidden" name="id" value="<%# Eval("QuestionGroup_ID") %>" /><input type="hidden" name="action" value="reg" /><input type="hidden" name="schlid" value="<%# Eval("QuestionGroup_SchoolID") %>" />
            <input type="text" name="txt" value="<%# Eval("QuestionGroup_Name") %>" />
            باز <select name="io"><option value="true">بله</option><option value="false" <%# (bool)Eval("QuestionGroup_IsOpen") ? "" : "selected" %>>خیر</option></select>
            عمومی <select name="ispub"><option value="false">خیر</option><option value="true" <%# (bool)Eval("QuestionGroup_IsPublic") ? "selected" : "" %>>بله</option></select>
            <button type="submit">ذخیره</button></form></td>
            <td><a href="RegPoll.aspx?action=del&amp;id=<%# Eval("QuestionGroup_ID") %>&amp;schlid=<%# Eval("QuestionGroup_SchoolID") %>">حذف</a></td>
            <td><a href="DataQuestion.aspx?id=<%# Eval("QuestionGroup_ID") %>">سوال ها</a></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
</asp:Content>
