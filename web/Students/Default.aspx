<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Title="دانش آموزان" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>خوش آمدید</h2>
</asp:Content>
