<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Title="اساتید" %>
<script runat="server">
    // The teachers' start page that their sign-in leads to: the signed-in teacher's name and the teacher pages.
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["TeacherCode"] == null || Session["SchoolID"] == null)
            Response.Redirect("~/Teachers/Login.aspx");
        else
            lblTeacher.Text = new Teachers().GetTeacherFullName(Session["TeacherCode"].ToString());
    }
</script>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2><asp:Label ID="lblTeacher" runat="server" /></h2>
    <ul>
        <li><a href="TeacherClasses.aspx">کلاس ها</a></li>
        <li><a href="ClassSessions.aspx">جلسات</a></li>
        <li><a href="StudentsAttend.aspx">حضور و غیاب</a></li>
        <li><a href="StudentsScores.aspx">نمرات</a></li>
        <li><a href="Salary.aspx">حق التدریس</a></li>
        <li><a href="Inbox2.aspx">پیام ها</a></li>
        <li><a href="SendMessageToStudents.aspx">پیام به دانش آموزان</a></li>
        <li><a href="UsersMessages.aspx">پیام های مدیران</a></li>
        <li><a href="SendMessageToUsers.aspx">پیام به مدیران</a></li>
        <li><a href="ChangePassword.aspx">تغییر رمز</a></li>
        <li><a href="Login.aspx?req=Logout">خروج</a></li>
    </ul>
</asp:Content>
