<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_Registration" Title="ثبت نام" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    ترم جاری: <asp:Label ID="lblCurrTerm" runat="server" /> | وضعیت دوره قبل: <asp:Label ID="lblStatus" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <div>
        ترم: <asp:DropDownList ID="ddlTerms" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTerms_SelectedIndexChanged" />
        گروه: <asp:DropDownList ID="ddlLevelGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLevelGroup_SelectedIndexChanged" />
        دوره: <asp:DropDownList ID="ddlLevel" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLevel_SelectedIndexChanged" />
    </div>
    <asp:Panel ID="pnlReserve" runat="server"><asp:Button ID="btnReserve" runat="server" Text="رزرو" OnClick="btnReserve_Click" /></asp:Panel>
    <div id="errBox" runat="server" visible="false"><asp:Label ID="lblMessage" runat="server" /></div>
    <asp:Repeater ID="rptrDiscounts" runat="server">
        <HeaderTemplate><table><tr><th>تخفیف</th><th>مبلغ</th><th>توضیح</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("DiscountName") %></td><td><%# Eval("Discount") %></td><td><%# Eval("Description") %></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <asp:Repeater ID="Repeater1" runat="server" OnItemDataBound="Repeater1_ItemDataBound" OnItemCommand="Repeater1_ItemCommand">
        <HeaderTemplate><table><tr><th>کلاس</th><th>عنوان</th><th>درس</th><th>استاد</th><th>نوع</th><th>زمان</th><th>ظرفیت</th><th></th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><asp:Label ID="lblClassCode" runat="server" Text='<%# Eval("ClassCode") %>' /></td><td><%# Eval("ClassTitle") %></td><td><%# Eval("LevelName") %></td><td><%# Eval("TeacherName") %></td><td><%# Eval("ClassTypeName") %></td>
            <td><asp:Repeater ID="Repeater2" runat="server"><ItemTemplate><%# Eval("DayName") %> <%# Eval("TimeName") %> <%# Eval("RoomName") %><br /></ItemTemplate></asp:Repeater></td>
            <td><%# Eval("RegCount") %>/<%# Eval("Capacity") %></td>
            <td><asp:LinkButton ID="lnkSelect" runat="server" CommandName="SelectClass" CommandArgument='<%# Eval("ClassCode") %>' Text="انتخاب" /></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <pg:PagingControl ID="Paging1" runat="server" OnClick="Paging_Click" />
</asp:Content>
