<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_StudentDue" Title="سررسید زبان آموز" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <ItemTemplate><div><asp:Literal ID="lblAmount" runat="server" /><asp:Literal ID="lblClassCode" runat="server" /><asp:Literal ID="lblpayoffDate" runat="server" /><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Label ID="lblClassName" runat="server" />
    <asp:Literal ID="Literal3" runat="server" />
    <asp:Repeater ID="Repeater5" runat="server" OnItemCommand="Repeater5_ItemCommand">
        <ItemTemplate><div><asp:Literal ID="lblAmount" runat="server" /><asp:Literal ID="lblClassCode" runat="server" /><asp:Literal ID="lblpayoffDate" runat="server" /><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Label ID="lblRemain" runat="server" />
    <asp:Literal ID="Literal1" runat="server" />
    <asp:Repeater ID="Repeater2" runat="server">
        <ItemTemplate><div><asp:Literal ID="lblAmount" runat="server" /><asp:Literal ID="lblClassCode" runat="server" /><asp:Literal ID="lblpayoffDate" runat="server" /><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Label ID="lblRemain2" runat="server" />
    <asp:HyperLink ID="HyperLink1" runat="server" Text="HyperLink1" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <img id="bpm" runat="server" />
</asp:Content>
