<%@ Page Language="C#" MasterPageFile="~/Guest/Guest.master" Inherits="Guest_PasargadCallBackWait" Title="نتیجه پرداخت" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:Label ID="lblResult" runat="server" />
    <asp:Label ID="lblAuthority" runat="server" />
    <asp:Label ID="lblID" runat="server" />
    <asp:HyperLink ID="HyperLink1" runat="server" NavigateUrl="~/Guest/Default.aspx" Text="بازگشت" />
</asp:Content>
