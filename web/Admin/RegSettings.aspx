<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_RegSettings" Title="ثبت تنظیمات" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlSchool" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
    <pdc:PersianDateTextBox ID="pdBeginDate" runat="server" />
    <pdc:PersianDateTextBox ID="pdEndDate" runat="server" />
    <asp:CheckBox ID="chkPreReq" runat="server" Text="chkPreReq" />
    <asp:CheckBox ID="chkOneRegister" runat="server" Text="chkOneRegister" />
    <asp:CheckBox ID="chkCheckClassProperty" runat="server" Text="chkCheckClassProperty" />
    <asp:CheckBox ID="chkPassed" runat="server" Text="chkPassed" />
    <asp:CheckBox ID="chkSepSex" runat="server" Text="chkSepSex" />
    <asp:CheckBox ID="chkActiveStdDiscount" runat="server" Text="chkActiveStdDiscount" />
    <asp:CheckBox ID="chkFreeSalary" runat="server" Text="chkFreeSalary" />
    <asp:CheckBox ID="chkFileUpload" runat="server" Text="chkFileUpload" />
    <asp:CheckBox ID="chkForcedSentPicture" runat="server" Text="chkForcedSentPicture" />
    <asp:CheckBox ID="chkForcedBuyStuff" runat="server" Text="chkForcedBuyStuff" />
    <asp:Label ID="txtSchoolID" runat="server" />
    <asp:Button ID="btnReg" runat="server" Text="ثبت" OnClick="btnReg_Click" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:DropDownList ID="ddlTerms" runat="server" />
    <asp:Button ID="btnAddTerm" runat="server" Text="افزودن ترم" OnClick="btnAddTerm_Click" />
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <ItemTemplate><div><%# Eval("TermName") %> <asp:LinkButton ID="lnkDel" runat="server" CommandName="delete" CommandArgument='<%# Eval("ID") %>' Text="حذف" /></div></ItemTemplate>
    </asp:Repeater>
    <asp:Literal ID="Literal1" runat="server" />
    <asp:Repeater ID="rptrFileTypes" runat="server" OnItemCommand="rptrFileTypes_ItemCommand">
        <ItemTemplate><div><%# Eval("FileTypeName") %> <%# (bool)Eval("Required") ? "لازم" : "" %> <asp:LinkButton ID="lnkRequired" runat="server" CommandName="Required" CommandArgument='<%# Eval("FileTypeID") %>' Text="لازم / نه" /></div></ItemTemplate>
    </asp:Repeater>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
</asp:Content>
