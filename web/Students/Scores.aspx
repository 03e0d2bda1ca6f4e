<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_Scores" Title="نمرات" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <table>
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <ItemTemplate><tr><td><asp:Label ID="lblClassCode" runat="server" Text='<%# Eval("ClassCode") %>' /></td><td><%# Eval("TermName") %></td><td><%# Eval("LevelName") %></td>
            <td><asp:HiddenField ID="hideStatus" runat="server" Value="1" />
                <asp:LinkButton ID="lnkScores" runat="server" CommandName="GetScores" CommandArgument='<%# Eval("RegisterCode") %>' Text="نمرات" /></td></tr></ItemTemplate>
    </asp:Repeater>
    </table>
    <h4><asp:Label ID="lblClassName" runat="server" /></h4>
    <asp:DropDownList ID="ddlExams" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlExams_SelectedIndexChanged" />
    <table>
    <asp:Repeater ID="Repeater2" runat="server">
        <ItemTemplate><tr><td><%# Eval("ScoreName") %></td><td><%# Eval("Score") %></td><td><%# Eval("MaxScore") %></td></tr></ItemTemplate>
    </asp:Repeater>
    </table>
    <asp:Literal ID="Literal1" runat="server" />
    <asp:Chart ID="Chart1" runat="server">
        <Series><asp:Series Name="Series1" /><asp:Series Name="Series2" /></Series>
    </asp:Chart>
    <asp:HyperLink ID="HyperLink1" runat="server" Text="کارنامه" />
    <asp:HyperLink ID="HyperLink2" runat="server" Text="کارنامه انگلیسی" />
</asp:Content>
