<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_UsersMessages" Title="پیام ها کاربران" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Repeater ID="rptr" runat="server" OnItemCommand="rptr_ItemCommand">
        <HeaderTemplate><table id="messages"><tr><th>فرستنده</th><th>موضوع</th><th>تاریخ</th><th></th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("SenderFullname") %></td><td><a href='ViewMessage.aspx?ID=<%# Eval("MessageID") %>&amp;Typ=4'><%# Eval("MessageSubject") %></a></td><td><%# Eval("MessageDate") %></td>
            <td><asp:LinkButton ID="lnkDel" runat="server" CommandName="delMsg" CommandArgument='<%# Eval("MessageID") %>' Text="حذف" /></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <pg:PagingControl ID="Paging1" runat="server" OnClick="Paging_Click" />
    <asp:Literal ID="FailureText" runat="server" />
</asp:Content>
