<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_AttendanceReport" Title="گزارش حضور و غیاب" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlSchool" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:DropDownList ID="ddlHighGrp" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlHighGrp_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlGroup" runat="server" />
    <asp:DropDownList ID="ddlTerms" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTerms_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlLevelGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLevelGroup_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlLevel" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLevel_SelectedIndexChanged" />
    <table id="classes">
    <asp:Repeater ID="rptrClasses" runat="server">
        <ItemTemplate><tr><td><asp:RadioButton ID="rbClass" runat="server" /></td><td><asp:Label ID="lblClassCode" runat="server" Text='<%# Eval("ClassCode") %>' /></td>
            <td><%# Eval("ClassTitle") %></td><td><%# Eval("TeacherName") %></td></tr></ItemTemplate>
    </asp:Repeater>
    </table>
    <asp:CheckBox ID="chkAbsents" runat="server" Text="فقط غایبین" />
    از <pdc:PersianDateTextBox ID="pdBeginDate" runat="server" /> تا <pdc:PersianDateTextBox ID="pdEndDate" runat="server" />
    <asp:Button ID="btnReg" runat="server" Text="نمایش" OnClick="btnReg_Click" />
    تعداد: <asp:Label ID="lblCount" runat="server" />
    <table id="attendance">
    <asp:Repeater ID="Repeater1" runat="server">
        <HeaderTemplate><tr><th>کلاس</th><th>جلسه</th><th>تاریخ</th><th>کد ملی</th><th>نام</th><th>وضعیت</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("ClassTitle") %></td><td><%# Eval("SessionNumber") %></td><td><%# Eval("SessionDate") %></td><td><%# Eval("NCode") %></td>
            <td><%# Eval("FName") %> <%# Eval("LName") %></td><td><%# Eval("PresentAbsent") %></td></tr></ItemTemplate>
    </asp:Repeater>
    </table>
    <pg:PagingControl ID="Paging1" runat="server" OnClick="Paging_Click" />
</asp:Content>
