<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_EPayment" Title="EPayment" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><div><%# string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Label ID="lblError" runat="server" />
    <div id="errBox" runat="server"></div>
    <asp:TextBox ID="txtAmount" runat="server" />
    <asp:Label ID="lblMinSalary" runat="server" />
    <asp:TextBox ID="txtPayment" runat="server" />
    <asp:DropDownList ID="ddlGetWays" runat="server" />
    <asp:Button ID="Button1" runat="server" Text="Button1" OnClick="Button1_Click" />
    <asp:Button ID="Button2" runat="server" Text="Button2" />
    <asp:Literal ID="lblmessage" runat="server" />
</asp:Content>
