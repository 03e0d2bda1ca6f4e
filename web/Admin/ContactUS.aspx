<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_ContactUS" Title="پیام های تماس" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <HeaderTemplate><table><tr><th>نام</th><th>ایمیل</th><th>تلفن</th><th>عنوان</th><th>متن</th><th>تاریخ</th><th></th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("Name") %></td><td><%# Eval("Email") %></td><td><%# Eval("Phone") %></td><td><%# Eval("Title") %></td><td><%# Eval("Body") %></td><td><%# Eval("MessageDate") %></td>
            <td><asp:LinkButton ID="lnkDel" runat="server" CommandName="del" CommandArgument='<%# Eval("ID") %>' Text="حذف" /></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <pg:PagingControl ID="Paging1" runat="server" OnClick="Paging_Click" />
</asp:Content>
