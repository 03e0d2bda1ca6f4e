<%@ Page Language="C#" MasterPageFile="~/Reseller/MasterPage.master" Inherits="Reseller_StudentReport" Title="گزارش زبان آموز" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlHighGrp" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlHighGrp_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlGroup" runat="server" />
    <asp:TextBox ID="txtSearch" runat="server" />
    <asp:Button ID="btnReg" runat="server" Text="جستجو" OnClick="btnReg_Click" />
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><div><%# Eval("FName") %> <%# Eval("LName") %> - <%# Eval("NCode") %> - <%# Eval("Mobil") %> <a href='Registration.aspx?NCode=<%# Eval("NCode") %>'>ثبت نام</a></div></ItemTemplate>
    </asp:Repeater>
    <pg:PagingControl ID="Paging1" runat="server" OnClick="Paging_Click" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:Label ID="lblCount" runat="server" />
</asp:Content>
