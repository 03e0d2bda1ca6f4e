<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_PrintCardEn" Title="کارنامه" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Image ID="Logo" runat="server" />
    <h3><%= System.Web.Configuration.WebConfigurationManager.AppSettings["CenterName"] %> - <%= new Students().GetSchoolName(new Guid(ViewState["SchoolID"].ToString())) %></h3>
    <asp:Image ID="Image1" runat="server" />
    <p>نام: <%= new Students().GetStudentFullName(ViewState["NCode"].ToString()) %> | ترم: <%= TermName %> | سطح: <%= LevelName %> | استاد: <%= TeacherName %></p>
    <asp:Literal ID="FailureText" runat="server" />
    <table>
    <asp:Repeater ID="Repeater2" runat="server">
        <ItemTemplate><tr><td><%# Eval("ScoreName") %></td><td><%# Eval("Score") %></td><td><%# Eval("MaxScore") %></td></tr></ItemTemplate>
    </asp:Repeater>
    </table>
    <asp:Chart ID="Chart1" runat="server">
        <Series><asp:Series Name="Series1" /><asp:Series Name="Series2" /></Series>
    </asp:Chart>
    <asp:Image ID="imgStatus" runat="server" /> <asp:Label ID="lblStatus" runat="server" />
</asp:Content>
