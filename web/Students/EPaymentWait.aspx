<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_EPaymentWait" Title="EPaymentWait" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:TextBox ID="txtAmount" runat="server" />
    <asp:Label ID="lblMinSalary" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><div><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Label ID="lblmessage" runat="server" />
    <asp:DropDownList ID="ddlGetWays" runat="server" />
</asp:Content>
