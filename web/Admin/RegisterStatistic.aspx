<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_RegisterStatistic" Title="RegisterStatistic" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="Label21" runat="server" />
    <div id="errBox2" runat="server"></div>
    <asp:DropDownList ID="ddlSchool" runat="server" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlHighGrp" runat="server" OnSelectedIndexChanged="ddlHighGrp_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlGroup" runat="server" />
    <asp:DropDownList ID="ddlTeachers" runat="server" />
    <asp:DropDownList ID="ddlTerms" runat="server" />
    <asp:DropDownList ID="ddlClassTypes" runat="server" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <pdc:PersianDateTextBox ID="pdBeginDate" runat="server" />
    <pdc:PersianDateTextBox ID="pdEndDate" runat="server" />
    <asp:Button ID="btnReg" runat="server" Text="ثبت" OnClick="btnReg_Click" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server" OnItemDataBound="Repeater1_ItemDataBound">
        <ItemTemplate><div><asp:Literal ID="hID" runat="server" /><asp:Literal ID="hSchoolID" runat="server" /><asp:Literal ID="hSchoolID2" runat="server" /><asp:Literal ID="rptrGoups" runat="server" /><asp:Literal ID="rptrHGoups" runat="server" /><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
