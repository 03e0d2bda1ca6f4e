<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="CheckCertificateResult" Title="نتیجه گواهینامه بررسی" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Repeater ID="Repeater2" runat="server" OnItemDataBound="Repeater2_ItemDataBound">
        <ItemTemplate><div><asp:Literal ID="hRegisterCode" runat="server" /><asp:Literal ID="hSchoolID" runat="server" /><asp:Literal ID="rptrCertificate" runat="server" /><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><div><asp:Literal ID="hRegisterCode" runat="server" /><asp:Literal ID="hSchoolID" runat="server" /><asp:Literal ID="rptrCertificate" runat="server" /><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
