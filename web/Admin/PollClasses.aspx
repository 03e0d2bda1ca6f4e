<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_PollClasses" Title="کلاس های نظرسنجی" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="Label21" runat="server" />
    <div id="errBox2" runat="server"></div>
    <asp:DropDownList ID="ddlSchool" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlHighGrp" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlHighGrp_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlGroup" runat="server" />
    <asp:DropDownList ID="ddlTeachers" runat="server" />
    <asp:DropDownList ID="ddlTerms" runat="server" />
    <asp:DropDownList ID="ddlClassTypes" runat="server" />
    <asp:DropDownList ID="ddlLevelGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLevelGroup_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlLevel" runat="server" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:Button ID="btnReg" runat="server" Text="جستجو" OnClick="btnReg_Click" />
    <asp:Label ID="lblCount" runat="server" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><div><input type="checkbox" name="clsList" value="<%# Eval("ClassCode") %>" form="assign" /> <%# Eval("ClassTitle") %> - <%# Eval("LevelName") %> - <%# Eval("TeacherName") %> - <%# Eval("TermName") %> <a href='ClassPoll.aspx?sid=<%# Eval("SchoolID") %>&amp;cid=<%# Eval("ClassCode") %>'>نظرسنجی</a></div></ItemTemplate>
    </asp:Repeater>
    <asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:DropDownList ID="ddlPolls" runat="server" Visible="false" />
</asp:Content>
<asp:Content ContentPlaceHolderID="jsContent" runat="server">
    <form id="assign" method="get" action="AssignPoll.aspx">
        <input type="hidden" name="sid" value="<%= ddlSchool.SelectedValue %>" />
        نظرسنجی <select name="pid"><% foreach (ListItem poll in ddlPolls.Items) { %><option value="<%= poll.Value %>"><%= poll.Text %></option><% } %></select>
        <label><input type="checkbox" name="frcReg" value="true" /> اجباری در ثبت نام</label>
        <label><input type="checkbox" name="frcRc" value="true" /> اجباری در کارنامه</label>
        <button type="submit">تخصیص به کلاس های انتخاب شده</button>
    </form>
</asp:Content>
