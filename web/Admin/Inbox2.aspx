<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_Inbox2" Title="پیام ها" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="pnlAll" runat="server"></div>
    <asp:Repeater ID="rptrMessages" runat="server" OnItemCommand="rptr_ItemCommand">
        <HeaderTemplate><table id="messages"><tr><th>فرستنده</th><th>گیرنده</th><th>موضوع</th><th>تاریخ</th><th></th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("SenderFullname") %></td><td><%# Eval("FName") %> <%# Eval("LName") %></td>
            <td><a href='Message.aspx?ID=<%# Eval("MessageID") %>&amp;TypeID=<%# Eval("MessageType") %>&amp;sent=<%# ViewState["sent"] ?? "0" %>'><%# Eval("MessageSubject") %></a></td><td><%# Eval("MessageDate") %></td>
            <td><asp:LinkButton ID="lnkDel" runat="server" CommandName="delMsg" CommandArgument='<%# Eval("MessageID") %>' Text="حذف" /></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <asp:Literal ID="FailureText" runat="server" />
</asp:Content>
