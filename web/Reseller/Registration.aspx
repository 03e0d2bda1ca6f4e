<%@ Page Language="C#" MasterPageFile="~/Reseller/MasterPage.master" Inherits="Reseller_Registration" Title="ثبت نام" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3><asp:Label ID="lblStudent" runat="server" /></h3>
    <p>ترم جاری: <asp:Label ID="lblCurrTerm" runat="server" /></p>
    <asp:DropDownList ID="ddlTerms" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTerms_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlHighGrp" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlHighGrp_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGroup_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlLevelGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLevelGroup_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlLevel" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLevel_SelectedIndexChanged" />
    <asp:Literal ID="FailureText" runat="server" />
    <div id="errBox" runat="server" visible="false"><asp:Label ID="lblMessage" runat="server" /></div>
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand" OnItemDataBound="Repeater1_ItemDataBound">
        <ItemTemplate><div><asp:Label ID="lblClassCode" runat="server" Text='<%# Eval("ClassCode") %>' /> - <%# Eval("ClassTitle") %> - <%# Eval("TeacherName") %>
            <asp:Repeater ID="Repeater2" runat="server"><ItemTemplate>[<%# Eval("DayName") %> <%# Eval("TimeName") %>]</ItemTemplate></asp:Repeater>
            <asp:LinkButton ID="lnkSelect" runat="server" CommandName="SelectClass" CommandArgument='<%# Eval("ClassCode") %>' Text="ثبت نام" /></div></ItemTemplate>
    </asp:Repeater>
    <pg:PagingControl ID="Paging1" runat="server" OnClick="Paging_Click" />
</asp:Content>
