<%@ Page Language="C#" MasterPageFile="~/Reseller/MasterPage.master" Inherits="Reseller_Default" Title="انتخاب" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater2" runat="server">
        <ItemTemplate><div>دانش آموزان: <%# Eval("StudentCount") %> - ثبت نام ها: <%# Eval("RegisterCount") %> - تایید شده: <%# Eval("ConfirmedCount") %></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
