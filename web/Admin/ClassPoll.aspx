<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_ClassPoll" Title="نظرسنجی کلاس" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div>کلاس <%= ClassCode %>: <%= ClassTitle %> - <%= LevelName %> - <%= TeacherName %></div>
    <asp:Repeater ID="rptrPolls" runat="server">
        <HeaderTemplate><table><tr><th>نظرسنجی</th><th>اجباری در ثبت نام</th><th>اجباری در کارنامه</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("QuestionGroup_Name") %></td><td><%# Eval("PollClassAssign_ForceRegister") %></td><td><%# Eval("PollClassAssign_ForceReportCard") %></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
</asp:Content>
