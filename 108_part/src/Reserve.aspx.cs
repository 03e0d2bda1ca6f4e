/*
 * Lets a logged-in student add themselves to a school's waiting list for a level in an open term.
 * Page_Load checks the student cookie and page access and copies the national code and school ID
 * into ViewState. On first load it fills the term, level-group and level lists, preselecting
 * entries from query-string values. Choosing a level group or level looks up that level's salary
 * and shows it beside a minimum amount derived from the school's wait percentage, which
 * GetSchoolRegSetting keeps in ViewState. btnReg_Click gathers IDs and student fields, inserts the
 * wait-list row, then either redirects to electronic payment keyed by a fresh WebID or shows a
 * confirmation.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.Win32;

public partial class Students_Reserve : System.Web.UI.Page
{
    SendMessage mail = new SendMessage();
    Students std = new Students();
    MyDate mdate = new MyDate();
    private int Sent = 3;
    /// <summary>
    /// These four are filled by btnReg_Click on each click; a new page instance serves every
    /// request, so they carry nothing between postbacks.
    /// </summary>
    private int WaitID;
    private string SchlCode;
    private int PeymentTypeCode;
    private System.DateTime RegisterDate;

    protected void Page_Load(object sender, EventArgs e)
    {
        int HGrpID = 0;
        int GrpID = 0;
        int GroupID = 0;
        string NumCode = "";

        // The checks run in this order so each one can rely on the last: first the cookie must
        // exist, then both keys, and only then is ToString called on them.
        if (Request.Cookies["StdCookie"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }
        if (Request.Cookies["StdCookie"]["NCode"] == null || Request.Cookies["StdCookie"]["SchoolID"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }
        if (Request.Cookies["StdCookie"]["NCode"].ToString() == "" || Request.Cookies["StdCookie"]["SchoolID"].ToString() == "")
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }

        // Page_Load copies these on every request, postbacks included, so the event handlers can
        // read them from ViewState.
        ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
        ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();
        // new Guid throws a FormatException if the SchoolID cookie value is not a valid GUID.
        Guid SchoolID = new Guid(ViewState["SchoolID"].ToString());

        if (!std.StudentAccessPage(SchoolID, 28))
        {
            Response.Redirect("~/Students/AccessDenied.aspx");
            return;
        }
        // The query-string values tcode, lgp and lid preselect the term, level group and level.
        // Each is kept only when present and non-empty.
        if (!Page.IsPostBack)
        {            
            if (Request.QueryString["tcode"] != null && Request.QueryString["tcode"] != "")
            {
                ViewState["TermCode"] = Request.QueryString["tcode"];               
            }
            if (Request.QueryString["lgp"] != null && Request.QueryString["lgp"] != "")
            {               
                ViewState["LevelGrpID"] = Request.QueryString["lgp"];
            }
            if (Request.QueryString["lid"] != null && Request.QueryString["lid"] != "")
            {               
                ViewState["LevelCode"] = Request.QueryString["lid"];
            }
            
            // Must run before any salary is shown, because the minimum amount reads WaitPercent
            // from ViewState; it runs only on first load and ViewState keeps the value across
            // postbacks.
            GetSchoolRegSetting();

            lblMessage.Visible = false;
            lblCurrTerm.Text = GetCurrentTermName();

            // The term list has to be bound before SelectedValue is set. A tcode that matches no
            // open term makes that assignment throw.
            GetOpenTerms();
            if (ViewState["TermCode"] != null)
            {
                cmbTerm.SelectedValue = ViewState["TermCode"].ToString();
                lblTermName.Text = cmbTerm.SelectedItem.Text;
            }

            // Fills NumCode and the group IDs through ref parameters. HGID and GID are kept so the
            // level-group handler can rebuild the level list on postback.
            std.GetStdFieldsByMelliCode(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), ref NumCode, ref HGrpID, ref GrpID, ref GroupID);
            ViewState["HGID"] = HGrpID;
            ViewState["GID"] = GrpID;
            ViewState["SCode"] = NumCode;

            cmbLevelGroups.DataSource = std.GetLevelGroupsList(SchoolID, HGrpID, 0, false, false);
            cmbLevelGroups.DataTextField = "LevelGrpName";
            cmbLevelGroups.DataValueField = "LevelGrpID";
            cmbLevelGroups.DataBind();
            // Levels are bound only when the query string named a level group. Without lgp the
            // level list stays empty until the user picks a group.
            if (cmbLevelGroups.Items.Count > 0 && ViewState["LevelGrpID"] != null)
            {
                cmbLevelGroups.SelectedValue = ViewState["LevelGrpID"].ToString();
                lblLevelGrpName.Text = cmbLevelGroups.SelectedItem.Text;

                int LevelGrpID = Convert.ToInt32(cmbLevelGroups.SelectedValue);

                cmbLevel.DataSource = std.GetLevelsList(SchoolID, HGrpID, LevelGrpID, 0, null);
                cmbLevel.DataTextField = "LevelName";
                cmbLevel.DataValueField = "LevelID";
                cmbLevel.DataBind();
                if (cmbLevel.Items.Count > 0)
                {
                    if (ViewState["LevelCode"] != null)
                    {
                        cmbLevel.SelectedValue = ViewState["LevelCode"].ToString();
                        lblLevelName.Text = cmbLevel.SelectedItem.Text;

                        int LevelID = Convert.ToInt32(cmbLevel.SelectedValue);
                        int Salary = GetLevelSalary(LevelID);
                        txtSalary.Text = mdate.numberToMoney(Salary.ToString(), true);

                        int MinSalary = 0;
                        if (ViewState["WaitPercent"] != null && Convert.ToInt32(ViewState["WaitPercent"]) > 0)
                        {
                            // The cast to long keeps the multiplication from overflowing int
                            // before the division. For example, salary 1,500,000 with WaitPercent
                            // 20 gives 1,500,000 × 20 / 100 = 300,000.
                            MinSalary = (int)((long)Salary * Convert.ToInt32(ViewState["WaitPercent"]) / 100);
                        }
                        lblMinSalary.Text = mdate.numberToMoney(MinSalary.ToString(), true);
                    }
                }
                else 
                {
                    txtSalary.Text = "0";
                    lblMinSalary.Text = "0";
                }
            }
        }
    }
    /// <summary>
    /// Reads the school's registration settings and keeps only WaitPercent. When no row comes back,
    /// WaitPercent stays unset and every minimum amount shows 0. Errors are written to FailureText
    /// instead of being thrown.
    /// </summary>
    protected void GetSchoolRegSetting()
    {
        string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(ConnectionString);
        try
        {
            SqlCommand Command = new SqlCommand("GetSchoolRegSettings", myConnection);
            Command.CommandType = CommandType.StoredProcedure;
            Command.CommandTimeout = 0;
            Command.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            myConnection.Open();
            SqlDataReader myReader = Command.ExecuteReader();
            if (myReader.Read())
            {
                ViewState["WaitPercent"] = Convert.ToInt32(myReader["WaitPercent"].ToString());
            }
            myReader.Close();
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
            myConnection.Close();
        }
    }
    /// <summary>
    /// Gets the current term code for the school, then asks the GetCurrentTermName procedure for
    /// its name. It returns an empty string when no row comes back or any error occurs.
    /// </summary>
    public string GetCurrentTermName()
    {
        Guid SchoolID = new Guid(ViewState["SchoolID"].ToString());
        int TermCode = std.GetCurrentTermCode(SchoolID);

        String ret = "";
        string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(ConnectionString);
        SqlCommand Command = new SqlCommand("GetCurrentTermName", myConnection);

        Command.CommandType = CommandType.StoredProcedure;
        Command.CommandTimeout = 0;
        Command.Parameters.AddWithValue("@TermCode", TermCode);
        Command.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            myConnection.Open();

            SqlDataReader myReader = Command.ExecuteReader();
            if (myReader.Read())
            {
                ret = myReader.GetString(0);
            }
            myReader.Close();
        }
        catch
        {
        }
        finally
        {
            myConnection.Close();
        }
        return ret;
    }
    /// <summary>
    /// Rebuilding the level list selects its first item, so the salary shown is for
    /// cmbLevel.Items[0]. When the group has no levels, both amounts are reset to 0.
    /// </summary>
    protected void cmbLevelGroups_SelectedIndexChanged(object sender, EventArgs e)
    {
        int LevelGrpID = Convert.ToInt32(cmbLevelGroups.SelectedValue);
        Guid SchoolID = new Guid(ViewState["SchoolID"].ToString());
        // HGID was stored in ViewState on first load, because the ref results of
        // GetStdFieldsByMelliCode are not kept across postbacks.
        cmbLevel.DataSource = std.GetLevelsList(SchoolID, Convert.ToInt32(ViewState["HGID"].ToString()), LevelGrpID, 0, null);
        cmbLevel.DataTextField = "LevelName";
        cmbLevel.DataValueField = "LevelID";
        cmbLevel.DataBind();
        if (cmbLevel.Items.Count > 0)
        {
            int LevelID = Convert.ToInt32(cmbLevel.Items[0].Value);
            int Salary = GetLevelSalary(LevelID);
            txtSalary.Text = mdate.numberToMoney(Salary.ToString(), true);

            int MinSalary = 0;
            if (ViewState["WaitPercent"] != null && Convert.ToInt32(ViewState["WaitPercent"]) > 0)
            {
                MinSalary = (int)((long)Salary * Convert.ToInt32(ViewState["WaitPercent"]) / 100);
            }
            lblMinSalary.Text = mdate.numberToMoney(MinSalary.ToString(), true);
        }
        else
        {
            txtSalary.Text = "0";
            lblMinSalary.Text = "0";
        }
    }
    /// <summary>
    /// Reads the Salary column of the level row for this school and level. It returns 0 when no row
    /// matches or when anything fails. A NULL salary makes Convert.ToInt32 throw
    /// InvalidCastException, which the empty catch swallows, so the result is again 0.
    /// </summary>
    private int GetLevelSalary(int LevelID)
    {
        int Salary = 0;
        string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(ConnectionString);
        SqlCommand myCommand = new SqlCommand("Select Salary From Levels where (SchoolID=@SchoolID) And (LevelID=@LevelID)", myConnection);
        myCommand.CommandType = CommandType.Text;
        myCommand.CommandTimeout = 0;
        myCommand.Parameters.AddWithValue("@LevelID", LevelID);
        myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            myConnection.Open();

            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                Salary = Convert.ToInt32(myReader.GetValue(0));
            }
            myReader.Close();
        }
        catch
        {
        }
        finally
        {
            myConnection.Close();
        }
        return Salary;
    }
    /// <summary>
    /// SelectedIndex is -1 only when the list has no items; in that case both amounts are set to 0.
    /// </summary>
    protected void cmbLevel_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (cmbLevel.SelectedIndex > -1)
        {
            int LevelID = Convert.ToInt32(cmbLevel.SelectedValue);
            int Salary = GetLevelSalary(LevelID);
            txtSalary.Text = mdate.numberToMoney(Salary.ToString(), true);

            int MinSalary = 0;
            if (ViewState["WaitPercent"] != null && Convert.ToInt32(ViewState["WaitPercent"]) > 0)
            {
                MinSalary = (int)((long)Salary * Convert.ToInt32(ViewState["WaitPercent"]) / 100);
            }
            lblMinSalary.Text = mdate.numberToMoney(MinSalary.ToString(), true);
        }
        else
        {
            txtSalary.Text = "0";
            lblMinSalary.Text = "0";
        }
    }
    /// <summary>
    /// Builds and inserts one wait-list row for the selected term and level. Only a positive
    /// affected-row count counts as success; otherwise no email, redirect or message follows.
    /// </summary>
    protected void btnReg_Click(object sender, EventArgs e)
    {
        // A new GUID for each click; the insert stores it, and the payment redirect passes it so
        // that page can find this row.
        System.Guid WebID = System.Guid.NewGuid();
        int HGrpID = 0;
        int GrpID = 0;
        int GroupID = 0;
        string NumCode = "";

        // GetMinWaitID returns a value of -1 or lower, and the row gets one below it. Examples: an
        // empty table gives -1 and the row gets -2; a smallest existing ID of -5 gives -6; a
        // smallest ID of 7 is clamped to 0 and the row gets -1.
        WaitID = GetMinWaitID();
        PeymentTypeCode = GetEPaymentTypeCode();
        RegisterDate = System.DateTime.Now.Date;
        SchlCode = std.GetSchlCodeBySchoolID(System.Guid.Parse(ViewState["SchoolID"].ToString()));
        // The student fields are read again here instead of from ViewState; GrpID becomes @GroupID
        // and NumCode becomes @StdCode.
        std.GetStdFieldsByMelliCode(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), ref NumCode, ref HGrpID, ref GrpID, ref GroupID);

        string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(ConnectionString);
        SqlCommand myCommand;
        try
        {
            myCommand = new SqlCommand("insert_WaitList", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@WaitID", WaitID - 1);
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            myCommand.Parameters.AddWithValue("@SchlCode", SchlCode);
            myCommand.Parameters.AddWithValue("@TermCode", cmbTerm.SelectedValue);
            myCommand.Parameters.AddWithValue("@StdCode", NumCode);
            myCommand.Parameters.AddWithValue("@LevelCode", cmbLevel.SelectedValue);
            myCommand.Parameters.AddWithValue("@RegisterDate", RegisterDate);
            myCommand.Parameters.AddWithValue("@Sent", Sent);
            myCommand.Parameters.AddWithValue("@GroupID", GrpID);
            myCommand.Parameters.AddWithValue("@Description", "");
            // The row starts unpaid: no payment type, zero amount and document number, an empty
            // bank reference, and ConfirmPayment set to false.
            myCommand.Parameters.AddWithValue("@PaymentTypeCode", DBNull.Value);
            myCommand.Parameters.AddWithValue("@PaymentAmount", 0);
            myCommand.Parameters.AddWithValue("@DocNumber", 0);
            myCommand.Parameters.AddWithValue("@FromWeb", true);
            myCommand.Parameters.AddWithValue("@ReferenceBank", "");
            myCommand.Parameters.AddWithValue("@ConfirmPayment", false);
            myCommand.Parameters.AddWithValue("@WebID", WebID);

            myConnection.Open();
            if (myCommand.ExecuteNonQuery() > 0)
            {
                std.SendWaitNotifyEmail(cmbLevel.Text, std.GetStudentFullName(ViewState["NCode"].ToString()));

                // The payment redirect happens only when the PayActive app setting equals this
                // exact string; any other value, or a missing setting, shows the green
                // confirmation instead.
                if (WebConfigurationManager.AppSettings["PayActive"] == "2372")
                {
                    // Passing false to Redirect does not end the request, so the code below still
                    // runs and closes the connection.
                    Response.Redirect("~/Students/EPaymentWait.aspx?WebID=" + WebID.ToString() + "&Acc_Ref=" + GetAccountID().ToString(), false);
                }
                else 
                {
                    lblMessage.ForeColor = System.Drawing.Color.Green;
                    lblMessage.Text = "پیش ثبت نام شما بطور موقت انجام شد و منتظر تایید است";
                    lblMessage.Visible = true;
                }
            }
            myConnection.Close();
        }
        catch (SqlException ex)
        {
            lblMessage.ForeColor = System.Drawing.Color.Red;
            lblMessage.Text = "خطاي پايگاه داده : " + ex.Message;
            lblMessage.Visible = true;
        }
        catch (Exception error)
        {
            lblMessage.ForeColor = System.Drawing.Color.Red;
            lblMessage.Text = "خطا: " + error.Message;
            lblMessage.Visible = true;
        }
        myConnection.Close();
    }
    /// <summary>
    /// Returns the smallest WaitID in the whole table, with no school filter, or -1 when the table
    /// is empty. Any positive minimum is turned into 0, so the caller always gets 0 or a negative
    /// value. Errors also give 0.
    /// </summary>
    public int GetMinWaitID()
    {
        String ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int ret = 0;
        SqlConnection myConnection = new SqlConnection(ConnectionString);
        SqlCommand myCommand = new SqlCommand("Select IsNull(Min(WaitID),-1) as MaxWaitID From WaitList ", myConnection);
        myCommand.CommandType = CommandType.Text;
        myCommand.CommandTimeout = 0;
        try
        {
            myConnection.Open();

            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                // GetInt32 needs the column to be an int; any other type throws, and the empty
                // catch turns that into a return of 0.
                ret = myReader.GetInt32(0);
                if (ret > 0)
                {
                    ret = 0;
                }
            }
            myReader.Close();
        }
        catch
        {
        }
        finally
        {
            myConnection.Close();
        }
        return ret;
    }
    /// <summary>
    /// Returns the code of the first payment type flagged for electronic payment for this school,
    /// or 0 when there is none or the query fails.
    /// </summary>
    public int GetEPaymentTypeCode()
    {
        String ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int ret = 0;
        SqlConnection myConnection = new SqlConnection(ConnectionString);
        SqlCommand myCommand = new SqlCommand("Select PeymentTypeCode From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) ", myConnection);
        myCommand.CommandType = CommandType.Text;
        myCommand.CommandTimeout = 0;
        myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            myConnection.Open();

            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                ret = myReader.GetInt32(0);
            }
            myReader.Close();
        }
        catch
        {
        }
        finally
        {
            myConnection.Close();
        }
        return ret;
    }
    /// <summary>
    /// Returns Account_ID from the first row of GetBankAccounts for this school, which btnReg_Click
    /// passes on as Acc_Ref. It gives 0 when there are no accounts or any error occurs.
    /// </summary>
    public int GetAccountID()
    {
        String ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int ret = 0;
        SqlConnection myConnection = new SqlConnection(ConnectionString);
        SqlCommand myCommand = new SqlCommand("GetBankAccounts", myConnection);
        myCommand.CommandTimeout = 0;
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

        try
        {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                ret = Convert.ToInt32(myReader["Account_ID"]);
            }
            myReader.Close();
        }
        catch
        {
        }
        finally
        {
            myConnection.Close();
        }
        return ret;
    }
    protected void GetOpenTerms()
    {
        string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(ConnectionString);
        try
        {
            SqlCommand MyCommand = new SqlCommand("GetOpenTerms", myConnection);
            MyCommand.CommandType = CommandType.StoredProcedure;
            MyCommand.CommandTimeout = 0;
            MyCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            MyCommand.Parameters.AddWithValue("@RegORExam", 0);

            myConnection.Open();

            SqlDataReader myReader = MyCommand.ExecuteReader();
            // The reader is bound directly as the data source, so DataBind must finish before the
            // reader and connection are closed. On failure the list stays empty and the message
            // goes to FailureText.
            cmbTerm.DataSource = myReader;
            cmbTerm.DataTextField = "TermName";
            cmbTerm.DataValueField = "TermCode";
            cmbTerm.DataBind();
            myReader.Close();

        }
        catch (SqlException ex)
        {
            FailureText.Text = "خطای پایگاه داده " + ex.Message;
            return;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
            return;
        }
        finally
        {
            myConnection.Close();
        }
    }
}
