<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_PollReport" Title="گزارش نظرسنجی" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlSchool" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:DropDownList ID="ddlHighGrp" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlHighGrp_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlGroup" runat="server" />
    <asp:DropDownList ID="ddlTerms" runat="server" />
    <asp:DropDownList ID="ddlTeachers" runat="server" />
    <asp:DropDownList ID="ddlClassTypes" runat="server" />
    <asp:DropDownList ID="ddlLevel" runat="server" />
    <asp:DropDownList ID="ddlLevelGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLevelGroup_SelectedIndexChanged" />
    <asp:Button ID="btnReg" runat="server" Text="نمایش" OnClick="btnReg_Click" />
    <asp:Label ID="lblCount" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <HeaderTemplate><table id="polls"><tr><th>نظرسنجی</th><th>کلاس</th><th>استاد</th><th>پاسخ ها</th><th></th><th></th><th></th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("QuestionGroup_Name") %></td><td><%# Eval("ClassTitle") %></td><td><%# Eval("TeacherName") %></td><td><%# Eval("AnswerCount") %></td><td><a href='PollResult.aspx?ID=<%# Eval("PollClassAssign_ID") %>'>نتیجه</a></td><td><a href='PollResultStudents.aspx?ID=<%# Eval("PollClassAssign_ID") %>'>زبان آموزان</a></td><td><asp:LinkButton ID="lnkDel" runat="server" CommandName="delAnswers" CommandArgument='<%# Eval("PollClassAssign_ID") %>' Text="حذف پاسخ ها" /></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <pg:PagingControl ID="Paging1" runat="server" OnClick="Paging_Click" />
</asp:Content>
