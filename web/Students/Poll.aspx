<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_Poll" Title="نظرسنجی" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div><%= ViewState["QuestionGroup_Name"] %> - <%= ViewState["ClassTitle"] %> - <%= ViewState["TeacherName"] %></div>
    <div id="pnlMessage" runat="server" visible="false"><asp:Label ID="lblMessage" runat="server" /></div>
    <asp:Repeater ID="rptrQuestions" runat="server" OnItemDataBound="rptrQuestions_ItemDataBound">
        <ItemTemplate><div>
            <%# Eval("Question_Text") %>
            <asp:HiddenField ID="hQuestion_ID" runat="server" Value='<%# Eval("Question_ID") %>' />
            <asp:HiddenField ID="hQuestion_QuestionType" runat="server" Value='<%# Eval("Question_QuestionType") %>' />
            <asp:RadioButtonList ID="rbOptionList" runat="server" Visible="false" />
            <asp:CheckBoxList ID="cbOptionList" runat="server" Visible="false" />
            <asp:TextBox ID="txtOption" runat="server" Visible="false" />
        </div></ItemTemplate>
    </asp:Repeater>
    <asp:Button ID="btnReg" runat="server" Text="ثبت" OnClick="btnReg_Click" />
</asp:Content>
