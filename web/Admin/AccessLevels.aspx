<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_AccessLevels" Title="سطوح دسترسی" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <a href="ManageAccessLevels.aspx">سطح دسترسی جدید</a>
    <table>
    <asp:Repeater ID="rptr" runat="server" OnItemCommand="rptr_ItemCommand">
        <ItemTemplate><tr><td><%# Eval("LevelName") %></td><td><%# Eval("SchoolName") %></td>
            <td><a href='ManageAccessLevels.aspx?ID=<%# Eval("LevelID") %>'>ویرایش</a></td><td><a href='AccessLevelDtls.aspx?ID=<%# Eval("LevelID") %>'>دسترسی ها</a></td>
            <td><asp:LinkButton ID="lnkDel" runat="server" CommandName="delLevel" CommandArgument='<%# Eval("LevelID") %>' Text="حذف" /></td></tr></ItemTemplate>
    </asp:Repeater>
    </table>
</asp:Content>
