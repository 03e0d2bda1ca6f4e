<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_Poll" Title="نظرسنجی" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="pnlMessage" runat="server"></div>
    <asp:Label ID="lblMessage" runat="server" />
    <asp:Button ID="btnReg" runat="server" Text="ثبت" OnClick="btnReg_Click" />
    <asp:Repeater ID="rptrQuestions" runat="server" OnItemDataBound="rptrQuestions_ItemDataBound">
        <ItemTemplate><div><asp:Literal ID="cbOptionList" runat="server" /><asp:Literal ID="hQuestion_ID" runat="server" /><asp:Literal ID="hQuestion_QuestionType" runat="server" /><asp:Literal ID="rbOptionList" runat="server" /><asp:Literal ID="txtOption" runat="server" /><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
