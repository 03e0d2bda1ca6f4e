<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_SendMessageToStudents" Title="ارسال پیام به زبان آموزان" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <div id="errBox" runat="server"></div>
    <asp:DropDownList ID="ddlTerms" runat="server" AutoPostBack="true" />
    <div id="pnlAll" runat="server"></div>
    <asp:SqlDataSource ID="termStudents" runat="server" ConnectionString="<%$ ConnectionStrings:SolmedexConnection %>"
        SelectCommand="select distinct v.NCode, v.FName, v.LName from TermClassStudentsView v join Classes c on c.ClassCode = v.ClassCode and c.SchoolID = v.SchoolID where v.SchoolID = @SchoolID and v.TermCode = @TermCode and c.TeacherCode = @TeacherCode order by v.LName, v.FName">
        <SelectParameters><asp:SessionParameter Name="SchoolID" SessionField="SchoolID" DbType="Guid" /><asp:ControlParameter Name="TermCode" ControlID="ddlTerms" PropertyName="SelectedValue" Type="Int32" /><asp:SessionParameter Name="TeacherCode" SessionField="TeacherCode" /></SelectParameters>
    </asp:SqlDataSource>
    <asp:Repeater ID="rptrStudents" runat="server" DataSourceID="termStudents">
        <HeaderTemplate><table id="students"><tr><th></th><th>زبان آموز</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><input type="checkbox" name="Recipients" value="<%# Eval("NCode") %>" form="send" /></td><td><%# Eval("FName") %> <%# Eval("LName") %></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
</asp:Content>
<asp:Content ContentPlaceHolderID="jsContent" runat="server">
    <form id="send" method="post" enctype="multipart/form-data" action="SendReplyMessage.aspx">
        <input type="hidden" name="typ" value="2" />
        موضوع <input type="text" name="Subject" /> متن <textarea name="Message"></textarea> پیوست <input type="file" name="Attachment" />
        <button type="submit">ارسال</button>
    </form>
</asp:Content>
