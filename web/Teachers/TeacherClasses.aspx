<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_TeacherClasses" Title="کلاس های استاد" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:DropDownList ID="ddlTerms" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTerms_SelectedIndexChanged" />
    <asp:Repeater ID="Repeater1" runat="server" OnItemDataBound="Repeater1_ItemDataBound" OnItemCommand="Repeater1_ItemCommand">
        <ItemTemplate><div><asp:Label ID="lblClassCode" runat="server" Text='<%# Eval("ClassCode") %>' /> - <%# Eval("ClassTitle") %> - <%# Eval("LevelName") %>
            <asp:Repeater ID="Repeater2" runat="server"><ItemTemplate>[<%# Eval("DayName") %> <%# Eval("TimeName") %> <%# Eval("RoomName") %>]</ItemTemplate></asp:Repeater>
            <asp:LinkButton ID="lnkSessions" runat="server" CommandName="Sessions" CommandArgument='<%# Eval("ClassCode") %>' Text="جلسات" />
            <asp:LinkButton ID="lnkAttend" runat="server" CommandName="Attend" CommandArgument='<%# Eval("ClassCode") %>' Text="حضور و غیاب" />
            <asp:LinkButton ID="lnkScores" runat="server" CommandName="Scores" CommandArgument='<%# Eval("ClassCode") %>' Text="نمرات" />
            <a href="StudentsInClass.aspx?ClassCode=<%# Eval("ClassCode") %>">زبان آموزان</a>
            <a href="ClassAttachment.aspx?ClassCode=<%# Eval("ClassCode") %>&amp;TermCode=<%# ddlTerms.SelectedValue %>">فایل ها</a></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
