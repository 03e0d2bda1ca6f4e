<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_RegInvoice" Title="ثبت فاکتور" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Image ID="Logo" runat="server" />
    <asp:Image ID="Image1" runat="server" />
    <asp:Label ID="lbl1" runat="server" />
    <asp:Label ID="lbl01" runat="server" />
    <asp:Label ID="lbl2" runat="server" />
    <asp:Label ID="lbl02" runat="server" />
    <asp:Label ID="lbl3" runat="server" />
    <asp:Label ID="lbl03" runat="server" />
    <asp:Label ID="lbl4" runat="server" />
    <asp:Label ID="lbl04" runat="server" />
    <asp:Label ID="lbl5" runat="server" />
    <asp:Label ID="lbl05" runat="server" />
    <asp:Label ID="lbl6" runat="server" />
    <asp:Label ID="lbl06" runat="server" />
    <asp:Label ID="lbl7" runat="server" />
    <asp:Label ID="lbl07" runat="server" />
    <asp:Repeater ID="rptrPayments" runat="server">
        <ItemTemplate><div><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
