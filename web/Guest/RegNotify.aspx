<%@ Page Language="C#" MasterPageFile="~/Guest/Guest.master" Inherits="Guest_RegNotify" Title="نتیجه ثبت نام" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="div1" runat="server"><%= txtMessage1 %></div>
    <div id="div2" runat="server"><%= txtMessage2 %> <a id="btnResid" runat="server" visible="false">رسید ثبت نام</a></div>
    <div id="div3" runat="server"><%= txtMessage3 %></div>
</asp:Content>
