<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_EPaymentWait" Title="پرداخت پیش ثبت نام" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <table>
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><tr><td><%# Eval("TermName") %></td><td><%# Eval("LevelName") %></td><td><%# Eval("Salary") %></td></tr></ItemTemplate>
    </asp:Repeater>
    </table>
    <p>مبلغ: <asp:TextBox ID="txtAmount" runat="server" /> حداقل: <asp:Label ID="lblMinSalary" runat="server" /></p>
    <p>درگاه: <asp:DropDownList ID="ddlGetWays" runat="server" /></p>
    <asp:Button ID="Button1" runat="server" Text="پرداخت" OnClick="Button1_Click" />
    <asp:Label ID="lblmessage" runat="server" />
</asp:Content>
