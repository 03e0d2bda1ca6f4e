<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_SendMessageToTeachers" Title="پیام به استاد" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <div id="errBox" runat="server"></div>
    <asp:Repeater ID="Repeater1" runat="server">
        <HeaderTemplate><table id="teachers"><tr><th>استاد</th><th>کلاس ها</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("TeacherFName") %> <%# Eval("TeacherLName") %></td><td><%# Eval("ClassCount") %></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <div id="pnlAll" runat="server"></div>
</asp:Content>
