/*
 * An admin page for sending one message to many teachers through a three-step wizard. The user
 * picks one of their schools, lists and filters its teachers, ticks the recipients, and then
 * writes the message and may attach a file. Page_Load checks the session and the access level, and
 * on first load it fills the school list, which also loads the first school's teachers. The Finish
 * handler saves any upload and stores its path in ViewState["ImagePath"]. It then calls
 * insertMessage once for each ticked teacher. insertMessage reads that path and the selected
 * school, so the path must be set before any call.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;
using System.IO;

public partial class Admin_SendMsgToTeachers : System.Web.UI.Page
{
    /// <summary>
    /// std supplies the teacher list through GetTeachersList, and usr performs the page access
    /// check.
    /// </summary>
    Students std = new Students();
    MyDate mdate = new MyDate();
    users usr = new users();

    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing username means no one is signed in, so the user goes to the login page with
        // this admin area as the return target; the return skips the access check.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }

        // The access check uses the session's LevelID together with the fixed value 305; a failed
        // check sends the user to the access-denied page.
        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        if (!usr.UserAccessPage(LevelID, 305))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }

        // On postback the dropdown and repeater are restored from view state, and rebinding here
        // would wipe the user's school choice and ticks.
        if (IsPostBack)
        {
            return;
        }

        FillAccessSchools();
    }

    /// <summary>
    /// Binds ddlSchool from the SelectUserBranches procedure for the current username, using
    /// SchoolID as the value and SchoolName as the text. Database errors get a prefixed message in
    /// FailureText, other errors show their raw message, and the connection is always closed in
    /// finally.
    /// </summary>
    protected void FillAccessSchools()
    {
        string connectionString = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);
        try
        {
            SqlCommand cmd = new SqlCommand("SelectUserBranches", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@username", Session["username"]);
            conn.Open();
            SqlDataReader rdr = cmd.ExecuteReader();
            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataSource = rdr;
            ddlSchool.DataBind();

            // After DataBind the first item is selected, so its SchoolID drives the first teacher
            // list; a value that is not a Guid string throws FormatException, which the general
            // catch shows.
            if (ddlSchool.Items.Count > 0)
            {
                Guid schoolId = new Guid(ddlSchool.SelectedValue);
                GetTeachers(schoolId, txtSearch.Text);
            }

            rdr.Close();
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
            conn.Close();
        }
    }

    /// <summary>
    /// Rebinds Repeater1 to the teachers of one school, filtered by the search text; every caller
    /// passes the current dropdown value and txtSearch.Text.
    /// </summary>
    protected void GetTeachers ( Guid schoolid, string searchtext)
    {
        Repeater1.DataSource = std.GetTeachersList(schoolid, searchtext);
        Repeater1.DataBind();
    }

    /// <summary>
    /// SelectedIndex is -1 only when the list is empty, which leaves no Guid to parse.
    /// </summary>
    protected void ddlSchool_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlSchool.SelectedIndex > -1)
        {
            Guid schoolId = new Guid(ddlSchool.SelectedValue);
            GetTeachers(schoolId, txtSearch.Text);
        }
    }

    /// <summary>
    /// Gives the three header links their classes: steps before the active one get prevStep, the
    /// active step gets currentStep, and later steps get nextStep. For example, index 1 gives
    /// BarButton0 prevStep, BarButton1 currentStep and BarButton2 nextStep; any other index changes
    /// nothing.
    /// </summary>
    protected void Wizard1_ActiveStepChanged(object sender, EventArgs e)
    {
        // set step links background
        int activeStepIndex = Wizard1.ActiveStepIndex;
        if (activeStepIndex == 0)
        {
            LinkButton lb1 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton0");
            lb1.CssClass = "currentStep";

            LinkButton lb2 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton1");
            lb2.CssClass = "nextStep";

            LinkButton lb3 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton2");
            lb3.CssClass = "nextStep";
        }
        if (activeStepIndex == 1)
        {
            LinkButton lb1 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton0");
            lb1.CssClass = "prevStep";

            LinkButton lb2 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton1");
            lb2.CssClass = "currentStep";

            LinkButton lb3 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton2");
            lb3.CssClass = "nextStep";
        }
        if (activeStepIndex == 2)
        {
            LinkButton lb1 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton0");
            lb1.CssClass = "prevStep";

            LinkButton lb2 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton1");
            lb2.CssClass = "prevStep";

            LinkButton lb3 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton2");
            lb3.CssClass = "currentStep";
        }
    }

    /// <summary>
    /// Applies the same rule as the step-changed handler by comparing the step's index with
    /// ActiveStepIndex. With step 0 and active step 2 it returns prevStep; anything that is not a
    /// WizardStep returns an empty string.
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
    /// The link's ToolTip holds the target step name, and only links marked prevStep or currentStep
    /// navigate. A nextStep link does nothing, so the header cannot skip the selection check in the
    /// Next handler. An unknown name returns to the first step.
    /// </summary>
    protected void Step_Click(object sender, EventArgs e)
    {
        LinkButton linkButton = (LinkButton)sender;
        string strStepName = linkButton.ToolTip;
        if (linkButton.CssClass == "prevStep" || linkButton.CssClass == "currentStep")
        {
            switch (strStepName)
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
    /// Leaving step index 1, the teacher list, requires at least one ticked chkSelect; otherwise
    /// the error box is shown and e.Cancel keeps the wizard on that step.
    /// </summary>
    protected void Wizard1_NextButtonClick(object sender, WizardNavigationEventArgs e)
    {
        if (Wizard1.ActiveStepIndex == 1)
        {
            bool isChecked = false;
            foreach (RepeaterItem item in Repeater1.Items)
            {
                // در اینجا کنترل چک باکس در ردیف جاری را به صورت پویا پیدا می کنیم   
                CheckBox myCheckBox = (CheckBox)item.FindControl("chkSelect");
                if (myCheckBox != null && myCheckBox.Checked)
                {
                    isChecked = true;
                }
            }
            if (!isChecked)
            {
                errBoxNoSelect.Visible = true;
                e.Cancel = true;
            }
        }
    }
 
    /// <summary>
    /// chkAll is looked up in the repeater's first child control. If it is not found, selected
    /// stays false and every row is unticked.
    /// </summary>
    protected void chkAll_CheckedChanged(object sender, EventArgs e)
    {
        bool selected = false;
        CheckBox myCheckBox = (CheckBox)Repeater1.Controls[0].FindControl("chkAll");
        if (myCheckBox != null)
        {
            selected = myCheckBox.Checked;
        }

        foreach (RepeaterItem item in Repeater1.Items)
        {
            CheckBox chkSelect = (CheckBox)item.FindControl("chkSelect");
            chkSelect.Checked = selected;
        }
    }
    protected void Wizard1_FinishButtonClick(object sender, WizardNavigationEventArgs e)
    {
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/SendMsgToTeachers.aspx");
            return;
        }

        if (txtBody.Text == "")
        {
            lblmessage.Text = " متن پیام را وارد نمایید";
            errBox2.Visible = true;
            return;
        }
        

        int numMsg = 0;
        errBox2.Visible = false;

        // The path is reset first so that an attachment from an earlier finish is not reused;
        // insertMessage reads this ViewState entry for every recipient.
        string image = "";
        this.ViewState["ImagePath"] = image;
        if (FileUpload1.HasFile)
        {
            if (ClassAttachment.IsServerExecutable(FileUpload1.FileName))
            {
                lblmessage.Text = "نوع فایل پیوست مجاز نیست";
                errBox2.Visible = true;
                return;
            }
            image = "Images/Attachments/" + DateTimeFunctions.GetNow() + "_" + Path.GetFileName(FileUpload1.FileName);
            FileUpload1.SaveAs(Server.MapPath("../" + image));
            this.ViewState["ImagePath"] = image;
        }


        // Each ticked row's hiddenTCode value is the recipient code, and numMsg adds 1 for each
        // insert that succeeds; for example, 5 ticked rows with 1 failure report 4.
        foreach (RepeaterItem item in Repeater1.Items)
        {
                // در اینجا کنترل چک باکس در ردیف جاری را به صورت پویا پیدا می کنیم   
                CheckBox chkSelect = (CheckBox)item.FindControl("chkSelect");
                HiddenField hiddenTCode = (HiddenField)item.FindControl("hiddenTCode");
                if (chkSelect != null && chkSelect.Checked)
                {
                    numMsg += insertMessage(txtSubject.Text, txtBody.Text, hiddenTCode.Value, "");// پیام برای معلم
                }
        }
        lblmessage.Text = "نعداد " + numMsg.ToString() + " پیام با موفقیت ارسال شد";
        // Switches the error box to success styling so that the count shows as a confirmation.
        errBox2.Attributes["class"] = "alert alert-success";
        errBox2.Visible = true;
    }

    /// <summary>
    /// Returns 1 when insertMessages affects at least one row. It returns 0 when there is no
    /// session or when opening or executing throws. The message is dated today with no time, comes
    /// from the session user, is filed under the selected school, and is marked unread. The
    /// attachment value is the ViewState path, which must have been set beforehand.
    /// </summary>
    public int insertMessage(string subject, string body, string RecipientCode, string RecipientNCode)
    {
        int ret = 0;
        if (Session["username"] == null)
        {
            return 0;
        }
        string connectionString = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);

        SqlCommand cmd = new SqlCommand("insertMessages", conn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@MessageSubject", subject);
        cmd.Parameters.AddWithValue("@MessageDate", DateTime.Now.Date);
        cmd.Parameters.AddWithValue("@MessageBody", body);
        cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
        cmd.Parameters.AddWithValue("@SenderCode", Session["username"].ToString());
        cmd.Parameters.AddWithValue("@SenderNCode", "");
        cmd.Parameters.AddWithValue("@RecipientCode", RecipientCode);
        cmd.Parameters.AddWithValue("@RecipientNCode", RecipientNCode);
        cmd.Parameters.AddWithValue("@Readed", 0);
        cmd.Parameters.AddWithValue("@MessageType", 4);
        cmd.Parameters.AddWithValue("@IsAlert", false);
        cmd.Parameters.AddWithValue("@Attachment", this.ViewState["ImagePath"].ToString());
        try
        {
            conn.Open();
            if (cmd.ExecuteNonQuery() > 0)
            {
                ret = 1;
            }
        }
        catch { }
        finally    // Close Connection
        {
            conn.Close();
        }
        return ret;
    } 


    /// <summary>
    /// Rebinding rebuilds the rows, so ticks made before the search are not kept.
    /// </summary>
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        if (ddlSchool.SelectedIndex > -1)
        {
            Guid schoolId = new Guid(ddlSchool.SelectedValue);
            GetTeachers(schoolId, txtSearch.Text);
        }
    }
}
