<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_Inbox2" Title="Inbox2" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Panel ID="pnlAll" runat="server"></asp:Panel>
    <asp:Repeater ID="rptrMessages" runat="server">
        <ItemTemplate><div><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Literal ID="FailureText" runat="server" />
</asp:Content>
