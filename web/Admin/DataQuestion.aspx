<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_DataQuestion" Title="سوال های نظرسنجی" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblPoll" runat="server" />
    <asp:Repeater ID="rptrQuestions" runat="server">
        <HeaderTemplate><table id="questions"><tr><th>سوال</th><th></th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("Question_Text") %></td><td><a href='QuestionOption.aspx?id=<%# Eval("Question_ID") %>'>گزینه ها</a></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
</asp:Content>
