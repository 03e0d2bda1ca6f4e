<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_RegisterStatistic" Title="آمار ثبت نام" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="Label21" runat="server" />
    <div id="errBox2" runat="server"></div>
    <asp:DropDownList ID="ddlSchool" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlHighGrp" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlHighGrp_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlGroup" runat="server" />
    <asp:DropDownList ID="ddlTeachers" runat="server" />
    <asp:DropDownList ID="ddlTerms" runat="server" />
    <asp:DropDownList ID="ddlClassTypes" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <pdc:PersianDateTextBox ID="pdBeginDate" runat="server" />
    <pdc:PersianDateTextBox ID="pdEndDate" runat="server" />
    <asp:Button ID="btnReg" runat="server" Text="نمایش" OnClick="btnReg_Click" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server" OnItemDataBound="Repeater1_ItemDataBound">
        <ItemTemplate><div><h4><%# Eval("SchoolName") %>: <%# Eval("RegCount") %></h4><asp:HiddenField ID="hSchoolID" runat="server" Value='<%# Eval("SchoolID") %>' />
            <asp:Repeater ID="rptrHGoups" runat="server" OnItemDataBound="rptrHGoups_ItemDataBound">
                <ItemTemplate><div><%# Eval("HighGroupName") %>: <%# Eval("RegCount") %><asp:HiddenField ID="hSchoolID2" runat="server" Value='<%# Eval("SchoolID") %>' /><asp:HiddenField ID="hID" runat="server" Value='<%# Eval("ID") %>' />
                    <asp:Repeater ID="rptrGoups" runat="server"><ItemTemplate><div><%# Eval("GroupName") %>: <%# Eval("RegCount") %></div></ItemTemplate></asp:Repeater></div></ItemTemplate>
            </asp:Repeater></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
