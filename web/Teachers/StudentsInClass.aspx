<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_StudentsInClass" Title="زبان آموزان کلاس" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater3" runat="server">
        <HeaderTemplate><table><tr><th>کد</th><th>کد ملی</th><th>نام</th><th>نام خانوادگی</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("StdCode") %></td><td><%# Eval("NCode") %></td><td><%# Eval("FName") %></td><td><%# Eval("LName") %></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
</asp:Content>
