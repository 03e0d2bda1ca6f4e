<%@ Page Language="C#" MasterPageFile="~/Guest/Guest.master" Inherits="Guest_PrintWaitReg" Title="چاپ انتظار ثبت" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Image ID="Logo" runat="server" />
    <asp:Image ID="Image1" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
</asp:Content>
