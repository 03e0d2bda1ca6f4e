<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_DataAttachment" Title="پیوست فهرست" %>
<asp:Content ContentPlaceHolderID="jsContent" runat="server">
    <form id="new" method="post" enctype="multipart/form-data" action="RegAttachment.aspx?id=0&amp;action=reg">
        <input type="hidden" name="id" value="0" /><input type="hidden" name="sid" value="<%= Request.QueryString["sid"] %>" /><input type="hidden" name="cid" value="<%= Request.QueryString["cid"] %>" />
        عنوان <input type="text" name="title" /> شرح <input type="text" name="desc" />
        <label><input type="checkbox" name="active" value="true" /> فعال</label>
        <label><input type="checkbox" name="canDownload" value="true" /> قابل دریافت</label>
        <input type="file" name="fileUpload" required />
        <button type="submit">ثبت</button>
    </form>
    <asp:Repeater ID="rptrAttachment" runat="server">
        <HeaderTemplate><table id="attachments"><tr><th>عنوان</th><th>شرح</th><th>فایل</th><th></th><th></th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("ClassAttachment_Title") %></td><td><%# Eval("ClassAttachment_Description") %></td><td><a href='../ClassAttachments/<%# Eval("ClassAttachment_SchoolID") %>/<%# Eval("ClassAttachment_Path") %>'>دریافت</a></td>
            <td><form id="attachment<%# Eval("ClassAttachment_ID") %>" method="post" enctype="multipart/form-data" action="RegAttachment.aspx?id=<%# Eval("ClassAttachment_ID") %>&amp;action=reg">
                <input type="hidden" name="id" value="<%# Eval("ClassAttachment_ID") %>" /><input type="hidden" name="sid" value="<%# Eval("ClassAttachment_SchoolID") %>" /><input type="hidden" name="cid" value="<%# Eval("ClassAttachment_ClassCode") %>" />
                <input type="text" name="title" value="<%# Eval("ClassAttachment_Title") %>" /> <input type="text" name="desc" value="<%# Eval("ClassAttachment_Description") %>" />
                <label><input type="checkbox" name="active" value="true" <%# (bool)Eval("ClassAttachment_Active") ? "checked" : "" %> /> فعال</label>
                <label><input type="checkbox" name="canDownload" value="true" <%# (bool)Eval("ClassAttachment_CanDownload") ? "checked" : "" %> /> قابل دریافت</label>
                <input type="file" name="fileUpload" required />
                <button type="submit">ذخیره</button></form></td>
            <td><form id="delete<%# Eval("ClassAttachment_ID") %>" method="post" action="RegAttachment.aspx?id=<%# Eval("ClassAttachment_ID") %>&amp;action=del">
                <input type="hidden" name="id" value="<%# Eval("ClassAttachment_ID") %>" /><input type="hidden" name="sid" value="<%# Eval("ClassAttachment_SchoolID") %>" />
                <button type="submit">حذف</button></form></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
</asp:Content>
