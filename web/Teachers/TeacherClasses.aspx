<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_TeacherClasses" Title="TeacherClasses" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:DropDownList ID="ddlTerms" runat="server" OnSelectedIndexChanged="ddlTerms_SelectedIndexChanged" />
    <asp:Repeater ID="Repeater1" runat="server" OnItemDataBound="Repeater1_ItemDataBound" OnItemCommand="Repeater1_ItemCommand">
        <ItemTemplate><div><asp:Literal ID="Repeater2" runat="server" /><asp:Literal ID="lblClassCode" runat="server" /><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
