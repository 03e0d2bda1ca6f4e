<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_StudentsInClass" Title="زبان آموزان کلاس" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Repeater ID="Repeater3" runat="server">
        <HeaderTemplate><table id="students"><tr><th>کد ملی</th><th>نام</th><th>ثبت نام</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("NCode") %></td><td><%# Eval("FName") %> <%# Eval("LName") %></td><td><%# Eval("RegisterCode") %></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <asp:Literal ID="FailureText" runat="server" />
</asp:Content>
