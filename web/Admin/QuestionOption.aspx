<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_QuestionOption" Title="گزینه سوال" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblQuestion" runat="server" />
    <asp:Repeater ID="rptrQuestionOption" runat="server">
        <ItemTemplate><div><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
