<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_PollResultStudents" Title="زبان آموزان نتیجه نظرسنجی" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblMessage" runat="server" />
    <div id="pnlMessage" runat="server"></div>
    <pg:PagingControl ID="Paging1" runat="server" />
    <asp:Repeater ID="rptrStudents" runat="server" OnItemDataBound="rptrStudents_ItemDataBound">
        <ItemTemplate><div><asp:Literal ID="hNCode" runat="server" /><asp:Literal ID="hPollAnswer_ID" runat="server" /><asp:Literal ID="hQuestion_ID" runat="server" /><asp:Literal ID="hQuestion_QuestionType" runat="server" /><asp:Literal ID="hQustionGroup_Ref" runat="server" /><asp:Literal ID="lblAnswerText" runat="server" /><asp:Literal ID="rptrChild" runat="server" /><asp:Literal ID="rptrQuestions" runat="server" /><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
