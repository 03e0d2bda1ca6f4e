<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_StudentsScores" Title="نمرات زبان آموزان" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Repeater ID="Repeater1" runat="server" OnItemDataBound="Repeater1_ItemDataBound" OnItemCommand="Repeater1_ItemCommand">
        <HeaderTemplate><table><tr><th>کلاس</th><th>ترم</th><th>درس</th><th>زمان</th><th></th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><asp:Label ID="lblClassCode" runat="server" Text='<%# Eval("ClassCode") %>' /></td><td><%# Eval("TermName") %></td><td><%# Eval("LevelName") %></td>
            <td><asp:Repeater ID="Repeater2" runat="server"><ItemTemplate><%# Eval("DayName") %> <%# Eval("TimeName") %> <%# Eval("RoomName") %><br /></ItemTemplate></asp:Repeater></td>
            <td><asp:LinkButton ID="lnkSessions" runat="server" CommandName="Sessions" CommandArgument='<%# Eval("ClassCode") %>' Text="جلسات" /></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    آزمون: <asp:DropDownList ID="ddlExams" runat="server" />
    <asp:Button ID="btnCreateList" runat="server" Text="نمایش نمرات" OnClick="btnCreateList_Click" />
    <asp:Button ID="btnEdit" runat="server" Text="ویرایش نمرات" OnClick="btnEdit_Click" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater3" runat="server" OnItemDataBound="Repeater3_ItemDataBound">
        <HeaderTemplate><table><tr><th><%# ViewState["StudentName"] %></th>
            <asp:Repeater ID="rptrHeader" runat="server"><ItemTemplate><th><%# Eval("ScoreName") %> (<%# Eval("MaxScore") %>)</th></ItemTemplate></asp:Repeater></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("FName") %> <%# Eval("LName") %>
            <asp:HiddenField ID="hiddenStdCode" runat="server" Value='<%# Eval("StdCode") %>' />
            <asp:HiddenField ID="hiddenGroupID" runat="server" Value='<%# Eval("GroupID") %>' />
            <asp:HiddenField ID="hiddenRegisterCode" runat="server" Value='<%# Eval("RegisterCode") %>' /></td>
            <asp:Repeater ID="rptrScores" runat="server" OnItemDataBound="myRepeater_ItemDataBound"><ItemTemplate><td>
                <asp:HiddenField ID="hiddenScoreCode" runat="server" Value='<%# Eval("ScoreCode") %>' />
                <asp:HiddenField ID="hiddenScoreTypeCode" runat="server" Value='<%# Eval("ScoreTypeCode") %>' />
                <asp:HiddenField ID="hiddenTopOfScore" runat="server" Value='<%# Eval("MaxScore") %>' />
                <asp:HiddenField ID="hiddenCalcParam" runat="server" Value='<%# Eval("CalcParam") %>' />
                <asp:HiddenField ID="hiddenFormula" runat="server" />
                <asp:HiddenField ID="hiddenSumInField" runat="server" Value='<%# Eval("SumInField") %>' />
                <asp:TextBox ID="txtScore" runat="server" Text='<%# Eval("Score") %>' /></td></ItemTemplate></asp:Repeater></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <asp:Button ID="btnReg" runat="server" Text="ذخیره نمرات" OnClick="btnReg_Click" />
</asp:Content>
