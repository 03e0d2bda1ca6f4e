<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_Certificates" Title="گواهینامه ها" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Repeater ID="Repeater1" runat="server" OnItemDataBound="Repeater1_ItemDataBound">
        <ItemTemplate><div><h4><%# Eval("TermName") %> - <%# Eval("LevelName") %></h4><asp:HiddenField ID="hRegisterCode" runat="server" Value='<%# Eval("RegisterCode") %>' />
            <asp:Repeater ID="rptrCertificate" runat="server">
                <ItemTemplate><div><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
            </asp:Repeater></div></ItemTemplate>
    </asp:Repeater>
    <asp:Literal ID="FailureText" runat="server" />
</asp:Content>
