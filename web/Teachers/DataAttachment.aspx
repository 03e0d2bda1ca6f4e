<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_DataAttachment" Title="پیوست فهرست" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Repeater ID="rptrAttachment" runat="server">
        <HeaderTemplate><table id="attachments"><tr><th>عنوان</th><th>شرح</th><th>فایل</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("ClassAttachment_Title") %></td><td><%# Eval("ClassAttachment_Description") %></td><td><a href='../ClassAttachments/<%# Eval("ClassAttachment_SchoolID") %>/<%# Eval("ClassAttachment_Path") %>'>دریافت</a></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
</asp:Content>
