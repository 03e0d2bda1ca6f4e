<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_Scores" Title="Scores" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:HyperLink ID="HyperLink1" runat="server" Text="HyperLink1" />
    <asp:HyperLink ID="HyperLink2" runat="server" Text="HyperLink2" />
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <ItemTemplate><div><asp:Literal ID="hideStatus" runat="server" /><asp:Literal ID="lblClassCode" runat="server" /><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Label ID="lblClassName" runat="server" />
    <asp:DropDownList ID="ddlExams" runat="server" OnSelectedIndexChanged="ddlExams_SelectedIndexChanged" />
    <asp:Repeater ID="Repeater2" runat="server">
        <ItemTemplate><div><asp:Literal ID="hideStatus" runat="server" /><asp:Literal ID="lblClassCode" runat="server" /><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Literal ID="Literal1" runat="server" />
    <asp:Chart ID="Chart1" runat="server" />
</asp:Content>
