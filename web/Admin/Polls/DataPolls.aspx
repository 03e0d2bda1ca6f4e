<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_Polls_DataPolls" Title="نظرسنجی ها" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Repeater ID="rptrPolls" runat="server">
        <HeaderTemplate><table id="polls"><tr><th>نظرسنجی</th><th>باز</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("QuestionGroup_Name") %></td><td><%# Eval("QuestionGroup_IsOpen") %></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
</asp:Content>
