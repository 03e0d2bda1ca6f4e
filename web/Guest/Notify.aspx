<%@ Page Language="C#" MasterPageFile="~/Guest/Guest.master" Inherits="Guest_Notify" Title="اطلاع رسانی" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblResult" runat="server" />
    <div id="div1" runat="server"><%= txtMessage1 %></div>
    <div id="div2" runat="server"><%= txtMessage2 %></div>
    <div id="div3" runat="server"><%= txtMessage3 %></div>
</asp:Content>
