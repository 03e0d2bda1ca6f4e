/*
 * Lets a teacher send one message, with an optional attachment, to a chosen set of managers of the
 * teacher's school through a three-step wizard. Page_Load checks the session and page access, then
 * on the first request fills Repeater1 from the GetManagers stored procedure. The wizard header
 * buttons are styled by their position relative to the active step, and Step_Click only honours
 * clicks on earlier or current steps. Leaving the second step needs at least one ticked row;
 * Finish checks the body, saves any upload, keeps its path in ViewState and calls insertMessage
 * once per ticked row, counting successes.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;



public partial class Teachers_SendMsgToUsers : System.Web.UI.Page
{
    /// <summary>
    /// Used here only for the per-school page access check in Page_Load.
    /// </summary>
    Teachers tchr = new Teachers();

    protected void Page_Load(object sender, EventArgs e)
    {
        
            // Both session values are needed later: SchoolID filters the manager list and
            // TeacherCode becomes the sender of each message.
            if (Session["TeacherCode"] == null || Session["SchoolID"] == null)
            {
                Response.Redirect("~/Teachers/Login.aspx");
                return;
            }
                        
            // The Guid constructor throws a FormatException if the stored value is not in a Guid
            // format.
            Guid SchoolID = new Guid(Session["SchoolID"].ToString());
            if (!tchr.TeacherAccessPage(SchoolID, 9))
            {
                Response.Redirect("~/Teachers/AccessDenied.aspx");
                return;
            }

            // Binding only on the first request keeps the repeater's checkbox ticks from being
            // reset by a rebind on each postback.
            if (IsPostBack)
                return;

            LoadUsers();
        
    }

    public void LoadUsers()
    {
        string connString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connString);

        try
        {
            // GetManagers is filtered by the same session SchoolID that insertMessage later sends.
            SqlCommand comm = new SqlCommand("GetManagers", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.CommandTimeout = 0;
            comm.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);

            conn.Open();

            // The reader is bound directly, so DataBind reads all rows while the connection is
            // still open; the connection is closed in the finally block.
            SqlDataReader reader = comm.ExecuteReader();
            Repeater1.DataSource = reader;
            Repeater1.DataBind();
            reader.Close();
        }
        catch (SqlException err)
        {
            // Database and other errors are shown in FailureText instead of being rethrown,
            // leaving the repeater empty.
            FailureText.Text = "خطای پایگاه داده" + err.Message;
        }
        catch (Exception err)
        {
            FailureText.Text = err.Message;
        }
        finally
        {
            conn.Close();
        }
    }

    protected void Wizard1_ActiveStepChanged(object sender, EventArgs e)
    {
        // Restyles the three header buttons after each step change; an index outside 0 to 2 leaves
        // their classes unchanged.
        int currentStepIndex = Wizard1.ActiveStepIndex;

        if (currentStepIndex == 0)
        {
            LinkButton lnkButton1 = (LinkButton)((Wizard1.FindControl("HeaderContainer")).FindControl("BarButton0"));
            lnkButton1.CssClass = "currentStep";

            LinkButton lnkButton2 = (LinkButton)((Wizard1.FindControl("HeaderContainer")).FindControl("BarButton1"));
            lnkButton2.CssClass = "nextStep";

            LinkButton lnkButton3 = (LinkButton)((Wizard1.FindControl("HeaderContainer")).FindControl("BarButton2"));
            lnkButton3.CssClass = "nextStep";

        }
        if (currentStepIndex == 1)
        {
            LinkButton lnkButton1 = (LinkButton)((Wizard1.FindControl("HeaderContainer")).FindControl("BarButton0"));
            lnkButton1.CssClass = "prevStep";

            LinkButton lnkButton2 = (LinkButton)((Wizard1.FindControl("HeaderContainer")).FindControl("BarButton1"));
            lnkButton2.CssClass = "currentStep";

            LinkButton lnkButton3 = (LinkButton)((Wizard1.FindControl("HeaderContainer")).FindControl("BarButton2"));
            lnkButton3.CssClass = "nextStep";

        }
        if (currentStepIndex == 2)
        {
            LinkButton lnkButton1 = (LinkButton)((Wizard1.FindControl("HeaderContainer")).FindControl("BarButton0"));
            lnkButton1.CssClass = "prevStep";
            LinkButton lnkButton2 = (LinkButton)((Wizard1.FindControl("HeaderContainer")).FindControl("BarButton1"));
            lnkButton2.CssClass = "prevStep";
            LinkButton lnkButton3 = (LinkButton)((Wizard1.FindControl("HeaderContainer")).FindControl("BarButton2"));

            lnkButton3.CssClass = "currentStep";
        }
    }

    protected string GetClassForWizardStep(object wizardStep)
    {
        // Returns a class by comparing the step's index with the active one; with ActiveStepIndex
        // 1, step 0 gives prevStep and step 2 gives nextStep. A null or non-WizardStep argument
        // gives an empty string, and a step not in the collection has index -1, so it gives
        // prevStep.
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

    protected void Step_Click(object sender, EventArgs e)
    {
        LinkButton lnkButton = (LinkButton)sender;
        // The button's ToolTip carries the target step name used as the switch key.
        string strWizardStep = lnkButton.ToolTip;
        //check if user meant to click, otherwise ignore the request        
        if ((lnkButton.CssClass == "prevStep") || (lnkButton.CssClass == "currentStep"))
        {
            // Any unrecognised name falls back to the first step.
            switch (strWizardStep)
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

                default:
                    Wizard1.MoveTo(WizardStep0);
                    break;
            }
        }
    }

    protected void Wizard1_NextButtonClick(object sender, WizardNavigationEventArgs e)
    {
        // Only leaving the second step is checked; isSkip becomes true once any row is ticked.
        if (Wizard1.ActiveStepIndex == 1)
        {
            bool isSkip = false;
            foreach (RepeaterItem repeatItem in Repeater1.Items)
            {
                CheckBox chkBox = (CheckBox)repeatItem.FindControl("chkSelect");
                if (chkBox != null && chkBox.Checked)
                {
                    isSkip = true;
                }
            }
            if (!isSkip)
            {
                errBoxNoSelect.Visible = true;
                // Cancelling keeps the wizard on the selection step and shows the warning box.
                e.Cancel = true;
            }
        }
    }

    protected void chkAll_CheckedChanged(Object sender, EventArgs e)
    {
        bool set = false;
        // Controls[0] is the repeater's first control, where chkAll is looked for; an empty
        // repeater makes this index throw.
        CheckBox cb = (CheckBox)Repeater1.Controls[0].FindControl("chkAll");
        if (cb != null)
            set = cb.Checked;

        foreach (RepeaterItem repeatItem in Repeater1.Items)
        {
            CheckBox chkBox = (CheckBox)repeatItem.FindControl("chkSelect");
            // Every item is assumed to contain chkSelect; a missing one would throw a
            // NullReferenceException.
            chkBox.Checked = set;
        }
    }
    
     protected void Wizard1_FinishButtonClick(object sender, WizardNavigationEventArgs e)
    {
        // An empty body stops before any file is saved or message is sent.
        if (txtBody.Text == "")
        {
            lblmessage.Text = " متن پیام را وارد نمایید";
            errBox2.Visible = true;
            return;
        }
       
        int cnt = 0;

        errBox2.Visible = false;
        #region upload file
        string mfileName = "";
        // Reset to an empty string on every finish so insertMessage sends an empty attachment path
        // when no file is uploaded.
        ViewState["ImagePath"] = mfileName;
        if (FileUpload1.HasFile == true)
        {
            // GetFileName drops any client-side folder part, and trailing dots and spaces are
            // trimmed before the executable check.
            string uploadName = System.IO.Path.GetFileName(FileUpload1.FileName).TrimEnd('.', ' ');
            if (ClassAttachment.IsServerExecutable(uploadName))
            {
                lblmessage.Text = "این نوع فایل پیوست مجاز نیست";
                errBox2.Visible = true;
                return;
            }
            // The stored name is the GetNow value, an underscore and the upload name, under
            // Images/Attachments.
            mfileName = "Images/Attachments/" + DateTimeFunctions.GetNow() + "_" + uploadName;

            // The relative path is resolved one folder above the page's own folder.
            FileUpload1.SaveAs(Server.MapPath(@"../" + mfileName));
            ViewState["ImagePath"] = mfileName;
        }


        #endregion


        foreach (RepeaterItem repeatItem in Repeater1.Items)
        {
            CheckBox chkBox = (CheckBox)repeatItem.FindControl("chkSelect");
            HiddenField hUsername = (HiddenField)repeatItem.FindControl("hiddenUsername");
           
            if (chkBox != null && chkBox.Checked)
            {
                // Each call returns 1 or 0, so cnt ends as the number of messages actually
                // inserted.
                cnt = cnt + insertMessage(txtSubject.Text, txtBody.Text, hUsername.Value, "");
                        
            }
        }

        lblmessage.Text = "نعداد " + cnt + " پیام با موفقیت ارسال شد";
        // Switches the same box used for errors to the success style.
        errBox2.Attributes["class"] = "alert alert-success";
        errBox2.Visible = true;
    }

    public int insertMessage(string subject, string body, string RecipientCode, string RecipientNCode)
    {
        // Returns 1 when the insert affects at least one row, and 0 when the session is missing,
        // no row is affected or any exception is raised, since the catch swallows it.
        int out_value = 0;

        if (Session["TeacherCode"] == null || Session["SchoolID"] == null)
            return 0;
               
        string connString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connString);

        SqlCommand comm = new SqlCommand("insertMessages", conn);
        comm.CommandType = CommandType.StoredProcedure;
        comm.Parameters.AddWithValue("@MessageSubject", subject);
        // Only the date part is stored; the time of day is dropped.
        comm.Parameters.AddWithValue("@MessageDate", DateTime.Now.Date);
        comm.Parameters.AddWithValue("@MessageBody", body);
        comm.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);
        comm.Parameters.AddWithValue("@SenderCode", Session["TeacherCode"]);
        comm.Parameters.AddWithValue("@SenderNCode", "");
        comm.Parameters.AddWithValue("@RecipientCode", RecipientCode);
        comm.Parameters.AddWithValue("@RecipientNCode", RecipientNCode);
        comm.Parameters.AddWithValue("@Readed", 0);
        comm.Parameters.AddWithValue("@MessageType", 4);
        comm.Parameters.AddWithValue("@IsAlert", false);
        // Reads the path set in Wizard1_FinishButtonClick; if ImagePath were never set, ToString
        // on null would throw before the try block.
        comm.Parameters.AddWithValue("@Attachment", ViewState["ImagePath"].ToString());

        try
        {
            conn.Open();
            if (comm.ExecuteNonQuery() > 0)
            {
                out_value = 1;
            }
        }
        catch
        {
        }
        finally
        {
            conn.Close();
        }

        return (out_value);
    }
}
