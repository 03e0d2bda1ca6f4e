/*
 * Runs a four-step admin wizard that sends one message to chosen students of a single class. On
 * first load the page checks the session login and page access, then fills the school list and
 * cascades into the term, teacher and paged class lists. Changing school, term or teacher rebuilds
 * the class list from page one. Picking a class in Repeater1 stores its code in ViewState and
 * jumps to the student step, which binds that class's students into Repeater3. Finishing validates
 * the class, the body and an optional attachment, then inserts one message row per checked student
 * and reports how many succeeded.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

public partial class Admin_SendMsgToStudents : System.Web.UI.Page
{
    /// <summary>
    /// Supplies the term and teacher lists for the selected school through GetTermList and
    /// GetTeachersList.
    /// </summary>
    Students std = new Students();
    /// <summary>
    /// Cnc, Cmd and reader are shared by GetClasses, FillData and Paging_Click; each entry point
    /// assigns a fresh connection before FillData runs, so nothing relies on them surviving between
    /// requests.
    /// </summary>
    SqlConnection Cnc;
    SqlCommand Cmd;
    SqlDataReader reader;
    int PageSize = 10;
    Teachers tchr = new Teachers();
    users usr = new users();

    /// <summary>
    /// Without a username in session the user is sent to login with a return path; otherwise the
    /// session LevelID must pass UserAccessPage for page 304, or the user is sent to the
    /// access-denied page.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
        }
        else
        {
            // Assumes LevelID was stored together with username; if it is missing, ToString on
            // null throws here.
            System.Int32 levelid = Convert.ToInt32(Session["LevelID"].ToString());

            if (!usr.UserAccessPage(levelid, 304))
            {
                Response.Redirect("~/Admin/AccessDenied.aspx");
            }
        }
        // Lists are bound only on the first request; on postbacks they keep their view-state
        // contents, so selections survive and the change handlers do the refreshing.
        if (!Page.IsPostBack)
        {
            FillAccessSchools();
        }
    }

    /// <summary>
    /// Binds the schools returned by SelectUserBranches for the logged-in user into ddlSchool, then
    /// loads the terms, teachers and classes for the school that ends up selected.
    /// </summary>
    protected void FillAccessSchools()
    {
        String strConnString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection con = new SqlConnection(strConnString);
        String strQuery = "SelectUserBranches";
        SqlCommand cmd = new SqlCommand(strQuery, con);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@username", Session["username"]);
        try
        {
            con.Open();

            SqlDataReader objReaader = cmd.ExecuteReader();
            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";

            ddlSchool.DataSource = objReaader;
            ddlSchool.DataBind();
            // With no schools, the dependent lists stay empty and no class query runs. Otherwise
            // the first school is selected by default, and its value must parse as a Guid; a
            // FormatException is caught below and shown in FailureText.
            if (ddlSchool.Items.Count > 0)
            {
                Guid schoolid = new Guid(ddlSchool.SelectedValue);
                GetTerms(schoolid);
                GetTeachers(schoolid);
                GetClasses();
            }
            objReaader.Close();
        }
        catch (SqlException ex)
        {
            FailureText.Text = "خطای پایگاه داده" + ex.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            con.Close();
        }
    }

    protected void GetTerms(Guid schoolid)
    {
        ddlTerms.DataSource = std.GetTermList(schoolid);
        ddlTerms.DataTextField = "TermName";
        ddlTerms.DataValueField = "TermCode";
        ddlTerms.DataBind();
        ddlTerms.Items.Insert(0, new ListItem("همه ترم ها", "-1"));
    }

    /// <summary>
    /// Same pattern as GetTerms: teachers for the school, with an all-teachers item valued -1
    /// placed first.
    /// </summary>
    protected void GetTeachers(Guid schoolid)
    {
        ddlTeachers.DataSource = std.GetTeachersList(schoolid, "");
        ddlTeachers.DataTextField = "TeacherFullName";
        ddlTeachers.DataValueField = "TeacherCode";
        ddlTeachers.DataBind();
        ddlTeachers.Items.Insert(0, new ListItem("همه اساتید", "-1"));
    }

    /// <summary>
    /// A new school invalidates the term and teacher lists, so both are rebuilt before the classes
    /// are queried again.
    /// </summary>
    protected void ddlSchool_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlSchool.SelectedIndex > -1)
        {
            Guid schoolid = new Guid(ddlSchool.SelectedValue);
            GetTerms(schoolid);
            GetTeachers(schoolid);
            GetClasses();
        }
    }
    /// <summary>
    /// Term and teacher changes only narrow the filter, so just the class list is re-queried.
    /// </summary>
    protected void ddlTerms_SelectedIndexChanged(object sender, EventArgs e)
    {
        GetClasses();
    }
    protected void ddlTeachers_SelectedIndexChanged(object sender, EventArgs e)
    {
        GetClasses();
    }

    /// <summary>
    /// Reads the total class count for the current filters, resets to page 1, then calls FillData
    /// on the same open connection. If the count comes back NULL or with no row, TotalRecords keeps
    /// its earlier value.
    /// </summary>
    protected void GetClasses()
    {
        try
        {
            Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            Cmd = new SqlCommand("SelectAllClassesCount", Cnc);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
            Cmd.Parameters.AddWithValue("@TeacherCode", ddlTeachers.SelectedValue);
            Cmd.Parameters.AddWithValue("@TermCode", ddlTerms.SelectedValue);
            // The count and page queries both pass 0 here, so the total and the rows shown are
            // filtered alike.
            Cmd.Parameters.AddWithValue("@ClassCode", 0);

            Cnc.Open();
            reader = Cmd.ExecuteReader();
            if (reader.Read() && !reader.IsDBNull(0))
                ViewState["TotalRecords"] = Convert.ToInt32(reader[0]);
            reader.Close();
            // Any filter change starts the list again at its first page.
            ViewState["PageIndex"] = 1;

            FillData();
            Cnc.Close();
        }
        catch (Exception ex)
        {
            Response.Write(ex.Message);
        }


    }

    /// <summary>
    /// Requires Cnc to be open. Binds the SelectAllClasses rows for the page in ViewState PageIndex
    /// into Repeater1, then passes size, total and current page to Paging1 and calls DataLoad so
    /// the pager redraws to match.
    /// </summary>
    private void FillData()
    {
        Cmd = new SqlCommand("SelectAllClasses", Cnc);
        Cmd.CommandType = CommandType.StoredProcedure;
        Cmd.Parameters.AddWithValue("@PageNo", ViewState["PageIndex"]);
        Cmd.Parameters.AddWithValue("@RowCount", PageSize);
        Cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
        Cmd.Parameters.AddWithValue("@TeacherCode", ddlTeachers.SelectedValue);
        Cmd.Parameters.AddWithValue("@TermCode", ddlTerms.SelectedValue);
        Cmd.Parameters.AddWithValue("@ClassCode", 0);

        // CloseConnection makes closing the reader also close Cnc, so the Close calls after this
        // one have nothing left to close.
        reader = Cmd.ExecuteReader(CommandBehavior.CloseConnection);

        Repeater1.DataSource = reader;
        Repeater1.DataBind();
        reader.Close();
        Cnc.Close();

        Paging1.PageSize = PageSize;
        // Convert.ToInt32 turns a missing ViewState value into 0, so the pager gets a zero total
        // rather than an exception.
        Paging1.TotalRecord = Convert.ToInt32(ViewState["TotalRecords"]);
        Paging1.CurrentPage = Convert.ToInt32(ViewState["PageIndex"]);
        Paging1.DataLoad();
    }

    /// <summary>
    /// CommandArgument carries the target page number; a new connection is opened because the one
    /// used by an earlier request is not kept.
    /// </summary>
    protected void Paging_Click(object sender, CommandEventArgs e)
    {
        ViewState["PageIndex"] = Convert.ToInt32(e.CommandArgument);

        Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        try
        {
            Cnc.Open();
            FillData();
        }
        catch (Exception ex)
        {
            Response.Write(ex.Message);
        }
        Cnc.Close();
    }

    /// <summary>
    /// Stores the clicked class code for the later steps and jumps to step index 2, which fires
    /// ActiveStepChanged and loads that class's students.
    /// </summary>
    protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "SelectClass")
        {
            ViewState["ClassCode"] = e.CommandArgument;
            Wizard1.ActiveStepIndex = 2;
        }
    }
    /// <summary>
    /// Styles the four header links for the new step: earlier steps get prevStep, the active one
    /// currentStep and later ones nextStep, the same rule GetClassForWizardStep uses. Entering step
    /// 2 also reloads the student list.
    /// </summary>
    protected void Wizard1_ActiveStepChanged(object sender, EventArgs e)
    {
        int currentStepindex = Wizard1.ActiveStepIndex;

        if (currentStepindex == 0)
        {
            // The lookups expect HeaderContainer to hold BarButton0 to BarButton3; a missing
            // control makes the CssClass assignment throw NullReferenceException.
            LinkButton b1 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton0");
            b1.CssClass = "currentStep";

            LinkButton b2 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton1");
            b2.CssClass = "nextStep";

            LinkButton b3 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton2");
            b3.CssClass = "nextStep";

            LinkButton b4 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton3");
            b4.CssClass = "nextStep";
        }
        if (currentStepindex == 1)
        {
            LinkButton b1 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton0");
            b1.CssClass = "prevStep";

            LinkButton b2 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton1");
            b2.CssClass = "currentStep";

            LinkButton b3 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton2");
            b3.CssClass = "nextStep";

            LinkButton b4 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton3");
            b4.CssClass = "nextStep";
        }
        if (currentStepindex == 2)
        {
            LinkButton b1 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton0");
            b1.CssClass = "prevStep";

            LinkButton b2 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton1");
            b2.CssClass = "prevStep";

            LinkButton b3 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton2");
            b3.CssClass = "currentStep";

            LinkButton b4 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton3");
            b4.CssClass = "nextStep";
            GetStuedntsInClass();
        }
        if (currentStepindex == 3)
        {
            LinkButton b1 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton0");
            b1.CssClass = "prevStep";

            LinkButton b2 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton1");
            b2.CssClass = "prevStep";

            LinkButton b3 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton2");
            b3.CssClass = "prevStep";

            LinkButton b4 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton3");
            b4.CssClass = "currentStep";
        }
    }

    /// <summary>
    /// Compares a step's index with the active index to choose its CSS class; with ActiveStepIndex
    /// 2, step 1 gives prevStep, step 2 currentStep and step 3 nextStep. Anything that is not a
    /// WizardStep gives an empty string.
    /// </summary>
    protected string GetClassForWizardStep(object wizardStep)
    {
        WizardStep step = wizardStep as WizardStep;

        if (step == null)
        {
            return "";
        }

        int stepIndex = Wizard1.WizardSteps.IndexOf(step);

        if (stepIndex < Wizard1.ActiveStepIndex)
        {
            return "prevStep";
        }
        else if (stepIndex > Wizard1.ActiveStepIndex)
        {
            return "nextStep";
        }
        else
        {
            return "currentStep";
        }
    }

    /// <summary>
    /// Each header link names its target step in ToolTip. Only links styled prevStep or currentStep
    /// respond, so a user cannot jump ahead to a step not yet reached; an unknown ToolTip goes to
    /// the first step.
    /// </summary>
    protected void Step_Click(object sender, EventArgs e)
    {
        LinkButton link = (LinkButton)sender;
        string selectedStep = link.ToolTip;

        if (link.CssClass == "prevStep" || link.CssClass == "currentStep")
        {
            switch (selectedStep)
            {
                case "WizardStep0":
                    Wizard1.MoveTo(WizardStep0);
                    break;
                case "WizardStep1":
                    Wizard1.MoveTo(WizardStep1);
                    break;
                case "WizardStep2":
                    Wizard1.MoveTo(WizardStep2);
                    break;
                case "WizardStep3":
                    Wizard1.MoveTo(WizardStep3);
                    break;
                default:
                    Wizard1.MoveTo(WizardStep0);
                    break;
            }
        }
    }
    /// <summary>
    /// Setting e.Cancel keeps the wizard where it is: leaving step 1 needs a chosen class, and
    /// leaving step 2 needs at least one ticked student checkbox; each case shows its own alert.
    /// </summary>
    protected void Wizard1_NextButtonClick(object sender, WizardNavigationEventArgs e)
    {
        if (Wizard1.ActiveStepIndex == 1 && ViewState["ClassCode"] == null)
        {
            errBox.Visible = true;
            e.Cancel = true;
        }
        if (Wizard1.ActiveStepIndex == 2)
        {
            Boolean isCheck = false;

            foreach (RepeaterItem item in Repeater3.Items)
            {
                CheckBox chkRow = (CheckBox)item.FindControl("chkSelect");
                if (chkRow != null)
                {
                    if (chkRow.Checked)
                        isCheck = true;
                }

            }
            if (isCheck == false)
            {
                errBoxNoSelect.Visible = true;
                e.Cancel = true;
            }
        }
    }

    /// <summary>
    /// Binds the students of the selected school and the class stored in ViewState ClassCode into
    /// Repeater3, whose rows carry the chkSelect checkbox and the hidden codes that the finish step
    /// reads.
    /// </summary>
    public void GetStuedntsInClass()
    {
        String strConnString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection con = new SqlConnection(strConnString);
        String strQuery = "GetStudentsInClass";
        SqlCommand cmd = new SqlCommand(strQuery, con);
        cmd.CommandType = CommandType.StoredProcedure;
        // A timeout of 0 lets the command run with no time limit.
        cmd.CommandTimeout = 0;
        cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
        cmd.Parameters.AddWithValue("@ClassCode", ViewState["ClassCode"]);
        cmd.Parameters.AddWithValue("@NCode", "");
        try
        {
            con.Open();

            SqlDataReader objReaader = cmd.ExecuteReader();
            Repeater3.DataSource = objReaader;
            Repeater3.DataBind();
            objReaader.Close();
        }
        catch (SqlException ex)
        {
            FailureText.Text = "خطای پایگاه داده" + ex.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            con.Close();
        }
    }

    /// <summary>
    /// Copies the header checkbox state to every row's chkSelect. The header is taken as
    /// Repeater3.Controls[0]; a row without chkSelect would throw at the assignment.
    /// </summary>
    protected void chkAll_CheckedChanged(object sender, EventArgs e)
    {
        Boolean isCheck = false;

        CheckBox chkheand = (CheckBox)Repeater3.Controls[0].FindControl("chkAll");
        if (chkheand != null)
        {
            isCheck = chkheand.Checked;
        }

        foreach (RepeaterItem item in Repeater3.Items)
        {
            CheckBox chkRow = (CheckBox)item.FindControl("chkSelect");
            chkRow.Checked = isCheck;

        }

    }
    /// <summary>
    /// Checks run in order: a class must be chosen, the body must be non-empty, and any attachment
    /// must pass the executable check. Each failure shows its message in errBox2 and stops before
    /// any message is inserted.
    /// </summary>
    protected void Wizard1_FinishButtonClick(object sender, WizardNavigationEventArgs e)
    {
        Int32 msgcount = 0;
        errBox2.Visible = false;
        if (ViewState["ClassCode"] == null)
        {
            lblmessage.Text = " کلاس را جهت ارسال به هنرآموزان انتخاب نمائید";
            errBox2.Visible = true;
            return;
        }
        if (txtBody.Text == "")
        {
            lblmessage.Text = " متن پیام را وارد نمایید";
            errBox2.Visible = true;
            return;
        }
        String imgPath = "";
        // Reset to empty first, so insertMessage, which reads ImagePath, stores no attachment when
        // no file was uploaded.
        ViewState["ImagePath"] = imgPath;
        if (FileUpload1.HasFile)
        {
            // GetFileName drops any client path, and trailing dots and spaces are trimmed, so
            // "report.aspx. " is checked and saved as "report.aspx".
            string uploadName = System.IO.Path.GetFileName(FileUpload1.FileName).TrimEnd('.', ' ');
            if (ClassAttachment.IsServerExecutable(uploadName))
            {
                lblmessage.Text = "این نوع فایل پیوست مجاز نیست";
                errBox2.Visible = true;
                return;
            }
            // The stored path is relative, prefixed with the DateTimeFunctions.GetNow value and an
            // underscore; "../" maps it from this page's folder up to the site's Images folder.
            imgPath = "Images/Attachments/" + DateTimeFunctions.GetNow() + "_" + uploadName;
            FileUpload1.SaveAs(Server.MapPath("../" + imgPath));
            ViewState["ImagePath"] = imgPath;
        }
        // Only checked rows are sent, and each insert adds 1 or 0, so msgcount is the number of
        // rows actually inserted, not the number selected.
        foreach (RepeaterItem item in Repeater3.Items)
        {
            CheckBox chkRow = (CheckBox)item.FindControl("chkSelect");
            HiddenField hdn = (HiddenField)item.FindControl("hiddenNCode");
            HiddenField hdn2 = (HiddenField)item.FindControl("hiddenStdCode");
            HiddenField hdngroup = (HiddenField)item.FindControl("hiddenGroupID");
            if (chkRow != null && chkRow.Checked)
            {
                msgcount += insertMessage(txtSubject.Text, txtBody.Text, hdn2.Value, hdn.Value);
            }
        }
        lblmessage.Text = "نعداد " + msgcount.ToString() + " پیام با موفقیت ارسال شد";
        // The alert is switched to the success style only here; the validation failures above show
        // errBox2 with its existing class.
        errBox2.Attributes["class"] = "alert alert-success";
        errBox2.Visible = true;


    }

    /// <summary>
    /// Inserts one message with its own connection and returns 1 if the procedure reports any
    /// affected row, otherwise 0. A missing session username returns 0 before any database call,
    /// and any exception during the insert also yields 0.
    /// </summary>
    public Int32 insertMessage(string subject, string body, string RecipientCode, string RecipientNCode)
    {
        Int32 result = 0;
        if (Session["username"] == null)
        {
            return 0;
        }
        String strConnString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection con = new SqlConnection(strConnString);
        String strQuery = "insertMessages";
        SqlCommand cmd = new SqlCommand(strQuery, con);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@MessageSubject", subject);
        // Only the date part is stored; the time of day is dropped.
        cmd.Parameters.AddWithValue("@MessageDate", DateTime.Now.Date);
        cmd.Parameters.AddWithValue("@MessageBody", body);
        cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
        cmd.Parameters.AddWithValue("@SenderCode", Session["username"]);
        cmd.Parameters.AddWithValue("@SenderNCode", "");
        cmd.Parameters.AddWithValue("@RecipientCode", RecipientCode);
        cmd.Parameters.AddWithValue("@RecipientNCode", RecipientNCode);
        cmd.Parameters.AddWithValue("@Readed", 0);
        cmd.Parameters.AddWithValue("@MessageType", 3);// type 3 : send to student
        cmd.Parameters.AddWithValue("@IsAlert", false);
        // ViewState ImagePath must already be set, as FinishButtonClick does; if it is not,
        // ToString throws here, outside the try block.
        cmd.Parameters.AddWithValue("@Attachment", ViewState["ImagePath"].ToString());
        try
        {
            con.Open();
            if (cmd.ExecuteNonQuery() > 0)
            {
                result = 1;
            }

        }
        catch
        {

        }
        finally
        {
            con.Close();
        }
        return result;
    }
}
