<%@ Page Language="C#" MasterPageFile="~/Guest/Guest.master" Inherits="Guest_Notify" Title="Notify" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblResult" runat="server" />
    <div id="div1" runat="server"></div>
    <div id="div2" runat="server"></div>
    <div id="div3" runat="server"></div>
</asp:Content>
