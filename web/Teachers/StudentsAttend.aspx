<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_StudentsAttend" Title="حضور و غیاب" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server" OnItemDataBound="Repeater1_ItemDataBound" OnItemCommand="Repeater1_ItemCommand">
        <ItemTemplate><div><asp:Label ID="lblClassCode" runat="server" Text='<%# Eval("ClassCode") %>' /> - <%# Eval("ClassTitle") %> - <%# Eval("LevelName") %>
            <asp:Repeater ID="Repeater2" runat="server"><ItemTemplate>[<%# Eval("DayName") %> <%# Eval("TimeName") %>]</ItemTemplate></asp:Repeater>
            <asp:LinkButton ID="lnkSessions" runat="server" CommandName="Sessions" CommandArgument='<%# Eval("ClassCode") %>' Text="جلسات" />
            <asp:LinkButton ID="lnkScores" runat="server" CommandName="Scores" CommandArgument='<%# Eval("ClassCode") %>' Text="نمرات" /></div></ItemTemplate>
    </asp:Repeater>
    <p><%= ViewState["SessionInfo"] %></p>
    <table>
    <asp:Repeater ID="Repeater3" runat="server" OnItemDataBound="Repeater3_ItemDataBound">
        <HeaderTemplate><tr><th><%= ViewState["StudentName"] %></th><th><asp:CheckBox ID="chkAll" runat="server" AutoPostBack="true" OnCheckedChanged="chkAll_CheckedChanged" Text="همه حاضر" /></th><th>توضیح</th><th>تاخیر</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("FName") %> <%# Eval("LName") %></td>
            <td><asp:DropDownList ID="ddlPresentAbsent" runat="server"><asp:ListItem Value="0" Text="-" /><asp:ListItem Value="1" Text="حاضر" /><asp:ListItem Value="2" Text="غایب" /><asp:ListItem Value="3" Text="موجه" /></asp:DropDownList>
                <asp:HiddenField ID="hPA" runat="server" Value='<%# Eval("PresentAbsent") %>' />
                <asp:HiddenField ID="hiddenPACode" runat="server" Value='<%# Eval("PACode") %>' />
                <asp:HiddenField ID="hiddenStdCode" runat="server" Value='<%# Eval("StdCode") %>' />
                <asp:HiddenField ID="hiddenGroupID" runat="server" Value='<%# Eval("GroupID") %>' />
                <asp:HiddenField ID="hiddenRegisterCode" runat="server" Value='<%# Eval("RegisterCode") %>' />
                <asp:HiddenField ID="hiddenSessionNo" runat="server" Value="0" /></td>
            <td><asp:TextBox ID="txtDescription" runat="server" Text='<%# Eval("Description") %>' /></td>
            <td><asp:TextBox ID="txtDeferment" runat="server" Text='<%# Eval("Deferment") %>' /></td></tr></ItemTemplate>
    </asp:Repeater>
    </table>
    <asp:Button ID="btnReg" runat="server" Text="ثبت" OnClick="btnReg_Click" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
</asp:Content>
