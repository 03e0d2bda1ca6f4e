<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_PollResult" Title="نتیجه نظرسنجی" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblMessage" runat="server" />
    <div id="pnlMessage" runat="server"></div>
    <asp:Repeater ID="rptrQuestions" runat="server" OnItemDataBound="rptrQuestions_ItemDataBound">
        <ItemTemplate><div><asp:Literal ID="hQuestion_ID" runat="server" /><asp:Literal ID="hQuestion_QuestionType" runat="server" /><asp:Literal ID="rptrChild" runat="server" /><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
