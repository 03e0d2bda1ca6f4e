<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_SendMessageToUsers" Title="ارسال پیام به کاربران" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="pnlAll" runat="server"></div>
    <asp:Repeater ID="Repeater1" runat="server">
        <HeaderTemplate><table id="managers"><tr><th></th><th>نام</th><th>نام کاربری</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><input type="checkbox" name="Recipients" value="<%# Eval("username") %>" form="send" /></td><td><%# Eval("FullName") %></td><td><%# Eval("username") %></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <asp:Literal ID="FailureText" runat="server" />
</asp:Content>
<asp:Content ContentPlaceHolderID="jsContent" runat="server">
    <form id="send" method="post" enctype="multipart/form-data" action="SendMessageToUsers2.aspx">
        موضوع <input type="text" name="Subject" /> متن <textarea name="Message"></textarea> پیوست <input type="file" name="Attachment" />
        <button type="submit">ارسال</button>
    </form>
</asp:Content>
