<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_CustomRepCardEn" Title="کارنامه" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Image ID="Logo" runat="server" />
    <div><%= CenterName %> - <%= SchoolName %></div>
    <div><%= FullName %> | <%= TermName %> | <%= LevelName %> | <%= TeacherName %></div>
    <asp:Image ID="Image1" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater2" runat="server" OnItemDataBound="Repeater2_ItemDataBound">
        <HeaderTemplate><table><tr><th>Skill</th><th>Score</th><th>Excellent</th><th>Good</th><th>OK</th><th>Needs work</th><th>Not yet</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("ScoreName") %></td><td><%# Eval("Score") %><asp:HiddenField ID="hScore" runat="server" Value='<%# Eval("Score") %>' /></td>
            <td><asp:Image ID="imgExcellent" runat="server" AlternateText="x" /></td><td><asp:Image ID="imgGood" runat="server" AlternateText="x" /></td><td><asp:Image ID="imgOK" runat="server" AlternateText="x" /></td>
            <td><asp:Image ID="imgNeed" runat="server" AlternateText="x" /></td><td><asp:Image ID="imgNot" runat="server" AlternateText="x" /></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
</asp:Content>
