<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_UsersList" Title="فهرست کاربران" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlSchool" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
    <asp:Literal ID="FailureText" runat="server" />
    <a href="CreateUser.aspx">کاربر جدید</a>
    <table id="users">
    <asp:Repeater ID="rptr" runat="server" OnItemCommand="rptr_ItemCommand">
        <HeaderTemplate><tr><th>نام کاربری</th><th>نام</th><th>سطح دسترسی</th><th></th><th></th><th></th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("username") %></td><td><%# Eval("FullName") %></td><td><%# Eval("LevelName") %></td>
            <td><a href='CreateUser.aspx?username=<%# Eval("username") %>'>ویرایش</a></td><td><a href='Branches.aspx?username=<%# Eval("username") %>'>شعبه ها</a></td>
            <td><asp:LinkButton ID="lnkDel" runat="server" CommandName="deluser" CommandArgument='<%# Eval("username") %>' Text="حذف" /></td></tr></ItemTemplate>
    </asp:Repeater>
    </table>
</asp:Content>
