<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_GuestAccessDtls" Title="GuestAccessDtls" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlSchool" runat="server" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
    <asp:Repeater ID="Repeater3" runat="server">
        <ItemTemplate><div><asp:Literal ID="chkAddress" runat="server" /><asp:Literal ID="chkAll" runat="server" /><asp:Literal ID="chkBLocation" runat="server" /><asp:Literal ID="chkEmail" runat="server" /><asp:Literal ID="chkFatherName" runat="server" /><asp:Literal ID="chkLFName" runat="server" /><asp:Literal ID="chkLLName" runat="server" /><asp:Literal ID="chkMobil" runat="server" /><asp:Literal ID="chkSelect" runat="server" /><asp:Literal ID="chkShsh" runat="server" /><asp:Literal ID="chkTel" runat="server" /><asp:Literal ID="hiddenItemID" runat="server" /><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Repeater ID="rptrGuestFields" runat="server">
        <ItemTemplate><div><asp:Literal ID="chkAddress" runat="server" /><asp:Literal ID="chkAll" runat="server" /><asp:Literal ID="chkBLocation" runat="server" /><asp:Literal ID="chkEmail" runat="server" /><asp:Literal ID="chkFatherName" runat="server" /><asp:Literal ID="chkLFName" runat="server" /><asp:Literal ID="chkLLName" runat="server" /><asp:Literal ID="chkMobil" runat="server" /><asp:Literal ID="chkSelect" runat="server" /><asp:Literal ID="chkShsh" runat="server" /><asp:Literal ID="chkTel" runat="server" /><asp:Literal ID="hiddenItemID" runat="server" /><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Button ID="btnReg" runat="server" Text="ثبت" OnClick="btnReg_Click" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
</asp:Content>
