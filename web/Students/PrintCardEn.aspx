<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_PrintCardEn" Title="چاپ کارت انگلیسی" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Image ID="Image1" runat="server" />
    <asp:Image ID="Logo" runat="server" />
    <asp:Image ID="imgStatus" runat="server" />
    <asp:Repeater ID="Repeater2" runat="server">
        <ItemTemplate><div><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Chart ID="Chart1" runat="server" />
    <asp:Label ID="lblStatus" runat="server" />
</asp:Content>
