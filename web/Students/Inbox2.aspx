<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_Inbox2" Title="پیام ها" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Panel ID="pnlAll" runat="server">
        <a href="Inbox2.aspx">دریافتی</a> <a href="Inbox2.aspx?sent=1">ارسالی</a>
        <table>
        <asp:Repeater ID="rptrMessages" runat="server" OnItemCommand="rptr_ItemCommand">
            <ItemTemplate><tr><td><a href='Message.aspx?ID=<%# Eval("MessageID") %>&amp;TypeID=<%# Eval("MessageType") %>&amp;sent=<%# ViewState["sent"] ?? "0" %>'><%# Eval("MessageSubject") %></a></td>
                <td><%# Eval("SenderFullname") %></td><td><%# Eval("MessageDate") %></td>
                <td><asp:LinkButton ID="lnkDel" runat="server" CommandName="delMsg" CommandArgument='<%# Eval("MessageID") %>' Text="حذف" /></td></tr></ItemTemplate>
        </asp:Repeater>
        </table>
    </asp:Panel>
    <asp:Literal ID="FailureText" runat="server" />
</asp:Content>
