<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_SchoolGetways" Title="درگاه ها" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    شعبه: <asp:DropDownList ID="ddlSchool" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
    گروه: <asp:DropDownList ID="ddlHighGroups" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlHighGroups_SelectedIndexChanged" />
    گروه درسی: <asp:DropDownList ID="ddlLevelGroups" runat="server" />
    درگاه: <asp:DropDownList ID="ddlGetways" runat="server" />
    حساب: <asp:DropDownList ID="ddlBankAccounts" runat="server" />
    <asp:Button ID="btnReg" runat="server" Text="افزودن" OnClick="btnReg_Click" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <HeaderTemplate><table><tr><th>درگاه</th><th>حساب</th><th>گروه درسی</th><th></th><th></th><th></th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("GetwayName") %></td><td><%# Eval("Account_Number") %></td><td><%# Eval("LevelGrpName") %></td>
            <td><a href='EditSchoolGetway.aspx?id=<%# Eval("ID") %>'>ویرایش</a></td><td><a href='GetwayProps.aspx?ID=<%# Eval("ID") %>'>تنظیمات</a></td>
            <td><asp:LinkButton ID="lnkDel" runat="server" CommandName="delete" CommandArgument='<%# Eval("ID") %>' Text="حذف" /></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
</asp:Content>
