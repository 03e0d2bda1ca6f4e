<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_ConfirmMessages" Title="تایید پیام ها" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    شعبه: <asp:DropDownList ID="ddlSchool" runat="server" />
    <asp:CheckBox ID="chkConfirmed" runat="server" Text="تایید شده" />
    <asp:CheckBox ID="chkDeleted" runat="server" Text="حذف شده" />
    <asp:Button ID="btnReg" runat="server" Text="نمایش" OnClick="btnReg_Click" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <HeaderTemplate><table><tr><th></th><th>فرستنده</th><th>گیرنده</th><th>عنوان</th><th>تاریخ</th><th></th><th></th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><asp:CheckBox ID="chkSelect" runat="server" /><asp:HiddenField ID="hMessageID" runat="server" Value='<%# Eval("MessageID") %>' /></td>
            <td><%# Eval("SenderFullname") %></td><td><%# Eval("FName") %> <%# Eval("LName") %></td>
            <td><a href='ShowMessage.aspx?ID=<%# Eval("MessageID") %>&amp;TypeID=<%# Eval("MessageType") %>'><%# Eval("MessageSubject") %></a></td><td><%# Eval("MessageDate") %></td>
            <td><asp:LinkButton ID="lnkConfirm" runat="server" CommandName="goConfirm" CommandArgument='<%# Eval("MessageID") %>' Text="تایید" /></td>
            <td><asp:LinkButton ID="lnkDel" runat="server" CommandName="goDel" CommandArgument='<%# Eval("MessageID") %>' Text="حذف" /></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <pg:PagingControl ID="Paging1" runat="server" OnClick="Paging_Click" />
    <asp:Button ID="btnConfirmAll" runat="server" Text="تایید انتخاب شده ها" OnClick="btnConfirmAll_Click" />
    <asp:Button ID="btnDeleteAll" runat="server" Text="حذف انتخاب شده ها" OnClick="btnDeleteAll_Click" />
</asp:Content>
