<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_StudentsReport" Title="گزارش زبان آموزان" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
        <asp:Label ID="Label21" runat="server" />
    <div id="errBox2" runat="server"></div>
    <asp:DropDownList ID="ddlSchool" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlHighGrp" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlHighGrp_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlGroup" runat="server" />
    <asp:TextBox ID="txtSearch" runat="server" />
    <asp:Button ID="btnReg" runat="server" Text="ثبت" OnClick="btnReg_Click" />
    <asp:Label ID="lblCount" runat="server" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server">
        <HeaderTemplate><table id="students"><tr><th>کد ملی</th><th>نام</th><th>تلفن</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("NCode") %></td><td><%# Eval("FName") %> <%# Eval("LName") %></td><td><%# Eval("Mobil") %></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <pg:PagingControl ID="Paging1" runat="server" OnClick="Paging_Click" />
    </asp:Content>
