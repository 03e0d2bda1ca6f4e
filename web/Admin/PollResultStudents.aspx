<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_PollResultStudents" Title="زبان آموزان نتیجه نظرسنجی" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblMessage" runat="server" />
    <div id="pnlMessage" runat="server"></div>
    <h3><%= ViewState["QuestionGroup_Name"] %></h3>
    <p><%= ViewState["ClassTitle"] %> - <%= ViewState["LevelName"] %> - <%= ViewState["TeacherName"] %></p>
    <pg:PagingControl ID="Paging1" runat="server" OnClick="Paging_Click" />
    <asp:Repeater ID="rptrStudents" runat="server" OnItemDataBound="rptrStudents_ItemDataBound">
        <ItemTemplate><h4><%# Eval("FName") %> <%# Eval("LName") %> (<%# Eval("NCode") %>)</h4>
            <asp:HiddenField ID="hNCode" runat="server" Value='<%# Eval("NCode") %>' />
            <asp:HiddenField ID="hPollAnswer_ID" runat="server" Value='<%# Eval("PollAnswer_ID") %>' />
            <asp:HiddenField ID="hQustionGroup_Ref" runat="server" Value='<%# Eval("PollAnswer_QustionGroup_Ref") %>' />
            <asp:Repeater ID="rptrQuestions" runat="server" OnItemDataBound="rptrQuestions_ItemDataBound">
                <ItemTemplate><div><%# Eval("Question_Text") %>:
                    <asp:HiddenField ID="hQuestion_ID" runat="server" Value='<%# Eval("Question_ID") %>' />
                    <asp:HiddenField ID="hQuestion_QuestionType" runat="server" Value='<%# Eval("Question_QuestionType") %>' />
                    <asp:Label ID="lblAnswerText" runat="server" />
                    <asp:Repeater ID="rptrChild" runat="server"><ItemTemplate><%# Eval("QuestionOption_Text") %> </ItemTemplate></asp:Repeater>
                </div></ItemTemplate>
            </asp:Repeater>
        </ItemTemplate>
    </asp:Repeater>
</asp:Content>
