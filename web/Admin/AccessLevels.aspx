<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_AccessLevels" Title="AccessLevels" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="rptr" runat="server" OnItemCommand="rptr_ItemCommand">
        <ItemTemplate><div><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
