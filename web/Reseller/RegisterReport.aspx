<%@ Page Language="C#" MasterPageFile="~/Reseller/MasterPage.master" Inherits="Reseller_RegisterReport" Title="ثبت گزارش" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlHighGrp" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlHighGrp_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlGroup" runat="server" />
    <asp:DropDownList ID="ddlTerms" runat="server" />
    <asp:DropDownList ID="ddlTeachers" runat="server" />
    <asp:DropDownList ID="ddlClassTypes" runat="server" />
    <asp:DropDownList ID="ddlLevelGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLevelGroup_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlLevel" runat="server" />
    <asp:TextBox ID="txtSearchFname" runat="server" />
    <asp:TextBox ID="txtSearchLname" runat="server" />
    <pdc:PersianDateTextBox ID="pdBeginDate" runat="server" />
    <pdc:PersianDateTextBox ID="pdEndDate" runat="server" />
    <asp:Button ID="btnReg" runat="server" Text="جستجو" OnClick="btnReg_Click" />
    <asp:Label ID="lblCount" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <ItemTemplate><div><%# Eval("FName") %> <%# Eval("LName") %> - <%# Eval("ClassTitle") %> - <%# Eval("LevelName") %> - <%# Eval("TermName") %> - <%# Eval("FinalSalary") %> <asp:LinkButton ID="lnkDel" runat="server" CommandName="delReg" CommandArgument='<%# Eval("RegisterCode") %>' Text="حذف" /></div></ItemTemplate>
    </asp:Repeater>
    <pg:PagingControl ID="Paging1" runat="server" OnClick="Paging_Click" />
</asp:Content>
