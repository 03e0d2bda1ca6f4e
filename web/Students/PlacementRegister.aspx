<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_PlacementRegister" Title="ثبت نام آزمون تعیین سطح" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <p>ترم جاری: <asp:Label ID="lblCurrTerm" runat="server" /></p>
    <asp:DropDownList ID="ddlTerms" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTerms_SelectedIndexChanged" />
    <table>
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <ItemTemplate><tr><td><%# Eval("ExamName") %></td><td><%# Eval("ExamDate") %></td><td><%# Eval("ExamCost") %></td>
            <td><%# ExamStatus((int)Eval("PlacementExamCode"), (int)Eval("PersonCount"), (int)Eval("RegCount")) %></td>
            <td><asp:LinkButton ID="lnkSelect" runat="server" CommandName="SelectExam" CommandArgument='<%# Eval("PlacementExamCode") %>' Visible='<%# CanSelectExam((int)Eval("PlacementExamCode"), (int)Eval("PersonCount"), (int)Eval("RegCount")) %>' Text="ثبت نام" /></td></tr></ItemTemplate>
    </asp:Repeater>
    </table>
</asp:Content>
