/*
 * Runs a three-step wizard page that lets a signed-in user with page access pick one of their
 * schools, search its students, tick recipients and store a message for each one, optionally with
 * an uploaded attachment. The query-string value "typ" is kept in ViewState and chooses both the
 * page heading and whether the stored messages are flagged as alerts. Page_Load checks access on
 * every request and fills the school list only on the first one. The school drop-down's selected
 * value drives both the student search and the SchoolID of each inserted message.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;
using System.Web.Configuration;
using System.Web.Services;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Net.NetworkInformation;
using System.IO;

public partial class Admin_SendMsgToStudent : System.Web.UI.Page
{
    Students std = new Students();
    MyDate mdate = new MyDate();
    /// <summary>
    /// Used by Page_Load to check whether the signed-in user's level may open this page.
    /// </summary>
    users usr = new users();
    /// <summary>
    /// Read by the markup for the heading; Page_Load replaces it when typ is "1" or "2".
    /// </summary>
    protected string HeaderText = "ارسال پیام به هنرآموز";
    protected void Page_Load(object sender, EventArgs e)
    {
        // The mode goes into ViewState so insertMessage can read it during the Finish postback
        // when it chooses @IsAlert.
        if (Request.QueryString["typ"] != null && Request.QueryString["typ"] != "")
            ViewState["typ"] = Request.QueryString["typ"];

        if (ViewState["typ"] != null)
            if (ViewState["typ"].ToString() == "1")
            {
                HeaderText = "ارسال پیام به هنرآموز";
                Page.Title = "ارسال پیام به هنرآموز";
            }
        if (ViewState["typ"] != null)
            if (ViewState["typ"].ToString() == "2")
            {
                HeaderText = "صدور اخطار";
                Page.Title = "صدور اخطار";
            }
        // The session and access checks come before the IsPostBack return, so they run on
        // postbacks too; each redirect is followed by return so no later code in the handler runs.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }
        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        if (!usr.UserAccessPage(LevelID, 304))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }

        if (IsPostBack)
            return;

        if (Request.QueryString["typ"] != null && Request.QueryString["typ"] != "")
            ViewState["typ"] = Request.QueryString["typ"];
        FillAccessSchools();
    }

    /// <summary>
    /// Binds ddlSchool to the rows returned by SelectUserBranches for the session user, using
    /// SchoolID as the value and SchoolName as the text. Any error is shown in FailureText and
    /// leaves the list empty, and the finally block closes the connection on every path.
    /// </summary>
    protected void FillAccessSchools()
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);
        try
        {
            SqlCommand cmdSchool = new SqlCommand("SelectUserBranches", conn);
            cmdSchool.CommandType = CommandType.StoredProcedure;
            cmdSchool.Parameters.AddWithValue("@username", Session["username"]);
            conn.Open();
            SqlDataReader readerSchool = cmdSchool.ExecuteReader();
            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataSource = readerSchool;
            ddlSchool.DataBind();
            readerSchool.Close();
        }
        catch (SqlException e)
        {
            FailureText.Text = "خطای پایگاه داده" + e.Message;
        }
        catch (Exception e)
        {
            FailureText.Text = e.Message;
        }
        finally
        {
            conn.Close();
        }
    }

    /// <summary>
    /// Binds Repeater1 to the SearchStudents results, using the school chosen in ddlSchool and the
    /// search box text. Errors are reported in FailureText as in FillAccessSchools.
    /// </summary>
    protected void GetStudents(Guid schoolid, string searchtext)
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);

        try
        {
            SqlCommand cmdSearch = new SqlCommand("SearchStudents", conn);
            cmdSearch.CommandType = CommandType.StoredProcedure;

            cmdSearch.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
            // Replaces the Persian yeh (U+06CC) with the Arabic yeh (U+064A) before the text is
            // sent as @SearchText.
            cmdSearch.Parameters.AddWithValue("@SearchText", txtSearch.Text.Replace('ی','ي'));

            conn.Open();
            SqlDataReader studentreader = cmdSearch.ExecuteReader();

            Repeater1.DataSource = studentreader;
            Repeater1.DataBind();

            studentreader.Close();
        }
        catch (SqlException e)
        {
            FailureText.Text = "خطای پایگاه داده" + e.Message;
        }
        catch (Exception e)
        {
            FailureText.Text = e.Message;
        }
        finally
        {
            conn.Close();
        }
    }

    /// <summary>
    /// Sets the CSS classes of the three header bar buttons to follow the active step, using the
    /// same rule as GetClassForWizardStep: earlier steps are prevStep, the active step is
    /// currentStep, later steps are nextStep.
    /// </summary>
    protected void Wizard1_ActiveStepChanged(object sender, EventArgs e)
    {
        int currentStepIndex = Wizard1.ActiveStepIndex;

        if (currentStepIndex == 0)
        {
            LinkButton BOneButton = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton0");
            BOneButton.CssClass = "currentStep";

            LinkButton BTwoButton = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton1");
            BTwoButton.CssClass = "nextStep";

            LinkButton BThreeButton = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton2");
            BThreeButton.CssClass = "nextStep";
        }

        if (currentStepIndex == 1)
        {
            LinkButton BOneButton = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton0");
            BOneButton.CssClass = "prevStep";

            LinkButton BTwoButton = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton1");
            BTwoButton.CssClass = "currentStep";

            LinkButton BThreeButton = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton2");
            BThreeButton.CssClass = "nextStep";
        }

        if (currentStepIndex == 2)
        {
            LinkButton BOneButton = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton0");
            BOneButton.CssClass = "prevStep";

            LinkButton BTwoButton = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton1");
            BTwoButton.CssClass = "prevStep";

            LinkButton BThreeButton = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton2");
            BThreeButton.CssClass = "currentStep";
        }
    }

    /// <summary>
    /// Returns the CSS class for a step bound in the markup. For example, with ActiveStepIndex 1,
    /// step 0 gives "prevStep" and step 2 gives "nextStep"; anything that is not a WizardStep gives
    /// an empty string.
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
    /// Navigates only from header buttons already marked prevStep or currentStep, so the header
    /// cannot be used to skip ahead. The button's ToolTip names the target step, and an unknown
    /// name goes to the first step.
    /// </summary>
    protected void Step_Click(object sender, EventArgs e)
    {
        LinkButton stepTitle = (LinkButton)sender;
        string title = stepTitle.ToolTip;
        if (stepTitle.CssClass == "prevStep" || stepTitle.CssClass == "currentStep")
        {
            switch (title)
            {
                case "WizardStep0":
                    {
                        Wizard1.MoveTo(WizardStep0);
                        break;
                    }
                case "WizardStep1":
                    {
                        Wizard1.MoveTo(WizardStep1);
                        break;
                    }
                case "WizardStep2":
                    {
                        Wizard1.MoveTo(WizardStep2);
                        break;
                    }
                default:
                    {
                        Wizard1.MoveTo(WizardStep0);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// When the user leaves the student-selection step (index 1), the move is cancelled and
    /// errBoxNoSelect is shown unless at least one row checkbox is ticked.
    /// </summary>
    protected void Wizard1_NextButtonClick(object sender, WizardNavigationEventArgs e)
    {
        if (Wizard1.ActiveStepIndex == 1)
        {
            bool hasSelected = false;
            foreach (RepeaterItem item in Repeater1.Items)
            {
                CheckBox chk = (CheckBox)item.FindControl("chkSelect");
                if (chk != null && chk.Checked)
                    hasSelected = true;
            }
            if (!hasSelected)
            {
                errBoxNoSelect.Visible = true;
                e.Cancel = true;
            }
        }
    }

    /// <summary>
    /// Looks up the select-all box in the repeater's first child control, which is its header item
    /// when the repeater has a header. It copies that box's state to every row; if the box is not
    /// found, every row is unticked.
    /// </summary>
    protected void chkAll_CheckedChanged(object sender, EventArgs e)
    {
        bool hasChecked = false;
        CheckBox chkAll = (CheckBox)Repeater1.Controls[0].FindControl("chkAll");
        if (chkAll != null)
            hasChecked = chkAll.Checked;

        foreach (RepeaterItem item in Repeater1.Items)
        {
            CheckBox chk = (CheckBox)item.FindControl("chkSelect");
            chk.Checked = hasChecked;
        }
    }

    protected void Wizard1_FinishButtonClick(object sender, WizardNavigationEventArgs e)
    {
        // An empty body stops the send before any file is saved or any message is stored.
        if (txtBody.Text == "")
        {
            lblmessage.Text = " متن پیام را وارد نمایید";
            errBox2.Visible = true;
            return;
        }

        int i = 0; errBox2.Visible = false;
        string MyImagePath = "";
        // ImagePath is reset on every Finish click because insertMessage calls ToString on it;
        // without it that call would fail, and an earlier attachment path could be reused.
        this.ViewState["ImagePath"] = MyImagePath;
        if (FileUpload1.HasFile)
        {
            // Trailing dots and spaces are trimmed before the executable check, so a name such as
            // "a.aspx. " is checked and saved as "a.aspx".
            string uploadName = Path.GetFileName(FileUpload1.FileName).TrimEnd('.', ' ');
            if (ClassAttachment.IsServerExecutable(uploadName))
            {
                lblmessage.Text = "این نوع فایل پیوست مجاز نیست";
                errBox2.Visible = true;
                return;
            }
            // The file name gets a prefix from DateTimeFunctions.GetNow(), and the path is mapped
            // from the parent of this page's folder.
            MyImagePath = "Images/Attachments/" + DateTimeFunctions.GetNow() + "_" + uploadName;
            FileUpload1.SaveAs(Server.MapPath("../" + MyImagePath));
            this.ViewState["ImagePath"] = MyImagePath;
        }

        // Only ticked rows get a message; i adds insertMessage's 0 or 1 for each, so the final
        // count shows only the stored messages.
        foreach (RepeaterItem item in Repeater1.Items)
        {
            CheckBox chk = (CheckBox)item.FindControl("chkSelect");
            HiddenField nCode = (HiddenField)item.FindControl("hiddenNCode");
            HiddenField hiddenStdCode = (HiddenField)item.FindControl("hiddenStdCode");
            HiddenField hiddenGroupID = (HiddenField)item.FindControl("hiddenGroupID");
            if (chk != null && chk.Checked)
            {
                i = i + insertMessage(txtSubject.Text, txtBody.Text, hiddenStdCode.Value, nCode.Value);
            }
        }

        lblmessage.Text = "نعداد " + i.ToString() + " پیام با موفقیت ارسال شد";
        errBox2.Attributes["class"] = "alert alert-success";
        errBox2.Visible = true;
    }

    /// <summary>
    /// Stores one message through the insertMessages procedure. It returns 1 when the procedure
    /// reports at least one affected row, and 0 when there is no session or the call fails, because
    /// exceptions are swallowed.
    /// </summary>
    public int insertMessage(string subject, string body, string RecipientCode, string RecipientNCode)
    {
        int sentmessage = 0;

        if (Session["username"] == null)
            return 0;

        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);

        SqlCommand cmd = new SqlCommand("insertMessages", conn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@MessageSubject", subject);
        // Only the date part is stored; the time of day is dropped.
        cmd.Parameters.AddWithValue("@MessageDate", DateTime.Now.Date);
        cmd.Parameters.AddWithValue("@MessageBody", body);
        cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
        cmd.Parameters.AddWithValue("@SenderCode",Session["username"]);
        cmd.Parameters.AddWithValue("@SenderNCode", "");
        cmd.Parameters.AddWithValue("@RecipientCode", RecipientCode);
        cmd.Parameters.AddWithValue("@RecipientNCode", RecipientNCode);
        cmd.Parameters.AddWithValue("@Readed", 0);
        cmd.Parameters.AddWithValue("@MessageType", 3);
        cmd.Parameters.AddWithValue("@Attachment", this.ViewState["ImagePath"].ToString());

        // When typ is "2", @IsAlert is true. When typ is "1" or missing, it is false. Any other
        // typ value adds no @IsAlert parameter.
        if (ViewState["typ"] != null)
            if (ViewState["typ"].ToString() == "1")
                cmd.Parameters.AddWithValue("@IsAlert", false);

        if (ViewState["typ"] != null)
            if (ViewState["typ"].ToString() == "2")
                cmd.Parameters.AddWithValue("@IsAlert", true);
        if (ViewState["typ"] == null)
            cmd.Parameters.AddWithValue("@IsAlert", false);

        try
        {
            conn.Open();
            if (cmd.ExecuteNonQuery() > 0)
                sentmessage = 1;
        }
        catch
        { }
        finally
        {
            conn.Close();
        }

        return sentmessage;
    }

    protected void btnSearch_Click(object sender, EventArgs e)
    {
        // Searches only when the drop-down has a selected item; the value is converted to a Guid
        // before GetStudents is called.
        if (ddlSchool.SelectedIndex > -1)
        {
            Guid schoolid = new Guid(ddlSchool.SelectedValue);
            GetStudents(schoolid, txtSearch.Text);
        }
    }
}
