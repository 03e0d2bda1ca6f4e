<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_StudentsAttend" Title="حضور زبان آموزان" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <ItemTemplate><div><asp:Literal ID="Repeater2" runat="server" /><asp:Literal ID="chkAll" runat="server" /><asp:Literal ID="ddlPresentAbsent" runat="server" /><asp:Literal ID="hPA" runat="server" /><asp:Literal ID="hiddenGroupID" runat="server" /><asp:Literal ID="hiddenPACode" runat="server" /><asp:Literal ID="hiddenRegisterCode" runat="server" /><asp:Literal ID="hiddenSessionNo" runat="server" /><asp:Literal ID="hiddenStdCode" runat="server" /><asp:Literal ID="lblClassCode" runat="server" /><asp:Literal ID="txtDeferment" runat="server" /><asp:Literal ID="txtDescription" runat="server" /><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Repeater ID="Repeater3" runat="server" OnItemDataBound="Repeater3_ItemDataBound">
        <ItemTemplate><div><asp:Literal ID="Repeater2" runat="server" /><asp:Literal ID="chkAll" runat="server" /><asp:Literal ID="ddlPresentAbsent" runat="server" /><asp:Literal ID="hPA" runat="server" /><asp:Literal ID="hiddenGroupID" runat="server" /><asp:Literal ID="hiddenPACode" runat="server" /><asp:Literal ID="hiddenRegisterCode" runat="server" /><asp:Literal ID="hiddenSessionNo" runat="server" /><asp:Literal ID="hiddenStdCode" runat="server" /><asp:Literal ID="lblClassCode" runat="server" /><asp:Literal ID="txtDeferment" runat="server" /><asp:Literal ID="txtDescription" runat="server" /><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Button ID="btnReg" runat="server" Text="ثبت" OnClick="btnReg_Click" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
</asp:Content>
