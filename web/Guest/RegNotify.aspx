<%@ Page Language="C#" MasterPageFile="~/Guest/Guest.master" Inherits="Guest_RegNotify" Title="RegNotify" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="div1" runat="server"></div>
    <a id="btnResid" runat="server"></a>
    <div id="div2" runat="server"></div>
    <div id="div3" runat="server"></div>
</asp:Content>
