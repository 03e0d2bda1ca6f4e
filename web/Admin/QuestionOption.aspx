<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_QuestionOption" Title="گزینه سوال" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblQuestion" runat="server" />
    <asp:Repeater ID="rptrQuestionOption" runat="server">
        <HeaderTemplate><table id="options"><tr><th>گزینه</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("QuestionOption_Text") %></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
</asp:Content>
