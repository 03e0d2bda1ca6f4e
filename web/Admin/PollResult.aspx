<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_PollResult" Title="نتیجه نظرسنجی" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblMessage" runat="server" />
    <div id="pnlMessage" runat="server"></div>
    <h3><%= ViewState["QuestionGroup_Name"] %></h3>
    <p><%= ViewState["ClassTitle"] %> - <%= ViewState["LevelName"] %> - <%= ViewState["TeacherName"] %></p>
    <asp:Repeater ID="rptrQuestions" runat="server" OnItemDataBound="rptrQuestions_ItemDataBound">
        <ItemTemplate><div><h4><%# Eval("Question_Text") %></h4>
            <asp:HiddenField ID="hQuestion_ID" runat="server" Value='<%# Eval("Question_ID") %>' />
            <asp:HiddenField ID="hQuestion_QuestionType" runat="server" Value='<%# Eval("Question_QuestionType") %>' />
            <asp:Repeater ID="rptrChild" runat="server"><ItemTemplate><div><%# Eval("QuestionOption_Text") %>: <%# Eval("Votes") %></div></ItemTemplate></asp:Repeater>
        </div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
