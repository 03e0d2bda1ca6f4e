<%@ Page Language="C#" MasterPageFile="~/Reseller/MasterPage.master" Inherits="Reseller_RegistrationInfo" Title="اطلاعات ثبت نام" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="divMessage" runat="server"></div>
    <asp:HyperLink ID="hpPrint" runat="server" Text="hpPrint" />
    <asp:Panel ID="Panel1" runat="server"></asp:Panel>
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <ItemTemplate><div><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Literal ID="FailureText" runat="server" />
    <asp:TextBox ID="txtPayment" runat="server" />
    <asp:DropDownList ID="ddlType" runat="server" />
    <asp:TextBox ID="txtDocNumber" runat="server" />
    <asp:TextBox ID="txtDescription" runat="server" />
    <asp:Panel ID="errBox2" runat="server"></asp:Panel>
    <asp:Label ID="lblMessage" runat="server" />
    <asp:Repeater ID="rptr" runat="server">
        <ItemTemplate><div><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:TextBox ID="txtFinalSalary" runat="server" />
    <asp:Label ID="lblminSalary" runat="server" />
</asp:Content>
