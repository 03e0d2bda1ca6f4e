<%@ Page Language="C#" MasterPageFile="~/Guest/Guest.master" Inherits="Guest_Default" Title="انتخاب" %>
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
    <asp:HyperLink ID="lblWebSite" runat="server" />
    <asp:Label ID="lblAddress" runat="server" />
    <a id="btnWait" runat="server" href="WaitRegistration.aspx">لیست انتظار</a>
    <a id="btnReg" runat="server" href="Default.aspx">ثبت نام</a>
</asp:Content>
