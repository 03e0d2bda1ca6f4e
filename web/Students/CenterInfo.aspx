<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_CenterInfo" Title="اطلاعات آموزشگاه" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Label ID="lblSchoolName1" runat="server" />
    <asp:Label ID="lblSchoolNameEn" runat="server" />
    <asp:Label ID="lblManager" runat="server" />
    <asp:Label ID="lblUnit" runat="server" />
    <asp:Label ID="lblTel1" runat="server" />
    <asp:Label ID="lblTel2" runat="server" />
    <asp:Label ID="lblFax" runat="server" />
    <asp:Label ID="lblEmail" runat="server" />
    <asp:HyperLink ID="lblWebSite" runat="server" Text="lWebSite" />
    <asp:Label ID="lblAddress" runat="server" />
</asp:Content>
