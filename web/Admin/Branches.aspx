<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_Branches" Title="شعبه های کاربر" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Repeater ID="rptr" runat="server">
        <ItemTemplate><h3><%# Eval("username") %> - <%# Eval("FullName") %></h3></ItemTemplate>
    </asp:Repeater>
    <h4>شعبه ها</h4>
    <asp:DropDownList ID="ddlSchool" runat="server" />
    <asp:Button ID="btnSave" runat="server" Text="افزودن" OnClick="btnSave_Click" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="rptrBranches" runat="server" OnItemCommand="rptrBranches_ItemCommand">
        <ItemTemplate><div><%# Eval("SchoolName") %> <asp:LinkButton ID="lnkDel" runat="server" CommandName="delbranch" CommandArgument='<%# Eval("BranchID") %>' Text="حذف" /></div></ItemTemplate>
    </asp:Repeater>
    <h4>مدیریت</h4>
    <asp:DropDownList ID="ddlSchool2" runat="server" />
    <asp:Button ID="btnSave2" runat="server" Text="افزودن" OnClick="btnSave2_Click" />
    <asp:Literal ID="FailureText2" runat="server" />
    <asp:Repeater ID="rptrManagers" runat="server" OnItemCommand="rptrManagers_ItemCommand">
        <ItemTemplate><div><%# Eval("SchoolName") %> <asp:LinkButton ID="lnkDel" runat="server" CommandName="delManager" CommandArgument='<%# Eval("ManagerID") %>' Text="حذف" /></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
