<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_Polls" Title="نظرسنجی ها" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Panel ID="pnlMessage" runat="server"><asp:Label ID="lblmessage" runat="server" /></asp:Panel>
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><div><a href='Poll.aspx?ID=<%# Eval("PollClassAssign_ID") %>'><%# Eval("QuestionGroup_Name") %></a> <%# Eval("IsAnswered").Equals(true) ? "پاسخ داده شده" : "" %></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
