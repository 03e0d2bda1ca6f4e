<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_StudentsScores" Title="StudentsScores" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlExams" runat="server" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><div><asp:Literal ID="Repeater2" runat="server" /><asp:Literal ID="hiddenCalcParam" runat="server" /><asp:Literal ID="hiddenFormula" runat="server" /><asp:Literal ID="hiddenGroupID" runat="server" /><asp:Literal ID="hiddenRegisterCode" runat="server" /><asp:Literal ID="hiddenScoreCode" runat="server" /><asp:Literal ID="hiddenScoreTypeCode" runat="server" /><asp:Literal ID="hiddenStdCode" runat="server" /><asp:Literal ID="hiddenSumInField" runat="server" /><asp:Literal ID="hiddenTopOfScore" runat="server" /><asp:Literal ID="lblClassCode" runat="server" /><asp:Literal ID="rptrHeader" runat="server" /><asp:Literal ID="rptrScores" runat="server" /><asp:Literal ID="txtScore" runat="server" /><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Repeater ID="Repeater3" runat="server">
        <ItemTemplate><div><asp:Literal ID="Repeater2" runat="server" /><asp:Literal ID="hiddenCalcParam" runat="server" /><asp:Literal ID="hiddenFormula" runat="server" /><asp:Literal ID="hiddenGroupID" runat="server" /><asp:Literal ID="hiddenRegisterCode" runat="server" /><asp:Literal ID="hiddenScoreCode" runat="server" /><asp:Literal ID="hiddenScoreTypeCode" runat="server" /><asp:Literal ID="hiddenStdCode" runat="server" /><asp:Literal ID="hiddenSumInField" runat="server" /><asp:Literal ID="hiddenTopOfScore" runat="server" /><asp:Literal ID="lblClassCode" runat="server" /><asp:Literal ID="rptrHeader" runat="server" /><asp:Literal ID="rptrScores" runat="server" /><asp:Literal ID="txtScore" runat="server" /><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
