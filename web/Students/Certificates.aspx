<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_Certificates" Title="Certificates" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Repeater ID="Repeater1" runat="server" OnItemDataBound="Repeater1_ItemDataBound">
        <ItemTemplate><div><asp:Literal ID="hRegisterCode" runat="server" /><asp:Literal ID="rptrCertificate" runat="server" /><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Literal ID="FailureText" runat="server" />
</asp:Content>
