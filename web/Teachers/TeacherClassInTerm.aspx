<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_TeacherClassInTerm" Title="ترم در کلاس استاد" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><div><%# Eval("ClassTitle") %> - <%# Eval("LevelName") %> - <%# Eval("TermName") %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Literal ID="FailureText" runat="server" />
</asp:Content>
