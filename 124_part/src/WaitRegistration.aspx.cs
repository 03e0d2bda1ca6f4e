/*
 * Runs a five-step guest pre-registration wizard for a school: the visitor picks a term, group and
 * course level, accepts the terms, enters personal details, reviews them and may pay a deposit.
 * Page_Load finds the school from the query string or the Guest cookie, loads the school's
 * settings and term list, and binds the cascading high group, group, level group and level
 * dropdowns; each dropdown handler rebinds the lists below it and refreshes the level's fee.
 * Selections and settings that must survive postbacks are kept in ViewState, because the page's
 * fields are created again on every request. On finish, the student and a wait-list row are
 * inserted and the uploads are saved; when an amount is entered, the chosen gateway type decides
 * how a payment record is created and how the browser is sent to the bank. The Guest cookie is
 * rewritten at each stage so it holds the latest student code, wait-list id, amount and payment
 * order id.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Configuration;
using System.Net.Security;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using FENRERA;
using System.IO;
using System.Security.Cryptography;
using BankMellat;
using Tejarat_GetToken;
using System.Text;
using Newtonsoft.Json;
using PaymentModel;
using System.Net;
using System.Data.Sql;

public partial class Guest_WaitRegistration : System.Web.UI.Page
{
    /// <summary>
    /// Set from the CheckPrerequisite column in GetSchoolRegSetting; like every field of this page
    /// it lasts only for the current request.
    /// </summary>
    bool CheckPreReq = false;
    /// <summary>
    /// Set from the CheckPassed column of the school's registration settings in
    /// GetSchoolRegSetting.
    /// </summary>
    bool CheckPassed = false;
    /// <summary>
    /// Created only inside the gateway type 3 branch of the finish handler, just before its payment
    /// request.
    /// </summary>
    FENRERA.EShopServiceSoapClient fenrera;
    /// <summary>
    /// Id returned by Insert_EPayments; each gateway branch sets it and sends it to the bank as the
    /// order number.
    /// </summary>
    int PayOrderId;
    /// <summary>
    /// Wait-list id taken in RegInWaitList; it is copied to ViewState only after the insert
    /// succeeds.
    /// </summary>
    int WaitID;
    #region cls
    Students std = new Students();
    MyDate mdate = new MyDate();
    #endregion
    /// <summary>
    /// Filled from the BeginDate and EndDate columns of the registration settings; both stay at
    /// MinValue when no settings row is found or the query fails.
    /// </summary>
    DateTime BeginDate = DateTime.MinValue;
    DateTime EndDate = DateTime.MinValue;
    MellatPayment mellatpayment = new MellatPayment();
    Zarin ZarinPayment = new Zarin();
    /// <summary>
    /// Wizard step index opened directly when the page is reached with a ClassCode; it is read from
    /// appSettings for each page instance and is null when the key is missing.
    /// </summary>
    public string StepNumber = ConfigurationManager.AppSettings["StepNumber"];
    users usr = new users();
    MyWebSite myweb = new MyWebSite();
    SamanPayment samanpayment = new SamanPayment();
    SaderatPayment saderatpayment = new SaderatPayment();

    /// <summary>
    /// Does all its work on the first request only: it finds the school, checks access, loads
    /// settings and lists, and preselects term, group, level and fee. Postbacks rely on ViewState
    /// and the dropdown handlers instead.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Both settings are copied into ViewState so later postbacks, above all the finish
            // handler's password choice, read the same values.
            ViewState["BPMLogo"] = System.Web.Configuration.WebConfigurationManager.AppSettings["BPMLogo"];
            ViewState["GuestPass"] = System.Web.Configuration.WebConfigurationManager.AppSettings["GuestPass"];
            // A missing GuestPass falls back to mode 1 and hides the password info panel; modes 2,
            // 3 and 4 show the panel, and in the finish handler they make the national code, phone
            // or mobile number the password.
            if (ViewState["GuestPass"] == null)
            {
                divPassInfo.Visible = false;
                ViewState["GuestPass"] = "1";
                ViewState["GuestPassText"] = "رمزی تصادفی";
            }
            else
            {
                if (ViewState["GuestPass"].ToString() == "1")
                    ViewState["GuestPassText"] = "رمزی تصادفی";

                if (ViewState["GuestPass"].ToString() == "2")
                {
                    divPassInfo.Visible = true;
                    ViewState["GuestPassText"] = "کد ملی";
                }
                if (ViewState["GuestPass"].ToString() == "3")
                {
                    divPassInfo.Visible = true;
                    ViewState["GuestPassText"] = "شماره تلفن";
                }
                if (ViewState["GuestPass"].ToString() == "4")
                {
                    divPassInfo.Visible = true;
                    ViewState["GuestPassText"] = "شماره همراه";
                }
            }
            // The logo is shown only when BPMLogo is exactly "1"; a missing key or any other value
            // hides it.
            if (ViewState["BPMLogo"] != null)
                bpm.Visible = ViewState["BPMLogo"].ToString() == "1"? true: false;
            else
                bpm.Visible = false;
            // Starts as an empty string so RegInWaitList can call ToString on it even when no
            // level handler has set a name.
            ViewState["LevelName"] = "";
            if (Request.QueryString["ClassCode"] != null)
                ViewState["ClassCode"] = Request.QueryString["ClassCode"];

            // Either casing of the query key is accepted. A given id always replaces the Guest
            // cookie with a fresh one for that school, and new Guid throws on text that is not a
            // GUID.
            if (Request.QueryString["SchoolID"] != null || Request.QueryString["schoolid"] != null)
            {
                var guestdid = "";
                if (Request.QueryString["SchoolID"] != null)
                    guestdid = Request.QueryString["SchoolID"];
                else if (Request.QueryString["schoolid"] != null)
                    guestdid = Request.QueryString["schoolid"];
           
                
                Guid svid = new Guid(guestdid);
                ViewState["SchoolID"] = svid;
                this.std.SetNewGuestCookie("", svid.ToString(), "yes", "", "", "", "", "", "", "", "", "");
            }

            // Response.Redirect ends the request, so a missing cookie, a missing SchoolID entry or
            // an empty SchoolID each stop the page before any lookup.
            if (Request.Cookies["Guest"] == null)
                Response.Redirect("~/Default.aspx");

            if (Request.Cookies["Guest"]["SchoolID"] == null)
                Response.Redirect("~/Default.aspx");
            if (Request.Cookies["Guest"]["SchoolID"].ToString() == "")
                Response.Redirect("~/Default.aspx");

            ViewState["SchoolID"] = Request.Cookies["Guest"]["SchoolID"].ToString();
            if (ViewState["SchoolID"] == null)
                Response.Redirect("~/Default.aspx");

            // From here on the school id always comes from the cookie, which the query-string
            // branch above has just rewritten when a SchoolID was passed.
            Guid SchoolID = new Guid(ViewState["SchoolID"].ToString());
            // Loads the terms text into ViewState before the access check, so the text is set even
            // for a school that is then redirected.
            GetSchoolTerms(SchoolID);

            // Guest access to page 1 is checked per school; a refused school is sent to the
            // access-denied page.
            if (!usr.GuestAccessPage(SchoolID, 1))
                Response.Redirect("~/Guest/AccessDenied.aspx");

            // The three payment panels stay visible only when PayActive holds this exact value;
            // the finish handler tests the same value before it contacts any gateway.
            if (System.Web.Configuration.WebConfigurationManager.AppSettings["PayActive"] != "2372")
            {
                pnl1.Visible = false;
                pnl2.Visible = false;
                pnl3.Visible = false;
            }
            // Order matters: GetSchoolRegSetting fills ViewState["FileUpload"], which is read just
            // below, and SelectGuestFields sets the validators and the Email flag used by the
            // duplicate checks.
            GetSchoolRegSetting();
            SelectGuestFields();

            if (ViewState["FileUpload"] != null && Convert.ToBoolean(ViewState["FileUpload"]))
                GetFileTypes();
            
            GetOpenTerms();
            // The current term code must be in ViewState before GetCurrentTermName runs, because
            // that query reads it.
            ViewState["CurrTermCode"] = std.GetCurrentTermCode(SchoolID);
            lblCurrTerm.Text = GetCurrentTermName();

            // If the current term is not among the open terms, the first open term is used; with
            // no open terms TermCode is null.
            if (ddlTerms.Items.Count > 0)
            {
                if (ddlTerms.Items.FindByValue(ViewState["CurrTermCode"].ToString()) == null)
                    ViewState["TermCode"] = ddlTerms.Items[0].Value;
                else
                {
                    ddlTerms.SelectedValue = ViewState["CurrTermCode"].ToString();
                    ViewState["TermCode"] = ViewState["CurrTermCode"];
                }
            }
            else
                ViewState["TermCode"] = null;

            // Builds the cascade high group to group, and high group to level group to level, from
            // the first high group; nothing below is bound when the school has no high groups.
            ddlHighGroups.DataTextField = "HighGroupName";
            ddlHighGroups.DataValueField = "HighGroupID";
            ddlHighGroups.DataSource = std.GetHighGroupsList(SchoolID);
            ddlHighGroups.DataBind();
            if (ddlHighGroups.Items.Count > 0)
            {
                ddlGroups.DataTextField = "GroupName";
                ddlGroups.DataValueField = "GroupID";
                ddlGroups.DataSource = std.GetGroupsList(SchoolID, Convert.ToInt32(ddlHighGroups.SelectedValue));
                ddlGroups.DataBind();
                ddlLevelGroup.DataSource = std.GetLevelGroupsList(SchoolID, Convert.ToInt32(ddlHighGroups.SelectedValue), 0, false, false);
                ddlLevelGroup.DataTextField = "LevelGrpName";
                ddlLevelGroup.DataValueField = "LevelGrpID";
                ddlLevelGroup.DataBind();

                // Stored so postbacks and the insert calls use the same ids even after the
                // dropdowns are rebound.
                ViewState["HGID"] = ddlHighGroups.SelectedValue;
                ViewState["GID"] = ddlGroups.SelectedValue;
                // Needs GID set just above; it decides whether the partner dropdown is shown and
                // what ViewState["Agency_Ref"] holds.
                LoadGroupPartner();

                // A ClassCode link preselects that class, marks the terms as accepted and jumps to
                // the StepNumber step.
                if (ViewState["ClassCode"] != null && ViewState["SchoolID"] != null)
                {
                    LoadOneClasse();
                    chkAccept.Checked = true;
                    // A missing StepNumber converts to 0, the first step; a value that is not a
                    // number throws.
                    Wizard1.ActiveStepIndex = Convert.ToInt32(StepNumber);
                }
                else
                {
                    // Without a ClassCode, the first level group and its levels are bound, and the
                    // gateway list is loaded for that level group.
                    if (this.ddlLevelGroup.Items.Count > 0)
                    {
                        int LevelGrpID = Convert.ToInt32(ddlLevelGroup.Items[0].Value);
                        ddlLevel.DataSource = std.GetLevelsList(SchoolID, Convert.ToInt32(ddlHighGroups.SelectedValue), LevelGrpID, 0, false);
                        ddlLevel.DataTextField = "LevelName";
                        ddlLevel.DataValueField = "LevelID";
                        ddlLevel.DataBind();
                        ViewState["LevelGrpID"] = LevelGrpID;
                        GetSchoolGetways();
                    }
                    else
                        this.ddlLevel.Items.Clear();

                    // Shows and stores the fee of the first level; ViewState["Salary"] holds the
                    // plain number string made by moneyToNumber, which later steps turn back into
                    // integers.
                    if (ddlTerms.SelectedIndex > -1 && ddlLevel.Items.Count > 0)
                    {
                        int TermCode = Convert.ToInt32(ddlLevel.Items[0].Value);
                        ViewState["TermCode"] = ddlTerms.SelectedValue;
                        if (ddlLevel.Items.Count > 0)
                        {
                            int LevelID = Convert.ToInt32(ddlLevel.Items[0].Value);
                            txtSalary1.Text = mdate.numberToMoney(GetLevelSalary(LevelID).ToString(), true);
                            ViewState["LevelID"] = LevelID;
                            ViewState["Salary"] = mdate.moneyToNumber(txtSalary1.Text);
                        }
                        else
                        {
                            txtSalary1.Text = "0";
                            ViewState["LevelID"] = null;
                            ViewState["Salary"] = "0";
                        }
                    }
                }

            }
        }
    }
   
    private string GetTermsCondition()
    {
        string Result = "";
        return Result;
    }
    /// <summary>
    /// Looks up the name of ViewState["CurrTermCode"] for the school and returns the first column
    /// of the first row; no row or any error gives an empty string.
    /// </summary>
    public string GetCurrentTermName()
    {
        string Result = "";
        string conString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection MyConnection = new SqlConnection(conString);
        SqlCommand MyCommand = new SqlCommand("GetCurrentTermName", MyConnection);
        MyCommand.CommandType = CommandType.StoredProcedure;
        MyCommand.CommandTimeout = 0;
        MyCommand.Parameters.AddWithValue("@TermCode", ViewState["CurrTermCode"]);
        MyCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            MyConnection.Open();
            SqlDataReader dr = MyCommand.ExecuteReader();
            if (dr.Read())
            {
                Result = dr.GetString(0);
            }
            dr.Close();
        }
        catch { }
        finally
        {
            MyConnection.Close();
        }
        return Result;
    }
    /// <summary>
    /// Every field is marked required first, so all validators stay enabled when the query finds no
    /// row or fails; a settings row then overrides each flag.
    /// </summary>
    public void SelectGuestFields()
    {
        ViewState["ShSh"] = true;
        ViewState["LFName"] = true;
        ViewState["LLName"] = true;
        ViewState["FatherName"] = true;
        ViewState["BLocation"] = true;
        ViewState["Email"] = true;
        ViewState["Tel"] = true;
        ViewState["Mobil"] = true;
        ViewState["Address"] = true;

        string conString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection MyConnection = new SqlConnection(conString);
        SqlCommand MyCommand = new SqlCommand("SelectGuestFields", MyConnection);
        MyCommand.CommandType = CommandType.StoredProcedure;
        MyCommand.CommandTimeout = 0;
        MyCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            MyConnection.Open();
            SqlDataReader dr = MyCommand.ExecuteReader();
            if (dr.Read())
            {
                ViewState["ShSh"] = Convert.ToBoolean(dr["ShSh"]);
                ViewState["LFName"] = Convert.ToBoolean(dr["LFName"]);
                ViewState["LLName"] = Convert.ToBoolean(dr["LLName"]);
                ViewState["FatherName"] = Convert.ToBoolean(dr["FatherName"]);
                ViewState["BLocation"] = Convert.ToBoolean(dr["BLocation"]);
                ViewState["Email"] = Convert.ToBoolean(dr["Email"]);
                ViewState["Tel"] = Convert.ToBoolean(dr["Tel"]);
                ViewState["Mobil"] = Convert.ToBoolean(dr["Mobil"]);
                ViewState["Address"] = Convert.ToBoolean(dr["Address"]);
            }
            dr.Close();
        }
        catch { }
        finally
        {
            MyConnection.Close();
        }

        // The Email flag drives both email validators and is also passed to the duplicate-student
        // checks in the step 3 gate and the finish handler.
        ShshValidator.Enabled = Convert.ToBoolean(ViewState["ShSh"]);
        LFNameValidator.Enabled = Convert.ToBoolean(ViewState["LFName"]);
        LLNameValidator.Enabled = Convert.ToBoolean(ViewState["LLName"]);
        FatherNameValidator.Enabled = Convert.ToBoolean(ViewState["FatherName"]);
        BLocationValidator.Enabled = Convert.ToBoolean(ViewState["BLocation"]);
        EmailValidator1.Enabled = Convert.ToBoolean(ViewState["Email"]);
        EmailValidator2.Enabled = Convert.ToBoolean(ViewState["Email"]);
        TelValidator.Enabled = Convert.ToBoolean(ViewState["Tel"]);
        MobilValidator.Enabled = Convert.ToBoolean(ViewState["Mobil"]);
        AddressValidator.Enabled = Convert.ToBoolean(ViewState["Address"]);
    }

    /// <summary>
    /// Binds the gateway dropdown to the gateways for the school and ViewState["LevelGrpID"], so
    /// callers must set that key first. On any error the dropdown keeps its earlier items, and the
    /// returned string is the empty initial value.
    /// </summary>
    public string GetSchoolGetways()
    {
        string Result = "";
        string conString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection MyConnection = new SqlConnection(conString);
        SqlCommand MyCommand = new SqlCommand("GetSchoolGetways", MyConnection);
        MyCommand.CommandType = CommandType.StoredProcedure;
        MyCommand.CommandTimeout = 0;
        MyCommand.Parameters.AddWithValue("@All", false);
        MyCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        MyCommand.Parameters.AddWithValue("@LevelGrpID", ViewState["LevelGrpID"]);
        try
        {
            MyConnection.Open();
            SqlDataReader dr = MyCommand.ExecuteReader();
            ddlGetWays.DataTextField = "GetwayName";
            ddlGetWays.DataValueField = "GetID";
            ddlGetWays.DataSource = dr;
            ddlGetWays.DataBind();
            dr.Close();
        }
        catch { }
        finally
        {
            MyConnection.Close();
        }
        return Result;
    }
    /// <summary>
    /// Reads one settings row for the school. RegPercent and WaitPercent stored here are replaced
    /// by GetForcePaymentPercent when the payment step opens. A missing row leaves every value
    /// unset, and errors go to FailureText instead of being thrown.
    /// </summary>
    protected void GetSchoolRegSetting()
    {
        string conString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection MyConnection = new SqlConnection(conString);
        try
        {

            SqlCommand MyCommand = new SqlCommand("GetSchoolRegSettings", MyConnection);
            MyCommand.CommandType = CommandType.StoredProcedure;
            MyCommand.CommandTimeout = 0;
            MyCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            MyConnection.Open();
            SqlDataReader dr = MyCommand.ExecuteReader();
            if (dr.Read())
            {
                BeginDate = Convert.ToDateTime(dr["BeginDate"]);
                EndDate = Convert.ToDateTime(dr["EndDate"]);
                CheckPreReq = Convert.ToBoolean(dr["CheckPrerequisite"]);
                CheckPassed = Convert.ToBoolean(dr["CheckPassed"]);
                ViewState["RegPercent"] = Convert.ToInt32(dr["RegPercent"].ToString());
                ViewState["WaitPercent"] = Convert.ToInt32(dr["WaitPercent"].ToString());
                // Stored as the raw column value and turned into a boolean only where it is read.
                ViewState["FileUpload"] = dr["FileUpload"];
                // Decides in the finish handler whether a picture is required, checked and
                // uploaded.
                ViewState["ForcedSentPicture"] = Convert.ToBoolean(dr["ForcedSentPicture"].ToString());
            }
            dr.Close();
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
            MyConnection.Close();
        }

    }
    /// <summary>
    /// Binds the upload repeater with one item per file type; each item's FileUpload1, hFileTypeID,
    /// Required and Image1 controls are read later by CheckOtherFileType and UploadDocuments.
    /// </summary>
    protected void GetFileTypes()
    {
        string conString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection MyConnection = new SqlConnection(conString);
        try
        {
            SqlCommand MyCommand = new SqlCommand("GetFileTypes", MyConnection);
            MyCommand.CommandType = CommandType.StoredProcedure;
            MyCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            MyCommand.CommandTimeout = 0;
            MyConnection.Open();
            SqlDataReader dr = MyCommand.ExecuteReader();
            rptrFileTypes.DataSource = dr;
            rptrFileTypes.DataBind();
            dr.Close();
        }
        catch (SqlException ex)
        {
            FailureText.Text = "خطای پایگاه داده: " + ex.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            MyConnection.Close();
        }

    }
    protected void GetOpenTerms()
    {
        string conString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection MyConnection = new SqlConnection(conString);
        try
        {
            SqlCommand MyCommand = new SqlCommand("GetOpenTerms", MyConnection);
            MyCommand.CommandType = CommandType.StoredProcedure;
            MyCommand.CommandTimeout = 0;
            MyCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            MyCommand.Parameters.AddWithValue("@RegORExam", 0);
            MyConnection.Open();
            SqlDataReader dr = MyCommand.ExecuteReader();
            ddlTerms.DataSource = dr;
            ddlTerms.DataTextField = "TermName";
            ddlTerms.DataValueField = "TermCode";
            ddlTerms.DataBind();
            dr.Close();
        }
        catch (SqlException ex)
        {
            FailureText.Text = "خطای پایگاه داده " + ex.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            MyConnection.Close();
        }


    }

    /// <summary>
    /// Only the stored term changes; the levels and the fee are not rebound.
    /// </summary>
    protected void ddlTerms_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlTerms.SelectedIndex > -1)
        {
            ViewState["TermCode"] = ddlTerms.SelectedValue;
        }
    }
    /// <summary>
    /// Rebinds groups and level groups for the new high group, then the levels of the first level
    /// group, the gateway list and the first level's fee. LoadOneClasse also calls it with null
    /// arguments, which it does not use.
    /// </summary>
    protected void ddlHighGroups_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlHighGroups.SelectedIndex > -1)
        {
            Guid SchoolID = new Guid(ViewState["SchoolID"].ToString());
            ViewState["HGID"] = ddlHighGroups.SelectedValue;
            ddlGroups.DataTextField = "GroupName";
            ddlGroups.DataValueField = "GroupID";
            ddlGroups.DataSource = std.GetGroupsList(SchoolID, Convert.ToInt32(ddlHighGroups.SelectedValue));
            ddlGroups.DataBind();
            ddlLevelGroup.DataSource = std.GetLevelGroupsList(SchoolID, Convert.ToInt32(ddlHighGroups.SelectedValue), 0, false, false);
            ddlLevelGroup.DataTextField = "LevelGrpName";
            ddlLevelGroup.DataValueField = "LevelGrpID";
            ddlLevelGroup.DataBind();
            ViewState["HGID"] = ddlHighGroups.SelectedValue;
            ViewState["GID"] = ddlGroups.SelectedValue;
            if (this.ddlLevelGroup.Items.Count > 0)
            {
                int LevelGrpID = Convert.ToInt32(ddlLevelGroup.Items[0].Value);
                ddlLevel.DataSource = std.GetLevelsList(SchoolID, Convert.ToInt32(ddlHighGroups.SelectedValue), LevelGrpID, 0, false);
                ddlLevel.DataTextField = "LevelName";
                ddlLevel.DataValueField = "LevelID";
                ddlLevel.DataBind();
                ViewState["LevelGrpID"] = LevelGrpID;
                GetSchoolGetways();
            }
            else
            {
                // With no level groups, the level and fee are cleared, so the first wizard step
                // blocks the Next button.
                this.ddlLevel.Items.Clear();
                ViewState["LevelID"] = null;
                ViewState["Salary"] = "0";
            }


            // Same first-level fee setup as in Page_Load, using the term that is currently
            // selected.
            if (ddlTerms.SelectedIndex > -1 && ddlLevel.Items.Count > 0)
            {
                int TermCode = Convert.ToInt32(ddlLevel.Items[0].Value);
                ViewState["TermCode"] = ddlTerms.SelectedValue;
                if (ddlLevel.Items.Count > 0)
                {
                    int LevelID = Convert.ToInt32(ddlLevel.Items[0].Value);
                    txtSalary1.Text = mdate.numberToMoney(GetLevelSalary(LevelID).ToString(), true);
                    ViewState["LevelID"] = LevelID;
                    ViewState["Salary"] = mdate.moneyToNumber(txtSalary1.Text);
                }
                else
                {
                    txtSalary1.Text = "0";
                    ViewState["LevelID"] = null;
                    ViewState["Salary"] = "0";
                }
            }

        }
    }
    /// <summary>
    /// Changing the group reloads its partner list, which resets ViewState["Agency_Ref"].
    /// </summary>
    protected void ddlGroups_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlGroups.SelectedIndex > -1)
        {
            ViewState["GID"] = ddlGroups.SelectedValue;
            LoadGroupPartner();
        }
    }
    /// <summary>
    /// Rebinds gateways and levels for the chosen level group using the stored high group, then
    /// takes the first level's name and fee. An empty level list clears the level so Next is
    /// blocked on step 1.
    /// </summary>
    protected void ddlLevelGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlLevelGroup.SelectedIndex > -1)
        {
            int LevelGrpID = Convert.ToInt32(ddlLevelGroup.SelectedValue);
            Guid SchoolID = new Guid(ViewState["SchoolID"].ToString());
            ViewState["LevelGrpID"] = LevelGrpID;
            GetSchoolGetways();
            ddlLevel.DataSource = std.GetLevelsList(SchoolID, Convert.ToInt32(ViewState["HGID"]), LevelGrpID, 0, false);
            ddlLevel.DataTextField = "LevelName";
            ddlLevel.DataValueField = "LevelID";
            ddlLevel.DataBind();
            if (ddlLevel.Items.Count > 0)
            {
                int LevelID = Convert.ToInt32(ddlLevel.Items[0].Value);
                txtSalary1.Text = mdate.numberToMoney(GetLevelSalary(LevelID).ToString(), true);
                ViewState["LevelID"] = LevelID;
                ViewState["LevelName"] = ddlLevel.Items[0].Text;
                ViewState["Salary"] = mdate.moneyToNumber(txtSalary1.Text);
            }
            else
            {
                txtSalary1.Text = "0";
                ViewState["LevelID"] = null;
                ViewState["LevelName"] = "";
                ViewState["Salary"] = "0";
            }
        }
        else
        {
            this.ddlLevel.Items.Clear();
            ViewState["LevelID"] = null;
            ViewState["LevelName"] = "";
            ViewState["Salary"] = "0";
        }
    }
    /// <summary>
    /// Stores the chosen level, its name for the notification email, and its fee; the fee is shown
    /// formatted by numberToMoney and stored after moneyToNumber turns it back into a number
    /// string.
    /// </summary>
    protected void ddlLevel_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlLevel.SelectedIndex > -1)
        {
            int LevelID = Convert.ToInt32(ddlLevel.SelectedValue);
            txtSalary1.Text = mdate.numberToMoney(GetLevelSalary(LevelID).ToString(), true);
            ViewState["LevelID"] = LevelID;
            ViewState["LevelName"] = ddlLevel.SelectedItem.Text;
            ViewState["Salary"] = mdate.moneyToNumber(txtSalary1.Text);
        }
    }

    /// <summary>
    /// Restyles the five header buttons so steps before the active one get prevStep, the active one
    /// currentStep and later ones nextStep; Step_Click reads these classes to decide which buttons
    /// may navigate.
    /// </summary>
    protected void Wizard1_ActiveStepChanged(object sender, EventArgs e)
    {
        int index = Wizard1.ActiveStepIndex;
        if (index == 0)
        {
            LinkButton bt1 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton1");
            bt1.CssClass = "currentStep";
            LinkButton bt2 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton2");
            bt2.CssClass = "nextStep";
            LinkButton bt3 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton3");
            bt3.CssClass = "nextStep";
            LinkButton bt4 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton4");
            bt4.CssClass = "nextStep";
            LinkButton bt5 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton5");
            bt5.CssClass = "nextStep";
        }
        if (index == 1)
        {
            LinkButton bt1 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton1");
            bt1.CssClass = "prevStep";
            LinkButton bt2 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton2");
            bt2.CssClass = "currentStep";
            LinkButton bt3 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton3");
            bt3.CssClass = "nextStep";
            LinkButton bt4 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton4");
            bt4.CssClass = "nextStep";
            LinkButton bt5 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton5");
            bt5.CssClass = "nextStep";
        }
        if (index == 2)
        {
            LinkButton bt1 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton1");
            bt1.CssClass = "prevStep";
            LinkButton bt2 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton2");
            bt2.CssClass = "prevStep";
            LinkButton bt3 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton3");
            bt3.CssClass = "currentStep";
            LinkButton bt4 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton4");
            bt4.CssClass = "nextStep";
            LinkButton bt5 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton5");
            bt5.CssClass = "nextStep";
        }
        if (index == 3)
        {
            LinkButton bt1 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton1");
            bt1.CssClass = "prevStep";
            LinkButton bt2 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton2");
            bt2.CssClass = "prevStep";
            LinkButton bt3 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton3");
            bt3.CssClass = "prevStep";
            LinkButton bt4 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton4");
            bt4.CssClass = "currentStep";
            LinkButton bt5 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton5");
            bt5.CssClass = "nextStep";

            // On the review step, the term, level and fee labels are filled and every text input
            // is copied into a read-only label.
            GetLevelInfo();
            lbltxtNCode.Text = txtNCode.Text;
            lbltxtFName.Text = txtFName.Text;
            lbltxtLName.Text = txtLName.Text;
            lbltxtEmail.Text = txtEmail.Text;
            lbltxtTel.Text = txtTel.Text;
            lbltxtMobil.Text = txtMobil.Text;
            lbltxtAddress.Text = txtAddress.Text;
            lblSex.Text = ddlSex.Items[ddlSex.SelectedIndex].Text;
            lblBLocation.Text = txtBLocation.Text;
            lblFatherName.Text = txtFatherName.Text;
            lblShsh.Text = txtShsh.Text;
            lblLFName.Text = txtLFName.Text;
            lblLLName.Text = txtLLName.Text;
        }
        if (index == 4)
        {
            // The payment step hides the earlier error and works out the minimum deposit from the
            // stored fee.
            errBox2.Visible = false;
            LinkButton bt1 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton1");
            bt1.CssClass = "prevStep";
            LinkButton bt2 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton2");
            bt2.CssClass = "prevStep";
            LinkButton bt3 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton3");
            bt3.CssClass = "prevStep";
            LinkButton bt4 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton4");
            bt4.CssClass = "prevStep";
            LinkButton bt5 = (LinkButton)Wizard1.FindControl("HeaderContainer").FindControl("BarButton5");
            bt5.CssClass = "currentStep";

            lblSalary3.Text = mdate.numberToMoney(ViewState["Salary"].ToString(), true);

            int RegPercent = 0;
            int WaitPercent = 0;
            // Fills both percents for this school and fee, replacing the values read in
            // GetSchoolRegSetting.
            myweb.GetForcePaymentPercent(ViewState["SchoolID"].ToString(), Convert.ToInt32(ViewState["Salary"]), ref RegPercent, ref WaitPercent);

            ViewState["RegPercent"] = RegPercent;
            ViewState["WaitPercent"] = WaitPercent;

            int minSalary = 0;
            // The fee is widened to long before the multiply, so large fees do not overflow int:
            // 250,000,000 × 20 is 5,000,000,000, and dividing by 100 gives 50,000,000. A
            // WaitPercent of 0 or less leaves the minimum at 0.
            if (Convert.ToInt32(ViewState["WaitPercent"]) > 0)
            {
                minSalary = (int)(Convert.ToInt64(ViewState["Salary"]) * Convert.ToInt32(ViewState["WaitPercent"]) / 100);
            }
            lblMinSalary.Text = mdate.numberToMoney(minSalary.ToString(), true);
        }
    }
    /// <summary>
    /// Picks a CSS class by comparing the step's index with the active index; an argument that is
    /// not a WizardStep gets an empty class. With step 3 active, step 1 gets prevStep and step 5
    /// gets nextStep.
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
    /// Header buttons carry the target step name in ToolTip. Only a button styled prevStep or
    /// currentStep moves the wizard, so steps not yet reached cannot be opened, and an unknown name
    /// falls back to the first step.
    /// </summary>
    protected void Step_Click(object sender, EventArgs e)
    {
        LinkButton bt = (LinkButton)sender;
        String index = bt.ToolTip;
        if (bt.CssClass == "prevStep" || bt.CssClass == "currentStep")
        {

            switch (index)
            {
                case "WizardStep1":
                    Wizard1.MoveTo(WizardStep1);
                    break;
                case "WizardStep2":
                    Wizard1.MoveTo(WizardStep2);
                    break;
                case "WizardStep3":
                    Wizard1.MoveTo(WizardStep3);
                    break;
                case "WizardStep4":
                    Wizard1.MoveTo(WizardStep4);
                    break;
                case "WizardStep5":
                    Wizard1.MoveTo(WizardStep5);
                    break;
                default:
                    Wizard1.MoveTo(WizardStep1);
                    break;
            }
        }
    }
    /// <summary>
    /// Each branch guards leaving one step by setting e.Cancel: step 1 needs a level, step 2 the
    /// acceptance checkbox, and step 3 a valid national code that is not already registered.
    /// </summary>
    protected void Wizard1_NextButtonClick(object sender, WizardNavigationEventArgs e)
    {
        if (Wizard1.ActiveStepIndex == 0)
        {
            if (ViewState["LevelID"] == null)
            {
                errBox.Visible = true;
                e.Cancel = true;
            }
        }
        if (Wizard1.ActiveStepIndex == 1)
        {
            if (!chkAccept.Checked)
            {
                errBox0.Visible = true;
                e.Cancel = true;
            }
            else
                errBox0.Visible = false;
        }
        if (Wizard1.ActiveStepIndex == 2)
        {
            // An invalid national code returns at once, so the duplicate check is skipped.
            if (!std.CheckMelliCode(txtNCode.Text.Trim()))
            {
                lblErr3.Text = "کد ملی وارد شده معتبر نمی باشد";
                errBoxStdExist.Visible = true;
                e.Cancel = true;
                return;
            }
            else
            {
                errBoxStdExist.Visible = false;
            }

            string ErrMsg = "";
            // With the Email flag on, the duplicate check also covers the email, and the message
            // changes to mention it.
            if (std.isStudentExists(txtNCode.Text.Trim(), txtEmail.Text, Convert.ToBoolean(ViewState["Email"]), out ErrMsg))
            {
                lblErr3.Text = "شما با این کدملی قبلا در سامانه ثبت نام نموده اید. چناچه می خواهید دوره ای را رزرو نمائید باید با اطلاعات کاربری وارد سامانه شوید";
                if (Convert.ToBoolean(ViewState["Email"]))
                {
                    lblErr3.Text = "شما با این کدملی یا پست الکترونیک قبلا در سامانه ثبت نام نموده اید. چناچه می خواهید دوره ای را رزرو نمائید باید با اطلاعات کاربری وارد سامانه شوید";
                }
                errBoxStdExist.Visible = true;
                e.Cancel = true;
            }
            else
            {
                errBoxStdExist.Visible = false;
            }

        }
    }
    /// <summary>
    /// Stores the school's terms text in ViewState, or a default text when no row exists; on an
    /// error the key stays unset and the message goes to FailureText.
    /// </summary>
    protected void GetSchoolTerms(Guid SchoolID)
    {
        string conString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection MyConnection = new SqlConnection(conString);
        try
        {

            SqlCommand MyCommand = new SqlCommand("SelectSchoolTerms", MyConnection);
            MyCommand.CommandType = CommandType.StoredProcedure;
            MyCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            MyConnection.Open();
            SqlDataReader dr = MyCommand.ExecuteReader();
            if (dr.Read())
            {
                ViewState["TermsCondition"] = dr["TermsText"].ToString();
            }
            else
            {
                ViewState["TermsCondition"] = "شرایط ثبت نام";
            }
            dr.Close();
        }
        catch (SqlException ex)
        {
            FailureText.Text = "خطای پایگاه داده:" + ex.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            MyConnection.Close();
        }
    }

    /// <summary>
    /// Fills the review labels for term, level and fee, skipping any that has nothing selected or
    /// stored.
    /// </summary>
    public void GetLevelInfo()
    {
        if (ddlTerms.SelectedItem != null)
            lblTermName.Text = ddlTerms.SelectedItem.Text;
        if (ddlLevel.SelectedItem != null)
            lblLevelName.Text = ddlLevel.SelectedItem.Text;
        if (ViewState["Salary"] != null)
            lblSalary2.Text = mdate.numberToMoney(ViewState["Salary"].ToString(), true);
    }
    /// <summary>
    /// Runs the final checks in order, creates the student, adds the wait-list row, saves uploads
    /// and then either starts a payment or redirects to Notify.aspx. A failed check returns early
    /// with its message in errBox2.
    /// </summary>
    protected void Wizard1_FinishButtonClick(object sender, WizardNavigationEventArgs e)
    {
        Guid SchoolID = new Guid(ViewState["SchoolID"].ToString());
        errBox2.Visible = false;
        int minSalary = 0;
        int Payment = 0;
        // Blank texts become "0" so the number conversions below do not fail on empty input.
        if (lblSalary3.Text == "")
            lblSalary3.Text = "0";
        if (lblMinSalary.Text == "")
            lblMinSalary.Text = "0";
        if (txtPayment.Text == "")
            txtPayment.Text = "0";

        // ViewState["Salary"] must be set at this point; it is the plain number string stored by
        // the level handlers.
        int Salary = Convert.ToInt32(ViewState["Salary"].ToString());
        minSalary = Convert.ToInt32(mdate.moneyToNumber(lblMinSalary.Text));
        Payment = Convert.ToInt32(mdate.moneyToNumber(txtPayment.Text));

        if (ViewState["LevelID"] == null)
        {
            lblmessage.Text = "دوره را جهت پیش ثبت نام انتخاب نمائید";
            errBox2.Visible = true;
            return;
        }

        // A minimum of 300,000 and an entered payment of 250,000 stops here; an equal payment
        // passes.
        if (Payment < minSalary)
        {
            lblmessage.Text = "شما می بایست حداقل مبلغ شهریه را پرداخت نمائید";
            errBox2.Attributes["class"] = "alert alert-danger";
            errBox2.Visible = true;
            return;
        }
        string ErrMsg = "";
        // The step 3 duplicate rule runs again just before the insert, this time with the email
        // trimmed.
        if (std.isStudentExists(txtNCode.Text.Trim(), txtEmail.Text.Trim(), Convert.ToBoolean(ViewState["Email"]),out ErrMsg))
        {
            lblmessage.Text = "تشکیل پرونده شما قبلا در سامانه انجام شده است. لطفا جهت ثبت نام، با اطلاعات کاربری وارد سامانه شوید";
            errBox2.Attributes["class"] = "alert alert-danger";
            errBox2.Visible = true;
            return;
        }

        // The picture is checked only when the school requires one; the other uploads are always
        // checked for size and required rows.
        if (Convert.ToBoolean(ViewState["ForcedSentPicture"]) && !CheckPicFileType())
        {
            lblmessage.Text = "ارسال تصویر شما ضروری است و حجم فایل عکس شما می بایست کمتر از 1 مگابایت و با پسوند .jpg باشد";
            errBox2.Attributes["class"] = "alert alert-danger";
            errBox2.Visible = true;
            return;
        }
        if (!CheckOtherFileType())
        {
            lblmessage.Text = "لطفا فایل های ضروری را بارگزاری نموده و حجم فایل های الحاقی را بررسی نمایید حجم هر فایل نباید بیشتر 1 مگابایت باشد";
            errBox2.Attributes["class"] = "alert alert-danger";
            errBox2.Visible = true;
            return;
        }

        string Wid = "1";
        string Wait_ID = "1";
        Guid StdWebID = Guid.Empty;

        // Mode 1 and any unknown mode keep a random number from RandomNumber(1000, 9999) as the
        // password; modes 2, 3 and 4 replace it with the trimmed national code, phone or mobile
        // number.
        int rn = std.RandomNumber(1000, 9999);
        string Password = rn.ToString();
        if (ViewState["GuestPass"].ToString() == "2")
            Password = txtNCode.Text.Trim();

        if (ViewState["GuestPass"].ToString() == "3")
            Password = txtTel.Text.Trim();

        if (ViewState["GuestPass"].ToString() == "4")
            Password = txtMobil.Text.Trim();

        // insertStudents2 reports through NewStudent whether a new record was created and returns
        // its code as id; ViewState["Agency_Ref"] must be non-null here because ToString is called
        // on it.
        bool NewStudent=false;
        double id = std.insertStudents2(SchoolID,txtNCode.Text.Trim(), txtFName.Text.Trim(),
            txtLName.Text.Trim(), ddlSex.SelectedValue,
            txtTel.Text.Trim(), txtMobil.Text.Trim(), txtEmail.Text.Trim(),
            Password, Convert.ToInt32(ViewState["HGID"]),
            Convert.ToInt32(ViewState["GID"]), txtAddress.Text.Trim(), txtFatherName.Text.Trim(),
            txtLFName.Text.Trim(), txtLLName.Text.Trim(),
            txtShsh.Text.Trim(), txtBLocation.Text.Trim(), out NewStudent, out StdWebID, ViewState["Agency_Ref"].ToString());
        // Only a new student goes on; when NewStudent is false the method ends with no message and
        // no redirect.
        if (NewStudent)
        {
            // Wid and Wait_ID start as "1" and become "0" as each step succeeds; they are sent as
            // the st and wait values of the Notify.aspx redirect.
            Wid = "0";
            ViewState["WaitStdCode"] = id;
            ViewState["StdWebID"] = StdWebID;
            ViewState["NCode"] = txtNCode.Text.Trim();
            // The cookie is rewritten at each stage with the latest data: argument 4 is the
            // student code, 7 the amount, 8 the payment order id, 11 the wait-list id and 12 the
            // gateway id.
            std.SetNewGuestCookie(ViewState["NCode"].ToString(), SchoolID.ToString(), "yes", ViewState["WaitStdCode"].ToString(), "", "", "0", "0", "", "", "", ddlGetWays.SelectedValue);
            string pMsg = "<p>تشکیل پرونده موقت شما با موفقیت انجام شد و اطلاعات کاربری جهت ورود به سامانه به پست الکترونیکی شما ارسال شد</p>";

            // Uploads and payment run only after the wait-list row exists, because they need
            // WaitStdCode, StdWebID and WaitID from ViewState.
            if (RegInWaitList(id.ToString()))
            {
                Wait_ID = "0";
                std.SetNewGuestCookie(ViewState["NCode"].ToString(), SchoolID.ToString(), "yes", ViewState["WaitStdCode"].ToString(), "", "", "0", "0", "", "", ViewState["WaitID"].ToString(), ddlGetWays.SelectedValue);

                pMsg += "<p>پیش ثبت نام موقت شما در دوره انتخابی با موفقیت انجام شد</p><p><a href=\"PrintWaitReg.aspx\" target=\"_blank\" class=\"btn btn-success\">چاپ رسید</a></p>";

                if (Convert.ToBoolean(ViewState["ForcedSentPicture"]))
                    UploadStdPic();

                if (ViewState["FileUpload"] != null && Convert.ToBoolean(ViewState["FileUpload"]))
                    UploadDocuments();

                // The success message is put in Session before any redirect below, so it survives
                // the redirect.
                Session["GuestMsg"] = pMsg;
                ViewState["GetID"] = ddlGetWays.SelectedValue;
                // A payment starts only when the entered text is not "0", PayActive matches and a
                // gateway value exists; otherwise the visitor goes straight to Notify.aspx with
                // both flags at "0".
                if (txtPayment.Text != "0" && System.Web.Configuration.WebConfigurationManager.AppSettings["PayActive"] == "2372" && ViewState["GetID"] != null)
                {
                    // The gateway type code matches at most one of the branches below; each branch
                    // first inserts a payment record with Insert_EPayments and sends the returned
                    // PayOrderId to the bank as the order number.
                    ViewState["GetwayType"] = myweb.GetSchoolGetwayType(Convert.ToInt32(ViewState["GetID"]));
                    ViewState["Amount"] = mdate.moneyToNumber(txtPayment.Text);
                    std.SetNewGuestCookie(ViewState["NCode"].ToString(), SchoolID.ToString(), "yes", ViewState["WaitStdCode"].ToString(), "", "", ViewState["Amount"].ToString(), "0", "", "", ViewState["WaitID"].ToString(), ddlGetWays.SelectedValue);
                    if (ViewState["GetwayType"].ToString() == "5")//زرین پال
                    {
                        // Gateway properties come as one string of key=value pieces split on '%';
                        // a piece that contains the key name gives the text after its last '='.
                        // For "MerchantID=ABC%X=1", MerchantID becomes "ABC".
                        string MerchantID = "";
                        string GetwayProps = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"]));
                        string[] Props = GetwayProps.Split('%');
                        foreach (string prop in Props)
                        {
                            if (prop.IndexOf("MerchantID") >= 0)
                                MerchantID = prop.Substring(prop.LastIndexOf('=') + 1);
                        }
                        try
                        {
                            PayOrderId = std.Insert_EPayments(SchoolID, "WaitList", ViewState["WaitID"].ToString(), "", int.Parse(mdate.moneyToNumber(txtPayment.Text)), DateTime.Now.Date, "بانک: زرین پال\r\nقیمت محصول", "پرداخت اینترنتی پیش ثبت نام", int.Parse(ViewState["GetID"].ToString()));
                            std.SetNewGuestCookie(ViewState["NCode"].ToString(), SchoolID.ToString(), "yes", ViewState["WaitStdCode"].ToString(), "", "", ViewState["Amount"].ToString(), PayOrderId.ToString(), "", "", ViewState["WaitID"].ToString(), ddlGetWays.SelectedValue);

                            // Turns off the Expect: 100-continue header for all later requests of
                            // the process, not only this call.
                            System.Net.ServicePointManager.Expect100Continue = false;
                            zarinpal.PaymentGatewayImplementationService zp = new zarinpal.PaymentGatewayImplementationService();
                            string authority;
                            int amountB = Convert.ToInt32(ViewState["Amount"].ToString());
                            // Integer division by 10, so 123,455 is sent as 12,345 and the
                            // remainder is dropped.
                            amountB = amountB / 10;

                            // The callback URL carries the payment order id, and the out parameter
                            // authority identifies the request at the gateway.
                            int status = zp.PaymentRequest(MerchantID, amountB, "پیش ثبت نام در دوره", "", "", Zarin.ZarinCallbackPageGuestWait + "?OrderID=" + PayOrderId, out authority);

                            // Only status 100 goes on: the authority is saved on the payment
                            // record and the browser is redirected, with "/ZarinGat" appended only
                            // when EnableZarinGate is "1".
                            if (status == 100)
                            {
                                std.Update_EPayments_Token(PayOrderId, authority);
                                if (System.Web.Configuration.WebConfigurationManager.AppSettings["EnableZarinGate"] != null && System.Web.Configuration.WebConfigurationManager.AppSettings["EnableZarinGate"] == "1")
                                {
                                    Response.Redirect(Zarin.ZarinGetway + authority + "/ZarinGat");
                                }
                                else
                                {
                                    Response.Redirect(Zarin.ZarinGetway + authority);
                                }
                            }
                            else
                            {
                                // Any other status is turned into text by ZarinError, and the
                                // visitor stays on the page with the error shown.
                                pMsg = "خطای پرداخت: " + ZarinPayment.ZarinError(status);
                                lblmessage.Text = "پیش ثبت نام شما بخاطر بروز خطا انجام نشد : " + pMsg;
                                errBox2.Attributes["class"] = "alert alert-danger";
                                errBox2.Visible = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            lblmessage.Text = pMsg + "<br />Error: " + ex.Message;
                            errBox2.Attributes["class"] = "alert alert-danger";
                            errBox2.Visible = true;
                        }
                    }

                    // Type 2 posts from the browser: a startup script calls samanpost with the
                    // amount, order id, merchant id and a callback URL carrying the gateway id.
                    if (ViewState["GetwayType"].ToString() == "2")
                    {
                        string MerchantID = "";
                        string GetwayProps = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"]));
                        string[] Props = GetwayProps.Split('%');
                        foreach (string prop in Props)
                        {
                            if (prop.IndexOf("MerchantID") >= 0)
                                MerchantID = prop.Substring(prop.LastIndexOf('=') + 1);
                        }
                        try
                        {
                            ViewState["Amount"] = mdate.moneyToNumber(txtPayment.Text);
                            PayOrderId = std.Insert_EPayments(SchoolID, "WaitList", ViewState["WaitID"].ToString(), "", int.Parse(mdate.moneyToNumber(txtPayment.Text)), DateTime.Now.Date, "بانک: پارسیان\r\nقیمت محصول", "پرداخت اینترنتی پیش ثبت نام", int.Parse(ViewState["GetID"].ToString()));
                            std.SetNewGuestCookie(ViewState["NCode"].ToString(), SchoolID.ToString(), "yes", ViewState["WaitStdCode"].ToString(), "", "", ViewState["Amount"].ToString(), PayOrderId.ToString(), "", "", ViewState["WaitID"].ToString(), ddlGetWays.SelectedValue);
                            BypassCertificateError();
                            // A PayOrderId of 0 or less means no payment record was created, so
                            // the visitor is sent to Notify.aspx with a payment error message.
                            if (PayOrderId > 0)
                                ClientScript.RegisterStartupScript(typeof(Page), "ClientScript",
                                                "<script language='javascript' type='text/javascript'> samanpost('" +
                                                ViewState["Amount"].ToString() + "','" +
                                                PayOrderId.ToString() + "','" +
                                                MerchantID + "','" +
                                                SamanPayment.SamancallbackPageGuestWait + "?GetID=" + ViewState["GetID"].ToString() + "');</script> ", false);
                            else
                            {
                                pMsg = "خطای پرداخت: امکان پرداخت به علت بروز خطا وجود ندارد";
                                Session["GuestMsg"] = pMsg;
                                Response.Redirect("Notify.aspx?st=" + Wid + "&wait=" + Wait_ID);
                            }
                        }
                        catch (Exception ex)
                        {
                            lblmessage.Text = pMsg + "<br />Error: " + ex.Message;
                            errBox2.Attributes["class"] = "alert alert-danger";
                            errBox2.Visible = true;
                        }
                    }

                    if (ViewState["GetwayType"].ToString() == "1")//ملت
                    {
                        string TerminalId = "";
                        string UserName = "";
                        string UserPassword = "";
                        string GetwayProps = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"]));
                        string[] Props = GetwayProps.Split('%');
                        // Three keys are read; a piece matches a key whenever it contains the key
                        // text anywhere, and a later match overwrites an earlier one.
                        foreach (string prop in Props)
                        {
                            if (prop.IndexOf("TerminalID") >= 0)
                                TerminalId = prop.Substring(prop.LastIndexOf('=') + 1);
                            if (prop.IndexOf("Username") >= 0)
                                UserName = prop.Substring(prop.LastIndexOf('=') + 1);
                            if (prop.IndexOf("Password") >= 0)
                                UserPassword = prop.Substring(prop.LastIndexOf('=') + 1);
                        }

                        try
                        {
                            ViewState["Amount"] = mdate.moneyToNumber(txtPayment.Text);
                            PayOrderId = std.Insert_EPayments(SchoolID, "WaitList", ViewState["WaitID"].ToString(), "", int.Parse(mdate.moneyToNumber(txtPayment.Text)), DateTime.Now.Date, "بانک: ملت\r\nقیمت محصول", "پرداخت اینترنتی پیش ثبت نام", int.Parse(ViewState["GetID"].ToString()));
                            std.SetNewGuestCookie(ViewState["NCode"].ToString(), SchoolID.ToString(), "yes", ViewState["WaitStdCode"].ToString(), "", "", ViewState["Amount"].ToString(), PayOrderId.ToString(), "", "", ViewState["WaitID"].ToString(), ddlGetWays.SelectedValue);
                            // Date and time strings made by MellatPayment are sent with the pay
                            // request.
                            string MyDate = mellatpayment.SetDefaultDate();
                            string MyTime = mellatpayment.SetDefaultTime();
                            BypassCertificateError();
                            BankMellat.PaymentGatewayClient mellat2 = new BankMellat.PaymentGatewayClient();
                            // The full amount is sent here, without the division used for type 5,
                            // and the callback URL carries the payment order id.
                            string sendRes = mellat2.bpPayRequest(long.Parse(TerminalId), UserName, UserPassword, PayOrderId,
                                long.Parse(mdate.moneyToNumber(txtPayment.Text)), MyDate, MyTime, "", MellatPayment.MellatcallbackPageGuestWait + "?OrderID=" + PayOrderId, 0);

                            // The reply has the form "code,refId": "0,ABC" gives code "0" and
                            // reference "ABC", which postRefId sends on from the browser. Any
                            // other code is turned into a message by RetMellatErrorMessage.
                            string[] sendArr = sendRes.Split(',');

                            if (sendArr[0] == "0")
                            {
                                ClientScript.RegisterStartupScript(typeof(Page), "ClientScript",
                                               "<script language='javascript' type='text/javascript'> postRefId('" +
                                               sendArr[1] + "');</script> ", false);
                            }
                            else
                            {
                                lblmessage.Text = "خطای پرداخت : " + mellatpayment.RetMellatErrorMessage(sendArr[0]);
                                errBox2.Attributes["class"] = "alert alert-danger";
                                errBox2.Visible = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            lblmessage.Text = pMsg + "<br />Error: " + ex.Message;
                            errBox2.Attributes["class"] = "alert alert-danger";
                            errBox2.Visible = true;
                        }
                    }

                    if (ViewState["GetwayType"].ToString() == "4")// صادرات
                    {
                        string MerchantID = "";
                        string GetwayProps = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"]));
                        string[] Props = GetwayProps.Split('%');
                        foreach (string prop in Props)
                        {
                            if (prop.IndexOf("MerchantID") >= 0)
                                MerchantID = prop.Substring(prop.LastIndexOf('=') + 1);
                        }
                        try
                        {
                            PayOrderId = std.Insert_EPayments(SchoolID, "WaitList", ViewState["WaitID"].ToString(), "", int.Parse(mdate.moneyToNumber(txtPayment.Text)), DateTime.Now.Date, "بانک: صادرات\r\nقیمت محصول", "پرداخت اینترنتی پیش ثبت نام", int.Parse(ViewState["GetID"].ToString()));
                            // ViewState["Amount"] was set before the branches, so the cookie gets
                            // the same amount as txtPayment.
                            std.SetNewGuestCookie(ViewState["NCode"].ToString(), SchoolID.ToString(), "yes", ViewState["WaitStdCode"].ToString(), "", "", ViewState["Amount"].ToString(), PayOrderId.ToString(), "", "", ViewState["WaitID"].ToString(), ddlGetWays.SelectedValue);
                            BypassCertificateError();

                            // As with type 2, the post is made by a client script, here
                            // saderatpost, and a failed payment insert leads to Notify.aspx.
                            if (PayOrderId > 0)
                                ClientScript.RegisterStartupScript(typeof(Page), "ClientScript",
                                                "<script language='javascript' type='text/javascript'> saderatpost('" +
                                                ViewState["Amount"].ToString() + "','" +
                                                PayOrderId.ToString() + "','" +
                                                MerchantID + "','" +
                                                SaderatPayment.SaderatcallbackPageGuestWait + "');</script> ", false);
                            else
                            {
                                pMsg = "خطای پرداخت: امکان پرداخت به علت بروز خطا وجود ندارد";
                                Session["GuestMsg"] = pMsg;
                                Response.Redirect("Notify.aspx?st=" + Wid + "&wait=" + Wait_ID);
                            }
                        }
                        catch (Exception ex)
                        {
                            lblmessage.Text = pMsg + "<br />Error: " + ex.Message;
                            errBox2.Attributes["class"] = "alert alert-danger";
                            errBox2.Visible = true;
                        }
                    }

                    if (ViewState["GetwayType"].ToString() == "3")
                    {
                        // Type 3 records the payment with the "Registration" kind, then asks the
                        // SOAP service for an authority number.
                        PayOrderId = std.Insert_EPayments(SchoolID, "Registration", ViewState["WaitID"].ToString(), "", int.Parse(mdate.moneyToNumber(txtPayment.Text)), DateTime.Now.Date, "بانک: سامان\r\nقیمت محصول", "پرداخت اینترنتی پیش ثبت نام", int.Parse(ViewState["GetID"].ToString()));
                        std.SetNewGuestCookie(ViewState["NCode"].ToString(), SchoolID.ToString(), "yes", ViewState["WaitStdCode"].ToString(), "", "", ViewState["Amount"].ToString(), PayOrderId.ToString(), "", "", ViewState["WaitID"].ToString(), ddlGetWays.SelectedValue);
                        string conStr = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
                        SqlConnection con = new SqlConnection(conStr);
                        try
                        {
                            fenrera = new FENRERA.EShopServiceSoapClient();
                            long au = 0;
                            byte result = 0;
                            int amount = int.Parse(ViewState["Amount"].ToString());
                            string pCallbackPage = WebConfigurationManager.AppSettings["callbackPage"];
                            string pgwpage = WebConfigurationManager.AppSettings["pgwPage"];
                            fenrera.PinPaymentRequest(WebConfigurationManager.AppSettings["loginAccount"], amount, PayOrderId, pCallbackPage, ref au, ref result);
                            // Result 0 stores the authority in Session and redirects to the
                            // pgwPage setting with ?au=; any other result shows the matching
                            // PgwStatus name.
                            if (result == 0)
                            {
                                Session["authority"] = au.ToString();
                                Response.Redirect(pgwpage + "?au=" + au.ToString(), true);
                            }
                            else
                                lblmessage.Text = "Status : " + ((FENRERASolmedex.PgwStatus)result).ToString();
                        }
                        catch (SqlException)
                        {
                            lblmessage.Text = "خطاي پايگاه داده";
                        }
                        catch (Exception ex)
                        {
                            lblmessage.Text = "ERROR : " + ex.Message;
                        }
                        con.Close();
                    }

                    if (ViewState["GetwayType"].ToString() == "6") //Mellat2 v3
                    {
                        try
                        {
                            PayOrderId = std.Insert_EPayments(SchoolID, "WaitList", ViewState["WaitID"].ToString(), "", int.Parse(mdate.moneyToNumber(txtPayment.Text)), DateTime.Now.Date, "بانک: ملت ورژن 3\r\nقیمت محصول", "پرداخت اینترنتی پیش ثبت نام", int.Parse(ViewState["GetID"].ToString()));
                            std.SetNewGuestCookie(ViewState["NCode"].ToString(), SchoolID.ToString(), "yes", ViewState["WaitStdCode"].ToString(), "", "", ViewState["Amount"].ToString(), PayOrderId.ToString(), "", "", ViewState["WaitID"].ToString(), ddlGetWays.SelectedValue);

                            // The payment order id is also kept in Session, so it is still
                            // available on later requests.
                            Session["PayOrderId"] = PayOrderId;
                            mellatpayment.SetDefaultDate();
                            mellatpayment.SetDefaultTime();
                            HttpBrowserCapabilities browser = Request.Browser;
                            string agent = browser.Browser;
                            long amount = long.Parse(mdate.moneyToNumber(txtPayment.Text));
                            string askingCode = "YOUR_MELLAT_ASKING_CODE";
                            string ipLocal = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
                            string callBackUrl = MellatPayment.MellatcallbackPageGuestWait + "?OrderID=" + PayOrderId;
                            // The JSON body is built by joining strings; with amount 500000 and
                            // order 55 it holds "Amount":500000 under Payment and "OrderID": 55
                            // with "Action": "bpPayRequest" under BankParameter, plus the callback
                            // URL carrying the order id.
                            string postData = "" +
                                                    "{" +
                                                        "\"Payment\":" +
                                                             "{" +
                                                                "\"IP\": \"" + ipLocal + "\"," +
                                                                "\"Agent\": \"" + agent + "\"," +
                                                                "\"Amount\":" + amount + " ," +
                                                                "\"BankID\": 1 ," +
                                                                "\"AskingCode\": \"" + askingCode + "\"" +
                                                             "}," +
                                                        "\"BankParameter\":" +
                                                             "{" +
                                                                "\"PayRequest\":" +
                                                                            "{" +
                                                                               "\"AdditonalData\": \"\"," +
                                                                               "\"PayerID\" : null" +
                                                                            "}," +
                                                                "\"CallBackParam\": null," +
                                                                "\"OrderID\": " + PayOrderId + "," +
                                                                "\"Action\": \"bpPayRequest\"," +
                                                                "\"CallBackUrl\": \"" + callBackUrl + "\"" +
                                                                "}" +
                                                    "}";
                            // Posted to the Mellat2WebServ setting; GetResponse throws a
                            // WebException on an HTTP error status, which lands in the catch
                            // below.
                            var request = (HttpWebRequest)WebRequest.Create(Mellat2WebServ);
                            request.ContentType = "application/json; charset=utf-8";
                            request.Method = "POST";

                            using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                            {
                                streamWriter.Write(postData);
                                streamWriter.Flush();
                            }

                            var httpResponse = (HttpWebResponse)request.GetResponse();

                            using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                            {
                                var result = streamReader.ReadToEnd();
                                // The reply is mapped onto ResultMessage. An OrderID of 0 counts
                                // as failure; otherwise InsertKhcai links the payment id to that
                                // order id, and a non-blank RefID is posted from the browser.
                                var resultMessage = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultMessage>(result);
                                var orderID = resultMessage.OrderID;

                                if (orderID == 0)
                                {
                                    lblmessage.Text = "خطایی در پرداخت بوجود آمده است ";
                                    errBox2.Attributes["class"] = "alert alert-danger";
                                    errBox2.Visible = true;
                                }
                                else
                                {
                                    std.InsertKhcai(PayOrderId, orderID);

                                    if (resultMessage.RefID.Trim() != "")
                                        ClientScript.RegisterStartupScript(typeof(Page), "ClientScript", "<script language='javascript' type='text/javascript'> postRefId('" + resultMessage.RefID + "');</script> ", false);
                                    else
                                    {
                                        lblmessage.Text = "خطایی در پرداخت بوجود آمده است ";
                                        errBox2.Attributes["class"] = "alert alert-danger";
                                        errBox2.Visible = true;
                                    }
                                }

                                errBox2.Visible = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            lblmessage.Text = pMsg + "<br />Error: " + ex.Message;
                            errBox2.Attributes["class"] = "alert alert-danger";
                            errBox2.Visible = true;
                        }
                    }

                    if (ViewState["GetwayType"].ToString() == "7") //Pasargad
                    {
                        string MerchantID = "";
                        string Terminal = "";
                        string Pkey = "";
                        string callbackUrl = PasargadPayment.PasargadcallbackPageGuestWait;
                        string GetwayProps = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"]));
                        string[] Props = GetwayProps.Split('%');
                        foreach (string prop in Props)
                        {
                            // PrivateKey is cut at its first '=' so any later '=' inside the key
                            // text, such as base64 padding, is kept; the other keys use the last
                            // '='.
                            if (prop.IndexOf("TerminalCode") >= 0)
                                Terminal = prop.Substring(prop.LastIndexOf('=') + 1);
                            if (prop.IndexOf("MerchantCode") >= 0)
                                MerchantID = prop.Substring(prop.LastIndexOf('=') + 1);
                            if (prop.IndexOf("PrivateKey") >= 0)
                                Pkey = prop.Substring(prop.IndexOf('=') + 1);
                        }

                        try
                        {
                            // Reset before the insert, so a failed insert leaves 0 and not an
                            // earlier id.
                            PayOrderId = 0;
                            PayOrderId = std.Insert_EPayments(SchoolID, "WaitList", ViewState["WaitID"].ToString(), "", int.Parse(mdate.moneyToNumber(txtPayment.Text)), DateTime.Now.Date, "بانک: پاسارگاد\r\nقیمت محصول", "پرداخت اینترنتی پیش ثبت نام", int.Parse(ViewState["GetID"].ToString()));
                            std.SetNewGuestCookie(ViewState["NCode"].ToString(), SchoolID.ToString(), "yes", ViewState["WaitStdCode"].ToString(), "", "", ViewState["Amount"].ToString(), PayOrderId.ToString(), "", "", ViewState["WaitID"].ToString(), ddlGetWays.SelectedValue);
                            // Both stamps are local time in yyyy/MM/dd HH:mm:ss form and are part
                            // of the signed text, so the same strings must be posted below.
                            string utcDate = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                            string InvoiceDate = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");

                            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
                            rsa.FromXmlString(Pkey);
                            // The signed text is the fields joined by '#' with a '#' at each end;
                            // for merchant 100, terminal 200, order 55 and amount 500000 it is
                            // "#100#200#55#<date>#500000#<callback>#1003#<time>#". It is signed
                            // with RSA over SHA-1 and sent base64 encoded.
                            string data = "#"
                              + MerchantID + "#" + Terminal + "#" + PayOrderId.ToString() + "#" + InvoiceDate + "#" + ViewState["Amount"].ToString() + "#" + callbackUrl +
                              "#" + "1003" + "#" + utcDate + "#";
                            byte[] signedData = rsa.SignData(Encoding.UTF8.GetBytes(data), new SHA1CryptoServiceProvider());
                            string sign = Convert.ToBase64String(signedData);

                            // The form repeats each signed value as its own field, so any change
                            // to the signed text must be matched here.
                            var post = new DataPost();

                            post.Url = PasargadPayment.PepSite;
                            post.FormName = "form1";
                            post.Method = "post";

                            post.AddKey("merchantCode", MerchantID);
                            post.AddKey("terminalCode", Terminal);
                            post.AddKey("amount", ViewState["Amount"].ToString());
                            post.AddKey("redirectAddress", callbackUrl);
                            post.AddKey("invoiceNumber", PayOrderId.ToString());
                            post.AddKey("invoiceDate", InvoiceDate);
                            post.AddKey("action", "1003");
                            post.AddKey("sign", sign);
                            post.AddKey("timeStamp", utcDate);
                            post.Post();
                        }
                        catch (Exception ex)
                        {
                            lblmessage.Text = "Error: " + ex.Message;
                            lblmessage.Visible = true;
                        }
                    }

                    if (ViewState["GetwayType"].ToString() == "8")//Tejarat/Sepehr
                    {
                        string MerchantID = "";
                        string CallBackUrl = TejaratPayment.TejaratcallbackPageGuestWait;
                        string GetwayProps = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"]));
                        string[] Props = GetwayProps.Split('%');
                        foreach (string prop in Props)
                        {
                            if (prop.IndexOf("MerchantID") >= 0)
                                MerchantID = prop.Substring(prop.LastIndexOf('=') + 1);
                        }

                        try
                        {
                            PayOrderId = 0;
                            PayOrderId = std.Insert_EPayments(SchoolID, "WaitList", ViewState["WaitID"].ToString(), "", int.Parse(mdate.moneyToNumber(txtPayment.Text)), DateTime.Now.Date, "بانک: تجارت\r\nقیمت محصول", "پرداخت اینترنتی پیش ثبت نام", int.Parse(ViewState["GetID"].ToString()));
                            std.SetNewGuestCookie(ViewState["NCode"].ToString(), SchoolID.ToString(), "yes", ViewState["WaitStdCode"].ToString(), "", "", ViewState["Amount"].ToString(), PayOrderId.ToString(), "", "", ViewState["WaitID"].ToString(), ddlGetWays.SelectedValue);

                            // Only a created payment record gets a token. MakeToken gets the
                            // amount, merchant id, order id and callback URL, and the form posts
                            // just the token and merchant id; a record id of 0 or less does
                            // nothing.
                            if (PayOrderId > 0)
                            {
                                var tks = new TokensClient();
                                var tkresult = tks.MakeToken(ViewState["Amount"].ToString(),
                                                                  MerchantID,
                                                                  PayOrderId.ToString(),
                                                                  "", "",
                                                                  CallBackUrl, "پرداخت اینترنتی پیش ثبت نام");

                                var post = new DataPost();

                                post.Url = TejaratPayment.TejaratSite;
                                post.FormName = "form11";
                                post.Method = "post";
                                post.AddKey("token", tkresult.token);
                                post.AddKey("merchantId", MerchantID);

                                post.Post();
                            }
                        }
                        catch (Exception ex)
                        {
                            lblmessage.Text = "Error: " + ex.Message;
                            lblmessage.Visible = true;
                        }
                    }

                    if (ViewState["GetwayType"].ToString() == "9")//Melli (Sadad)
                    {
                        // The return URL is built from the current request's scheme and host plus
                        // /Guest/MelliCallbackWait.aspx.
                        MelliPaymentRequest PostParams = new MelliPaymentRequest();
                        if (Request.Url != null)
                            PostParams.ReturnUrl = String.Format("{0}://{1}/{2}/MelliCallbackWait.aspx", Request.Url.Scheme, Request.Url.Authority, "Guest");

                        string GetwayProps = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"]));
                        string[] Props = GetwayProps.Split('%');
                        foreach (string prop in Props)
                        {
                            if (prop.IndexOf("MerchantID") >= 0)
                                PostParams.MerchantId = prop.Substring(prop.LastIndexOf('=') + 1);
                            if (prop.IndexOf("TerminalID") >= 0)
                                PostParams.TerminalId = prop.Substring(prop.LastIndexOf('=') + 1);
                            // MerchantKey is cut at its first '=' so padding inside the key is
                            // kept; it must decode from base64 to a valid TripleDES key.
                            if (prop.IndexOf("MerchantKey") >= 0)
                                PostParams.MerchantKey = prop.Substring(prop.IndexOf('=') + 1);
                        }
                        try
                        {
                            PayOrderId = 0;
                            PayOrderId = std.Insert_EPayments(SchoolID, "WaitList", ViewState["WaitID"].ToString(), "", int.Parse(mdate.moneyToNumber(txtPayment.Text)), DateTime.Now.Date, "بانک: سداد\r\nقیمت محصول", "پرداخت اینترنتی پیش ثبت نام", int.Parse(ViewState["GetID"].ToString()));
                            std.SetNewGuestCookie(ViewState["NCode"].ToString(), SchoolID.ToString(), "yes", ViewState["WaitStdCode"].ToString(), "", "", ViewState["Amount"].ToString(), PayOrderId.ToString(), "", "", ViewState["WaitID"].ToString(), ddlGetWays.SelectedValue);

                            if (PayOrderId > 0)
                            {
                                PostParams.OrderId = PayOrderId.ToString();
                                PostParams.Amount = Convert.ToInt64(ViewState["Amount"]);
                                PostParams.LocalDateTime = DateTime.Now;
                                var enc = System.Text.Encoding.UTF8;
                                // The sign data is TripleDES in ECB mode with PKCS7 padding over
                                // "terminal;order;amount", for example "T1;55;500000", then base64
                                // encoded; the zero IV plays no part in ECB mode.
                                var PlainText = enc.GetBytes(string.Format("{0};{1};{2}", PostParams.TerminalId, PostParams.OrderId, PostParams.Amount.ToString()));
                                SymmetricAlgorithm mw = SymmetricAlgorithm.Create("TripleDes");
                                mw.Mode = CipherMode.ECB;
                                mw.Padding = PaddingMode.PKCS7;
                                var desEncrypter = mw.CreateEncryptor(Convert.FromBase64String(PostParams.MerchantKey), new byte[8]);
                                string signData = Convert.ToBase64String(desEncrypter.TransformFinalBlock(PlainText, 0, PlainText.Length));
                                PostParams.SignData = signData;

                                // The request object is serialized with Json.NET and posted.
                                // ResCode "0" stores the returned token on the payment record and
                                // redirects to the purchase page with it; any other code shows its
                                // Description.
                                var request = (HttpWebRequest)WebRequest.Create(String.Format("{0}/api/v0/Request/PaymentRequest", MelliPayment.SadadSite));
                                var postData = JsonConvert.SerializeObject(PostParams);
                                request.ContentType = "application/json; charset=utf-8";
                                request.Method = "POST";
                                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                                {
                                    streamWriter.Write(postData);
                                    streamWriter.Flush();
                                }

                                var httpResponse = (HttpWebResponse)request.GetResponse();

                                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                                {
                                    var result = streamReader.ReadToEnd();
                                    var JsonRes = JsonConvert.DeserializeObject<PayResultData>(result);
                                    if (JsonRes != null)
                                    {
                                        if (JsonRes.ResCode == "0")
                                        {
                                            std.Update_EPayments_Token(PayOrderId, JsonRes.Token);
                                            Response.Redirect(String.Format("{0}/Purchase/Index?token={1}", MelliPayment.SadadSite, JsonRes.Token));
                                        }
                                        else
                                        {
                                            lblmessage.Text = "Error: " + JsonRes.Description;
                                            lblmessage.Visible = true;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            lblmessage.Text = "Error: " + ex.Message;
                            lblmessage.Visible = true;
                        }
                    }
                }
                else
                {
                    // No payment was asked for, so both flags are "0" here.
                    Response.Redirect("Notify.aspx?st=" + Wid + "&wait=" + Wait_ID);
                    return;
                }
            }
            else
            {
                // The wait-list insert failed: Wid is "0" but Wait_ID stays "1".
                pMsg = "ثبت نام شما در دوره و کلاس انتخابی به دلیل بروز خطا انجام نشد!";
                Session["GuestMsg"] = pMsg;
                Response.Redirect("Notify.aspx?st=" + Wid + "&wait=" + Wait_ID);
            }
        }
    }
    /// <summary>
    /// Inserts the wait-list row for the student code, using the term, level and group from
    /// ViewState and a fresh WebID. It returns true only when the insert affects a row, and only
    /// then sends the notification email and stores WaitID and WaitWebID in ViewState; errors are
    /// shown in errBox2 and give false.
    /// </summary>
    protected bool RegInWaitList(string StdCode)
    {
        bool Result = false;
        Guid WaitWebID = Guid.NewGuid();
        // The id is taken from GetLastTableID before the insert and passed as @WaitID.
        WaitID = GetMinWaitID();
        Guid SchoolID = Guid.Parse(ViewState["SchoolID"].ToString());
        GetEPaymentTypeCode();
        DateTime currentTime = DateTime.Now.Date;
        string schlCode = std.GetSchlCodeBySchoolID(SchoolID);
        string conString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection MyConnection = new SqlConnection(conString);
        SqlCommand MyCommand;
        try
        {
            MyCommand = new SqlCommand("insert_WaitList", MyConnection);

            MyCommand.CommandType = CommandType.StoredProcedure;
            MyCommand.CommandTimeout = 0;
            MyCommand.Parameters.AddWithValue("@WaitID", WaitID);
            MyCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            MyCommand.Parameters.AddWithValue("@SchlCode", schlCode);
            MyCommand.Parameters.AddWithValue("@TermCode", ViewState["TermCode"]);
            MyCommand.Parameters.AddWithValue("@StdCode", StdCode);
            MyCommand.Parameters.AddWithValue("@LevelCode", ViewState["LevelID"]);
            MyCommand.Parameters.AddWithValue("@RegisterDate", currentTime);
            MyCommand.Parameters.AddWithValue("@Sent", 3);
            MyCommand.Parameters.AddWithValue("@GroupID", ViewState["GID"]);
            MyCommand.Parameters.AddWithValue("@Description", "پیش ثبت نام اینترنتی");
            // The row is created unpaid: no payment type, amount 0, no document number and not
            // confirmed.
            MyCommand.Parameters.AddWithValue("@PaymentTypeCode", DBNull.Value);
            MyCommand.Parameters.AddWithValue("@PaymentAmount", 0);
            MyCommand.Parameters.AddWithValue("@DocNumber", 0);
            MyCommand.Parameters.AddWithValue("@FromWeb", true);
            MyCommand.Parameters.AddWithValue("@ReferenceBank", "");
            MyCommand.Parameters.AddWithValue("@ConfirmPayment", false);
            MyCommand.Parameters.AddWithValue("@WebID", WaitWebID);
            MyConnection.Open();
            if (MyCommand.ExecuteNonQuery() > 0)
            {
                // LevelName is "" when no level handler set it, so the email then carries an empty
                // level name.
                std.SendWaitNotifyEmail(ViewState["LevelName"].ToString(), txtFName.Text.Trim() + " " + txtLName.Text.Trim());
                ViewState["WaitWebID"] = WaitWebID;
                Result = true;
                ViewState["WaitID"] = WaitID;
            }
            MyConnection.Close();
        }
        catch (SqlException ex)
        {
            lblmessage.Text = "خطاي پايگاه داده : " + ex.Message;
            errBox2.Attributes["class"] = "alert alert-success";
            errBox2.Visible = true;
        }
        catch (Exception ex)
        {
            lblmessage.Text = "خطا: " + ex.Message;
            errBox2.Attributes["class"] = "alert alert-success";
            errBox2.Visible = true;
        }
        MyConnection.Close();
        return Result;
    }
    /// <summary>
    /// Returns whatever GetLastTableID gives for WWaitList; the -1 start value is always
    /// overwritten.
    /// </summary>
    public int GetMinWaitID()
    {
        int Result = -1;
        Result = std.GetLastTableID("WWaitList");
        return Result;
    }
    /// <summary>
    /// Returns the first payment type code flagged EPayment for the school, or 0 when none exists
    /// or the query fails.
    /// </summary>
    public int GetEPaymentTypeCode()
    {
        Guid SchoolID = Guid.Parse(ViewState["SchoolID"].ToString());
        string conString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int Result = 0;
        SqlConnection MyConnection = new SqlConnection(conString);
        SqlCommand MyCommand = new SqlCommand("Select PeymentTypeCode From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) ", MyConnection);
        MyCommand.CommandType = CommandType.Text;
        MyCommand.CommandTimeout = 0;
        MyCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        try
        {
            MyConnection.Open();
            SqlDataReader dr = MyCommand.ExecuteReader();
            if (dr.Read())
            {
                Result = dr.GetInt32(0);
            }
            dr.Close();
        }
        catch { }
        finally
        {
            MyConnection.Close();
        }
        return Result;
    }
    /// <summary>
    /// Returns the Salary column of the level within the current school, or 0 when the level is
    /// missing or any error occurs, so such a level shows a fee of 0.
    /// </summary>
    private int GetLevelSalary(int LevelID)
    {
        int Result = 0;
        string conString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection MyConnection = new SqlConnection(conString);
        SqlCommand MyCommand = new SqlCommand("Select Salary From Levels where (SchoolID=@SchoolID) And (LevelID=@LevelID)", MyConnection);
        MyCommand.CommandType = CommandType.Text;
        MyCommand.CommandTimeout = 0;
        MyCommand.Parameters.AddWithValue("@LevelID", LevelID);
        MyCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            MyConnection.Open();
            SqlDataReader dr = MyCommand.ExecuteReader();
            if (dr.Read())
            {
                Result = Convert.ToInt32(dr.GetValue(0));
            }
            dr.Close();
        }
        catch { }
        finally
        {
            MyConnection.Close();
        }
        return Result;
    }
    /// <summary>
    /// Installs a process-wide certificate callback that accepts a server certificate only when
    /// SslPolicyErrors is None. It replaces any callback set before and applies to every later
    /// HTTPS request in the application domain.
    /// </summary>
    private void BypassCertificateError()
    {
        ServicePointManager.ServerCertificateValidationCallback = delegate(
        Object sender1,
        System.Security.Cryptography.X509Certificates.X509Certificate certificate,
        System.Security.Cryptography.X509Certificates.X509Chain chain,
        SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        };
    }
    /// <summary>
    /// Returns the first Account_ID from GetBankAccounts for the school, or 0 when there is no row
    /// or the call fails.
    /// </summary>
    public int GetAccountID()
    {
        string conString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int Result = 0;
        SqlConnection MyConnection = new SqlConnection(conString);
        SqlCommand MyCommand = new SqlCommand("GetBankAccounts", MyConnection);
        MyCommand.CommandType = CommandType.StoredProcedure;
        MyCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            MyConnection.Open();
            SqlDataReader dr = MyCommand.ExecuteReader();
            if (dr.Read())
            {
                Result = Convert.ToInt32(dr["Account_ID"]);
            }

            dr.Close();
        }
        catch { }
        finally
        {
            MyConnection.Close();
        }

        return Result;
    }
    /// <summary>
    /// Looks up one class by ViewState["ClassCode"] and selects its high group, group, term, level
    /// group and level, filling fee and names through the level handler. Setting SelectedValue to a
    /// value that is not in a list throws, and the catch blocks turn that into a FailureText
    /// message.
    /// </summary>
    public void LoadOneClasse()
    {
        errBox.Visible = false;
        int LevelID = 0;
        int LevelGrpID = 0;
        int TermCode = 0;
        Guid SchoolID = Guid.Parse(ViewState["SchoolID"].ToString());
        string conString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection MyConnection = new SqlConnection(conString);
        try
        {
            SqlCommand MyCommand = new SqlCommand("GetOneClassForRegisteration", MyConnection);
            MyCommand.CommandType = CommandType.StoredProcedure;
            MyCommand.CommandTimeout = 0;
            MyCommand.Parameters.AddWithValue("@PageNo", 1);
            MyCommand.Parameters.AddWithValue("@RowCount", 1);
            MyCommand.Parameters.AddWithValue("@ClassCode", ViewState["ClassCode"]);
            MyCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            MyConnection.Open();
            SqlDataReader dr = MyCommand.ExecuteReader();
            if (dr.Read())
            {
                LevelID = Convert.ToInt32(dr["LevelCode"]);
                LevelGrpID = Convert.ToInt32(dr["levelGrpID"]);
                ViewState["LevelGrpID"] = LevelGrpID;
                GetSchoolGetways();
                TermCode = Convert.ToInt32(dr["TermCode"]);
                // The high group is found from the level group; the high-group handler then
                // rebinds groups, level groups and levels before the exact values are selected.
                ViewState["HGID"] = std.GetHighGroupIDBylevelGroupID(LevelGrpID, SchoolID);
                ddlHighGroups.SelectedValue = ViewState["HGID"].ToString();
                ddlHighGroups_SelectedIndexChanged(null, null);
                ViewState["GID"] = std.GetTopGroupIDByHighGroupID(Convert.ToInt32(ViewState["HGID"]), SchoolID);
                ddlGroups.SelectedValue = ViewState["GID"].ToString();
                ddlTerms.SelectedValue = TermCode.ToString();
                ddlLevelGroup.SelectedValue = LevelGrpID.ToString();
                // Levels are rebound for the level group alone, with 0 in place of a high group
                // id.
                ddlLevel.DataSource = std.GetLevelsList(SchoolID,0, LevelGrpID, 0, false);
                ddlLevel.DataTextField = "LevelName";
                ddlLevel.DataValueField = "LevelID";
                ddlLevel.DataBind();
                if (ddlLevel.Items.Count > 0)
                {
                    ddlLevel.SelectedValue = LevelID.ToString();
                    // Runs the level handler to fill the fee, then stores LevelID as a string and
                    // prefixes the level name for the email.
                    ddlLevel_SelectedIndexChanged(ddlLevel, EventArgs.Empty);
                    ViewState["LevelID"] = LevelID.ToString();
                    ViewState["LevelName"] = "دوره: " + ddlLevel.SelectedItem.Text;
                }
            }
            dr.Close();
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
            MyConnection.Close();
        }
    }

    protected void Button1_Click(object sender, EventArgs e)
    {
        Wizard1.ActiveStepIndex = 1;
    }

    /// <summary>
    /// Saves each chosen repeater file under ~/StudentsFiles/&lt;school id without
    /// braces&gt;/&lt;student code&gt;_&lt;group id&gt;/ and records it with insertStudentFiles; it
    /// does nothing unless the student code, web id and group id are all in ViewState.
    /// </summary>
    protected void UploadDocuments()
    {
        if (ViewState["WaitStdCode"] == null || ViewState["StdWebID"] == null || ViewState["GID"] == null)
            return;
        string SchlID = (ViewState["SchoolID"].ToString()).Replace("{", "").Replace("}", "");
        string strPath = "~/StudentsFiles/" + SchlID + '/';

        string FolderName = ViewState["WaitStdCode"].ToString() + "_" + ViewState["GID"].ToString();
        string FullPath = strPath + FolderName;

        string strMapPath = Server.MapPath(FullPath);

        if (!System.IO.Directory.Exists(strMapPath))
        {
            System.IO.Directory.CreateDirectory(strMapPath);
        }
        if (!strMapPath.Trim().EndsWith(@"\"))
            strMapPath += @"\";
        int i = 1;
        foreach (RepeaterItem rptrItem in rptrFileTypes.Items)
        {
            HiddenField hFileTypeID = (HiddenField)rptrItem.FindControl("hFileTypeID");
            FileUpload fup = (FileUpload)rptrItem.FindControl("FileUpload1");
            Image dImage = (Image)rptrItem.FindControl("Image1");

            if (fup != null && hFileTypeID != null && fup.HasFile)
            {
                // A file that IsServerExecutable flags is skipped: it is neither saved nor
                // numbered.
                if (ClassAttachment.IsServerExecutable(fup.PostedFile.FileName))
                    continue;
                var extension = Path.GetExtension(fup.PostedFile.FileName);
                // The name is the GetNow stamp, student code, a running number and the original
                // extension; with code 1234, the second saved PDF ends in _1234_2.pdf. The counter
                // grows only for saved files.
                string filename = DateTimeFunctions.GetNow() + "_" + ViewState["WaitStdCode"].ToString() + "_" + i.ToString() + extension;
                fup.SaveAs(strMapPath + filename);
                Guid StdWebID = Guid.Parse(ViewState["StdWebID"].ToString());
                insertStudentFiles(ViewState["WaitStdCode"].ToString(), Convert.ToInt32(ViewState["GID"]), filename, Convert.ToInt32(hFileTypeID.Value), StdWebID);
                // After saving, the preview image shows the file and the upload control is hidden.
                dImage.ImageUrl = FullPath + "/" + filename;
                dImage.Visible = true;
                fup.Visible = false;
                i = i + 1;
            }
        }

    }
    /// <summary>
    /// Saves the picture as &lt;group id&gt;_&lt;student code&gt;.jpg in ~/StudentsPic/&lt;school
    /// id without braces&gt;/, whatever its extension was, then records that name on the student
    /// row; it needs the same three ViewState keys as UploadDocuments.
    /// </summary>
    protected void UploadStdPic()
    {
        if (ViewState["WaitStdCode"] == null || ViewState["StdWebID"] == null || ViewState["GID"] == null)
            return;

        string SchlID = (ViewState["SchoolID"].ToString()).Replace("{", "").Replace("}", "");
        string strPath = "~/StudentsPic/" + SchlID + '/';

        string FileName = ViewState["GID"].ToString() + "_" + ViewState["WaitStdCode"].ToString() + ".jpg";

        string strMapPath = Server.MapPath(strPath);

        if (!System.IO.Directory.Exists(strMapPath))
        {
            System.IO.Directory.CreateDirectory(strMapPath);
        }
        if (!strMapPath.Trim().EndsWith(@"\"))
            strMapPath += @"\";
        if (StdImgUploader.HasFile)
        {
            StdImgUploader.SaveAs(strMapPath + FileName);
            UpdateStudentPic(FileName);
            stdImg.ImageUrl = strPath + "/" + FileName;
            stdImg.Visible = true;
            StdImgUploader.Visible = false;
        }

    }
    /// <summary>
    /// Adds one file row for the student and group; a failure is shown in errBox2 and does not stop
    /// the other files.
    /// </summary>
    protected void insertStudentFiles(string stdCode, int GroupID, string filepath, int FileTypeID, Guid StdWebID)
    {
        string conString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection MyConnection = new SqlConnection(conString);
        SqlCommand MyCommand = new SqlCommand("InsertStudentFiles", MyConnection);
        MyCommand.CommandType = CommandType.StoredProcedure;
        MyCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        MyCommand.Parameters.AddWithValue("@GroupID", GroupID);
        MyCommand.Parameters.AddWithValue("@StdCode", stdCode);
        MyCommand.Parameters.AddWithValue("@FileName", filepath);
        MyCommand.Parameters.AddWithValue("@FileTypeID", FileTypeID);
        MyCommand.Parameters.AddWithValue("@StdWebID", StdWebID);
        try
        {
            MyConnection.Open();
            MyCommand.ExecuteNonQuery();
        }
        catch (Exception ex)
        {
            lblmessage.Text = "خطایی رخ داده است" + ex.Message;
            errBox2.Attributes["class"] = "alert alert-danger";
            errBox2.Visible = true;
        }
        finally
        {
            MyConnection.Close();
        }
    }
    /// <summary>
    /// Sets the Picture column of the student whose WebID is ViewState["StdWebID"] in this school;
    /// errors are swallowed.
    /// </summary>
    protected void UpdateStudentPic(string filename)
    {
        string conString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection MyConnection = new SqlConnection(conString);
        SqlCommand MyCommand = new SqlCommand("Update Students Set Picture=@Picture Where (WebID=@WebID) And (SchoolID=@SchoolID)", MyConnection);
        MyCommand.CommandType = CommandType.Text;
        MyCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        MyCommand.Parameters.AddWithValue("@WebID", ViewState["StdWebID"]);
        MyCommand.Parameters.AddWithValue("@Picture", filename);
        try
        {
            MyConnection.Open();
            MyCommand.ExecuteNonQuery();
        }
        catch { }
        finally
        {
            MyConnection.Close();
        }
    }
    protected void myClick(Object Sender, EventArgs e)
    { }
    /// <summary>
    /// Fails when no picture is chosen, when it is over 1,048,576 bytes (1 MB), or when its
    /// extension is not .jpg or .jpeg in any letter case. Each failure registers an alert, but both
    /// use the key "Alert", so a 2 MB .png fails both checks and only the first alert is kept.
    /// </summary>
    protected bool CheckPicFileType()
    {
        bool Result = true;
        if (!StdImgUploader.HasFile)
        {
            Result = false;
            return Result;
        }
        string FileName = StdImgUploader.FileName;
        int FileLength = StdImgUploader.PostedFile.ContentLength;
        string extension = Path.GetExtension(StdImgUploader.PostedFile.FileName);
        if (StdImgUploader.PostedFile != null && StdImgUploader.PostedFile.FileName != "")
        {
            if (StdImgUploader.PostedFile.ContentLength > 1048576)
            {
                Result = false;
                this.Page.ClientScript.RegisterClientScriptBlock(typeof(System.Web.UI.Page), "Alert", "alert('حجم فایل بیشتر از 1 مگابایت است')", true);
            }
            if (extension.ToUpper().Trim() != ".JPG" && extension.ToUpper().Trim() != ".JPEG")
            {
                Result = false;
                this.Page.ClientScript.RegisterClientScriptBlock(typeof(System.Web.UI.Page), "Alert", "alert('برای عکس خود لطفا فایل با پسوند .jpg انتخاب نمایید')", true);
            }
        }
        return Result;
    }
    /// <summary>
    /// Passes only when every chosen file is at most 1,048,576 bytes and every row whose hidden
    /// Required value is "1" has a file; rows with no FileUpload1 control are skipped.
    /// </summary>
    protected bool CheckOtherFileType()
    {
        bool Result = true;
        foreach (RepeaterItem rptrItem in rptrFileTypes.Items)
        {
            FileUpload fup = (FileUpload)rptrItem.FindControl("FileUpload1");
            HiddenField hRequired = (HiddenField)rptrItem.FindControl("Required");
            if (fup != null)
            {
                if (fup.HasFile)
                {
                    string FileName = fup.FileName;
                    int FileLength = fup.PostedFile.ContentLength;
                    string extension = Path.GetExtension(fup.PostedFile.FileName);
                    if (fup.PostedFile != null && fup.PostedFile.FileName != "")
                    {
                        if (fup.PostedFile.ContentLength > 1048576)
                        {
                            Result = false;
                        }
                    }
                }
                else
                {
                    if (hRequired != null && hRequired.Value == "1")
                    {
                        Result = false;
                    }
                }
            }
        }
        return Result;
    }

    /// <summary>
    /// The chosen partner becomes the Agency_Ref passed to insertStudents2; with nothing selected
    /// it becomes null.
    /// </summary>
    protected void ddlPartner_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlPartner.SelectedIndex > -1)
        {
            ViewState["Agency_Ref"] = ddlPartner.SelectedValue;
        }
        else
            ViewState["Agency_Ref"] = null;
    }
    /// <summary>
    /// Agency_Ref is reset to "" first, so a group with no partners passes an empty string. More
    /// than one partner shows the dropdown and preselects the first; exactly one is used directly
    /// without the dropdown; none clears and hides it.
    /// </summary>
    protected void LoadGroupPartner()
    {
        if (ViewState["GID"] != null)
        {
            ViewState["Agency_Ref"] = "";
            DataSet ds = std.GetGroupPartners(Guid.Parse(ViewState["SchoolID"].ToString()), Convert.ToInt32(ViewState["GID"]));
            if (!IsEmpty(ds))
            {
                if (ds.Tables[0].Rows.Count > 1)
                {
                    pnlPartner.Visible = true;
                    ddlPartner.DataTextField = "Customer_Name";
                    ddlPartner.DataValueField = "Agency_Ref";
                    ddlPartner.DataSource = ds;
                    ddlPartner.DataBind();
                    if (ddlPartner.Items.Count > 0)
                        ViewState["Agency_Ref"] = ddlPartner.Items[0].Value;

                }
                else
                {
                    ViewState["Agency_Ref"] = ds.Tables[0].Rows[0]["Agency_Ref"];
                }
            }
            else
            {
                ddlPartner.Items.Clear();
                pnlPartner.Visible = false;
            }
        }
    }
    #region lagacy
    /// <summary>
    /// Returns true when no table in the set has rows, including a set with no tables at all.
    /// </summary>
    private bool IsEmpty(DataSet dataSet)
    {
        foreach (DataTable dt in dataSet.Tables)
        {
            if (dt.Rows.Count != 0)
                return false;
        }
        return true;
    }
    #endregion

    /// <summary>
    /// Static values are read once per application domain when the class is first used, so later
    /// changes to appSettings do not reach these fields.
    /// </summary>
    public static readonly string MellatActive = System.Configuration.ConfigurationManager.AppSettings["Mellat"];
    public static readonly string Mellat2Active = System.Configuration.ConfigurationManager.AppSettings["Mellat2"];
    /// <summary>
    /// Endpoint that the type 6 branch posts its JSON request to.
    /// </summary>
    public static readonly string Mellat2WebServ = System.Configuration.ConfigurationManager.AppSettings["Mellat2WebServ"];
    public static readonly string ParsianActive = System.Configuration.ConfigurationManager.AppSettings["Parsian"];
    public static readonly string PgwSite = System.Configuration.ConfigurationManager.AppSettings["PgwSite"];
    public static readonly string SamanActive = System.Configuration.ConfigurationManager.AppSettings["Saman"];
    public static readonly string PgwSEP = System.Configuration.ConfigurationManager.AppSettings["PgwSEP"];
    public static readonly string PgwSAD = System.Configuration.ConfigurationManager.AppSettings["PgwSAD"];
    #region ModelClass
    public class RootReqPayment
    {
        public Payment payment { get; set; }
        public MellatBank bankparameter { get; set; }
    }
    /// <summary>
    /// Shape of the type 6 service reply: an OrderID of 0 means failure, and RefID is passed to
    /// postRefId.
    /// </summary>
    public class ResultMessage
    {
        public long OrderID { get; set; }
        public string Messages { get; set; }
        public string RefID { get; set; }
    }
    #endregion
}
