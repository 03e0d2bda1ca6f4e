<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_EditSchoolGetway" Title="ویرایش درگاه" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
        آموزشگاه: <asp:DropDownList ID="ddlSchool" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
        گروه: <asp:DropDownList ID="ddlHighGroups" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlHighGroups_SelectedIndexChanged" />
        گروه دروس: <asp:DropDownList ID="ddlLevelGroups" runat="server" />
        درگاه: <asp:DropDownList ID="ddlGetways" runat="server" />
        حساب: <asp:DropDownList ID="ddlBankAccounts" runat="server" />
        <asp:Button ID="btnReg" runat="server" Text="ثبت" OnClick="btnReg_Click" />
        <asp:Label ID="lblMessage" runat="server" />
    </ContentTemplate></asp:UpdatePanel>
</asp:Content>
