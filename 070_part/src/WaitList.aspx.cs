/*
 * Lets a logged-in student add a wait-list entry for a level in an open term, and pay for or
 * delete the entries they already have. Page_Load checks the student cookie and page access on
 * every request. On the first request it fills the wait-list repeater, the term list and the
 * level-group and level lists. On every request it recomputes the selected level's fee and minimum
 * payment, and the two list-change handlers repeat the same calculation: read the level's salary,
 * get the percentages from MyWebSite, store them in ViewState, then work out the minimum.
 * btnReg_Click inserts a row tagged with a new Guid and then either redirects to electronic
 * payment or reloads the list. Repeater1_ItemCommand handles the pay and delete buttons on each
 * row.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Net.Mail;

public partial class Students_WaitList : System.Web.UI.Page
{
    SendMessage mail = new SendMessage();
    private Students std = new Students();
    private MyDate mdate = new MyDate();
    private int Sent = 3;
    /// <summary>
    /// Set at the start of each registration click, since a new page object handles each request
    /// and instance fields do not carry over between postbacks.
    /// </summary>
    private int WaitID;
    private string SchlCode;
    private int PeymentTypeCode;
    private DateTime RegisterDate;

    #region Event Handlers

    protected void Page_Load(object sender, EventArgs e)
    {
        // Filled through ref by GetStdFieldsByMelliCode, and saved to ViewState so the change
        // handlers can filter levels by HGID.
        int HGID = 0, GID = 0, CustomerID = 0;
        string StdCode = "";

        // The three checks go from a missing cookie, to missing keys, to empty values, so the
        // ToString calls below never run on null.
        if (Request.Cookies["StdCookie"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }
        if ((Request.Cookies["StdCookie"]["NCode"] == null) || (Request.Cookies["StdCookie"]["SchoolID"] == null))
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }
        if ((Request.Cookies["StdCookie"]["NCode"].ToString() == "") || (Request.Cookies["StdCookie"]["SchoolID"].ToString() == ""))
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }

        // Copied on every request, postbacks included, so the handlers below can read NCode and
        // SchoolID from ViewState.
        ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
        ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();
        // The Guid constructor throws FormatException when the cookie value is not in Guid format.
        Guid SchoolID = new Guid(ViewState["SchoolID"].ToString());

        // Access is checked on every request, not only the first, so a postback cannot skip the
        // page-permission check.
        if (!std.StudentAccessPage(SchoolID,11))
        {
            Response.Redirect("~/Students/AccessDenied.aspx");
            return;
        }

        // On postback the lists, labels and repeater keep their contents through ViewState, so
        // they are filled only once here.
        if (!Page.IsPostBack)
        {
            // Sets ViewState WaitPercent from the school settings, but the fee block below
            // replaces it whenever at least one level is listed.
            GetSchoolRegSetting();
            ViewState["BPMLogo"] = System.Web.Configuration.WebConfigurationManager.AppSettings["BPMLogo"];
            if (ViewState["BPMLogo"] != null)
            {
                // The logo is shown only when the setting is exactly "1", and is hidden when the
                // setting is missing.
                bpm.Visible = (ViewState["BPMLogo"].ToString() == "1");
            }
            else
            {
                bpm.Visible = false;
            }

            lblMessage.Visible = false;
            LoadWaitLevels(ViewState["NCode"].ToString());
            lblCurrTerm.Text = GetCurrentTermName();
            GetOpenTerms();
            std.GetStdFieldsByMelliCode(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), ref StdCode, ref HGID, ref GID, ref CustomerID);
            ViewState["HGID"] = HGID;
            ViewState["GID"] = GID;
            ViewState["SCode"] = StdCode;
            // Level groups are filtered by the student's HGID, which GetStdFieldsByMelliCode
            // returned just above.
            cmbLevelGroups.DataSource = std.GetLevelGroupsList(SchoolID, HGID, 0, false, false);
            cmbLevelGroups.DataTextField = "LevelGrpName";
            cmbLevelGroups.DataValueField = "LevelGrpID";
            cmbLevelGroups.DataBind();
            // Only the first group's levels are loaded here; a later choice of group reloads the
            // levels through cmbLevelGroups_SelectedIndexChanged.
            if (cmbLevelGroups.Items.Count > 0)
            {
                int LevelGrpID = Convert.ToInt32(cmbLevelGroups.Items[0].Value);
                cmbLevel.DataSource = std.GetLevelsList(SchoolID, HGID, LevelGrpID, 0, false);
                cmbLevel.DataTextField = "LevelName";
                cmbLevel.DataValueField="LevelID";
                cmbLevel.DataBind();
            }
        }
        // Runs on every request before any change event, so the fee shown always follows the level
        // currently posted; a change handler then recomputes it for the new selection.
        if (cmbLevel.Items.Count > 0)
        {
            MyWebSite myWebSite = new MyWebSite();
            int LevelID = Convert.ToInt32(cmbLevel.SelectedValue);
            int LSalary = GetLevelSalary(LevelID);
            txtSalary.Text = mdate.numberToMoney(LSalary.ToString(), true);
            int RegPercent = 0, WaitPercent = 0;
            myWebSite.GetForcePaymentPercent(ViewState["SchoolID"].ToString(), LSalary, ref RegPercent, ref WaitPercent);
            ViewState["RegPercent"] = RegPercent;
            ViewState["WaitPercent"] = WaitPercent;
            int FSalary = 0;

            // A percentage of zero or less leaves the minimum at 0.
            if ((ViewState["WaitPercent"] != null) && (Convert.ToInt32(ViewState["WaitPercent"]) > 0))
            {
                // The product is done in long to avoid int overflow, and the division truncates.
                // Example: salary 1,500,000 at 20 gives 30,000,000 / 100 = 300,000; salary 999 at
                // 15 gives 14,985 / 100 = 149.
                FSalary = (int)((long)LSalary * Convert.ToInt32(ViewState["WaitPercent"]) / 100);
            }
            lblMinSalary.Text = mdate.numberToMoney(FSalary.ToString(),true);
        }
        else
        {
            txtSalary.Text = "0";
            lblMinSalary.Text = "0";
        }

    }


    /// <summary>
    /// Reads the first row of GetSchoolRegSettings for this school. Any failure, including an empty
    /// WaitPercent value that cannot be parsed, is shown in FailureText instead of being thrown.
    /// </summary>
    protected void GetSchoolRegSetting()
    {
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection cnnItems = new SqlConnection(connectionString);
        try
        {
            SqlCommand cmdLItems = new SqlCommand("GetSchoolRegSettings", cnnItems);
            cmdLItems.CommandType = CommandType.StoredProcedure;
            // A CommandTimeout of 0 lets the command wait with no time limit.
            cmdLItems.CommandTimeout = 0;
            cmdLItems.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cnnItems.Open();
            SqlDataReader drItems = cmdLItems.ExecuteReader();
            if (drItems.Read())
            {
                ViewState["WaitPercent"] = Convert.ToInt32(drItems["WaitPercent"].ToString());
            }
            drItems.Close();
        }
        catch (SqlException exp)
        {
            FailureText.Text = "خطای پایگاه داده" + exp.Message;
        }
        catch (Exception exp)
        {
            FailureText.Text = exp.Message;
        }
        finally
        {
            // The finally block closes the connection on both the success path and the error path.
            cnnItems.Close();
        }
    }

    /// <summary>
    /// Binds every wait-list row for this student and school to Repeater1, passing DBNull for
    /// WebID; errors go to FailureText and leave the repeater as it was.
    /// </summary>
    public void LoadWaitLevels(String NCode)
    {
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection cnnItems = new SqlConnection(connectionString);
        try
        {
            SqlCommand cmdLItems = new SqlCommand("GetStudentWaitList", cnnItems);
            cmdLItems.CommandType = CommandType.StoredProcedure;
            cmdLItems.CommandTimeout = 0;
            cmdLItems.Parameters.AddWithValue("@NCode", NCode);
            cmdLItems.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmdLItems.Parameters.AddWithValue("@WebID", System.DBNull.Value);
            cnnItems.Open();
            SqlDataReader drItems = cmdLItems.ExecuteReader();
            // The open reader is the data source, so DataBind reads all rows while the connection
            // is still open, and only then is the reader closed.
            Repeater1.DataSource = drItems;
            Repeater1.DataBind();
            drItems.Close();
        }
        catch (SqlException exp)
        {
            FailureText.Text = "خطای پایگاه داده: " + exp.Message;
        }
        catch (Exception exp)
        {
            FailureText.Text = exp.Message;
        }
        finally
        {
            cnnItems.Close();
        }
    }

    /// <summary>
    /// Gets the current term code from std, then looks up its name. Any error, or a NULL name,
    /// which makes GetString throw, returns an empty string.
    /// </summary>
    public string GetCurrentTermName()
    {
        Guid SchoolID = new Guid(ViewState["SchoolID"].ToString());
            int TermCode = std.GetCurrentTermCode(SchoolID);
            string TermName = "";
            string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection cnnItems = new SqlConnection(connectionString);
            SqlCommand cmdLItems;
            cmdLItems = new SqlCommand("GetCurrentTermName", cnnItems);
            cmdLItems.CommandType = CommandType.StoredProcedure;
            cmdLItems.CommandTimeout = 0;
            cmdLItems.Parameters.AddWithValue("@TermCode", TermCode);
            cmdLItems.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            try
            {
                cnnItems.Open();
                SqlDataReader drItems = cmdLItems.ExecuteReader();
                if (drItems.Read())
                {
                    TermName = drItems.GetString(0);
                }
                drItems.Close();
            }
            catch { }
            finally { cnnItems.Close(); }
            return TermName;

    }
    #endregion

    /// <summary>
    /// Reloads the levels for the chosen group, filtered by the HGID saved in ViewState, then
    /// recomputes the fee for the first level in the new list.
    /// </summary>
    protected void cmbLevelGroups_SelectedIndexChanged(object sender, EventArgs e)
    {
        int LevelGrpID = Convert.ToInt32(cmbLevelGroups.SelectedValue);
           Guid SchoolID = new Guid(ViewState["SchoolID"].ToString());
           cmbLevel.DataSource = std.GetLevelsList(SchoolID,
               Convert.ToInt32(ViewState["HGID"].ToString()), LevelGrpID, 0, false);
           cmbLevel.DataTextField = "LevelName";
           cmbLevel.DataValueField = "LevelID";
           cmbLevel.DataBind();
           if (cmbLevel.Items.Count > 0)
           {
               // Items[0] is used because rebinding resets the list to its first item. An empty
               // group shows 0 for both fee and minimum.
               int LevelID = Convert.ToInt32(cmbLevel.Items[0].Value);
               int LSalary = GetLevelSalary(LevelID);
               txtSalary.Text = mdate.numberToMoney(LSalary.ToString(), true);
               MyWebSite myWebSite = new MyWebSite();
               int RegPercent = 0, WaitPercent = 0;
               myWebSite.GetForcePaymentPercent(ViewState["SchoolID"].ToString(), LSalary, ref RegPercent, ref WaitPercent);
               ViewState["RegPercent"] = RegPercent;
               ViewState["WaitPercent"] = WaitPercent;
               int FSalary = 0;
               if ((ViewState["WaitPercent"] != null) && (Convert.ToInt32(ViewState["WaitPercent"]) > 0))
               {
                   FSalary = (int)((long)LSalary * Convert.ToInt32(ViewState["WaitPercent"]) / 100);
               }
               lblMinSalary.Text = mdate.numberToMoney(FSalary.ToString(), true);
           }
           else
           {
               txtSalary.Text = "0";
               lblMinSalary.Text = "0";
           }
    }

    /// <summary>
    /// Reads a level's salary with a parameterised query that is limited to the current school.
    /// Returns 0 when there is no row, when Salary is NULL (Convert throws InvalidCastException and
    /// the catch swallows it), or on any database error.
    /// </summary>
    private int GetLevelSalary(int LevelID)
    {
        int LevelSalary = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection cnnItems = new SqlConnection(connectionString);
        SqlCommand cmdLItems;
        cmdLItems = new SqlCommand("Select Salary From Levels where (SchoolID=@SchoolID) And (LevelID=@LevelID)", cnnItems);
        cmdLItems.CommandType = CommandType.Text;
        cmdLItems.CommandTimeout = 0;
        cmdLItems.Parameters.AddWithValue("@LevelID", LevelID);
        cmdLItems.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            cnnItems.Open();
            SqlDataReader drItems = cmdLItems.ExecuteReader();
            if (drItems.Read())
            {
                LevelSalary = Convert.ToInt32(drItems.GetValue(0));
            }
            drItems.Close();
        }
        catch { }
        finally { cnnItems.Close(); }

        return LevelSalary;
    }

    /// <summary>
    /// SelectedIndex is -1 when the list has no items, and then the fee and minimum both show 0.
    /// </summary>
    protected void cmbLevel_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (cmbLevel.SelectedIndex > -1)
        {
            int LevelID = Convert.ToInt32(cmbLevel.SelectedValue);

            int LSalary = GetLevelSalary(LevelID);
            txtSalary.Text = mdate.numberToMoney(LSalary.ToString(), true);
            MyWebSite myWebSite = new MyWebSite();
            int RegPercent = 0, WaitPercent = 0;
            myWebSite.GetForcePaymentPercent(ViewState["SchoolID"].ToString(), LSalary, ref RegPercent, ref WaitPercent);

            ViewState["RegPercent"] = RegPercent;
            ViewState["WaitPercent"] = WaitPercent;
            int FSalary = 0;
            if ((ViewState["WaitPercent"] != null) && (Convert.ToInt32(ViewState["WaitPercent"]) > 0))
            {
                FSalary = (int)((long)LSalary * Convert.ToInt32(ViewState["WaitPercent"]) / 100);
            }
            lblMinSalary.Text = mdate.numberToMoney(FSalary.ToString(), true);
        }
        else
        {
            txtSalary.Text = "0";
            lblMinSalary.Text = "0";
        }
    }

    /// <summary>
    /// Gets the next ID, the payment type, today's date, the school code and fresh student fields
    /// before inserting. The new WebID links the inserted row to the payment redirect here and to
    /// the later GoPay command on that row.
    /// </summary>
    protected void btnReg_Click(object sender, EventArgs e)
    {
        Guid WebID = Guid.NewGuid();
        int GID = 0, HGID = 0, CustomerID = 0;
        string StdCode = "";
        WaitID = GetMinWaitID();
        PeymentTypeCode = GetEPaymentTypeCode();
        RegisterDate = DateTime.Now.Date;
        SchlCode = std.GetSchlCodeBySchoolID(Guid.Parse(ViewState["SchoolID"].ToString()));
        // The student fields are read again from the database rather than taken from ViewState, so
        // the insert uses the current StdCode and GID.
        std.GetStdFieldsByMelliCode(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), ref StdCode, ref HGID,
            ref GID, ref CustomerID);
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection cnnItems = new SqlConnection(connectionString);
        SqlCommand cmdLItems;
        try
        {
           cmdLItems = new SqlCommand("insert_WaitList", cnnItems);
           cmdLItems.CommandType = CommandType.StoredProcedure;
           cmdLItems.CommandTimeout = 0;
           cmdLItems.Parameters.AddWithValue("@WaitID", WaitID);
           cmdLItems.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
           cmdLItems.Parameters.AddWithValue("@SchlCode", SchlCode);
           // An empty string is sent as TermCode when no open term is listed.
           cmdLItems.Parameters.AddWithValue("@TermCode", cmbTerm.SelectedValue);
           cmdLItems.Parameters.AddWithValue("@StdCode", StdCode);
           cmdLItems.Parameters.AddWithValue("@LevelCode", cmbLevel.SelectedValue);
           cmdLItems.Parameters.AddWithValue("@RegisterDate", RegisterDate);
           cmdLItems.Parameters.AddWithValue("@Sent", Sent);
           cmdLItems.Parameters.AddWithValue("@GroupID", GID);
           cmdLItems.Parameters.AddWithValue("@Description", "");
           cmdLItems.Parameters.AddWithValue("@PaymentTypeCode", System.DBNull.Value);
           cmdLItems.Parameters.AddWithValue("@PaymentAmount", 0);
           cmdLItems.Parameters.AddWithValue("@DocNumber", 0);
           cmdLItems.Parameters.AddWithValue("@FromWeb", true);
           cmdLItems.Parameters.AddWithValue("@ReferenceBank","");
           cmdLItems.Parameters.AddWithValue("@ConfirmPayment", false);
           cmdLItems.Parameters.AddWithValue("@WebID", WebID);
            cnnItems.Open();
          // The notice, redirect and reload happen only when the procedure reports at least one
          // affected row; otherwise the page stays unchanged.
          if (cmdLItems.ExecuteNonQuery() > 0)
          {
              // ListControl.Text returns the selected value, so the level's ID, not its display
              // name, goes into the email call.
              std.SendWaitNotifyEmail(cmbLevel.Text, std.GetStudentFullName(ViewState["NCode"].ToString()));
              string PayActive = System.Web.Configuration.WebConfigurationManager.AppSettings["PayActive"];
              // PayActive is compared with the same literal in Repeater1_ItemCommand, so direct
              // payment after registering and later payment from the list are both enabled or
              // disabled by this one setting.
              if (PayActive == "2372")
              {
                  // Passing false lets the method carry on and close the connection instead of
                  // ending the request inside the try. Acc_Ref is 0 when the school has no bank
                  // account row.
                  Response.Redirect("~/Students/EPaymentWait.aspx?WebID=" + WebID+"&Acc_Ref=" + GetAccountID(), false);
              }
              else
              {
                  lblMessage.ForeColor = System.Drawing.Color.Green;
                  lblMessage.Text = "پیش ثبت نام شما بطور موقت انجام شد و منتظر تایید است";
                  lblMessage.Visible = true;
                  LoadWaitLevels(ViewState["NCode"].ToString());
              }
          }
           cnnItems.Close();
           
      }
      catch (System.Data.SqlClient.SqlException exp)
      {
          lblMessage.ForeColor = System.Drawing.Color.Red;
          lblMessage.Text = "خطاي پايگاه داده : " +  exp.Message;
          lblMessage.Visible = true;
      }
      catch (Exception exp)
      {
          lblMessage.ForeColor = System.Drawing.Color.Red;
          lblMessage.Text = "خطا: " +  exp.Message;
          lblMessage.Visible = true;
      }
      // Runs on both paths; closing a SqlConnection that is already closed has no effect.
      cnnItems.Close();
    }

    public int GetMinWaitID()
    {
        return std.GetLastTableID("WWaitList");
    }

    /// <summary>
    /// Returns the code of the first payment type marked EPayment for this school, or 0 when there
    /// is none or on error. GetInt32 needs the column to be a non-NULL int.
    /// </summary>
    public int GetEPaymentTypeCode()
    {
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int PaymentTypeCode = 0;
        SqlConnection cnnItems = new SqlConnection(connectionString);
        SqlCommand cmdLItems;
        cmdLItems = new SqlCommand("Select PeymentTypeCode From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) ", cnnItems);
        cmdLItems.CommandType = CommandType.Text;
        cmdLItems.CommandTimeout = 0;
        cmdLItems.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            cnnItems.Open();
            SqlDataReader drItems = cmdLItems.ExecuteReader();
            if (drItems.Read())
            {
                PaymentTypeCode = drItems.GetInt32(0);
            }
            drItems.Close();
        }
        catch { }
        finally { cnnItems.Close(); }

        return PaymentTypeCode;
    }

    /// <summary>
    /// Returns Account_ID from the first row of GetBankAccounts for this school, or 0 when there
    /// are no rows or on error. The result is sent as Acc_Ref in both payment redirects.
    /// </summary>
    public int GetAccountID()
    {
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int Acc_Ref = 0;
        SqlConnection cnnItems = new SqlConnection(connectionString);
        SqlCommand cmdLItems;
        cmdLItems = new SqlCommand("GetBankAccounts", cnnItems);
        cmdLItems.CommandTimeout = 0;
        cmdLItems.CommandType = CommandType.StoredProcedure;
        cmdLItems.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            cnnItems.Open();
            SqlDataReader drItems = cmdLItems.ExecuteReader();
            if (drItems.Read())
            {
                Acc_Ref = Convert.ToInt32(drItems["Account_ID"]);
            }
            drItems.Close();
        }
        catch { }
        finally { cnnItems.Close(); }
        return Acc_Ref;
    }

    /// <summary>
    /// Only data rows are handled, so commands from header, footer or separator items are ignored.
    /// </summary>
    protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
           RepeaterItem item = e.Item;
           if ((item.ItemType == ListItemType.Item ||
               item.ItemType == ListItemType.AlternatingItem))
           {
               if (e.CommandName == "GoPay")
               {
                   string PayActive = System.Web.Configuration.WebConfigurationManager.AppSettings["PayActive"];
                   // Payment from the list is refused with a message unless PayActive matches the
                   // value checked in btnReg_Click.
                   if (PayActive != "2372")
                   {
                       Literal1.Text = "امکان پرداخت این پیش ثبت نام وجود ندارد";
                       return;
                   }

                   // For GoPay, CommandArgument carries the row's WebID as a Guid string, and the
                   // Guid constructor throws when it is not in that format.
                   ViewState["WebID"] = e.CommandArgument;
                   int Salary = 0;
                   Guid WebID = new Guid(e.CommandArgument.ToString());
                   Label lblSalary = (Label)item.FindControl("lblSalary");
                   if (lblSalary != null)
                   {
                       // The amount is read back from the row's formatted salary label through
                       // moneyToNumber, and stays 0 when the label is missing.
                       Salary = Convert.ToInt32(mdate.moneyToNumber(lblSalary.Text));
                   }
                   // Payment goes ahead only while a row with this WebID is neither registered nor
                   // confirmed; see CanDoPayment.
                   if (CanDoPayment(WebID))
                   {
                       // NCode, SchoolID, the row's salary and its WebID are passed to
                       // std.SetNewCookie before the redirect.
                       std.SetNewCookie(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), "yes", "", "",
                           "0", Salary.ToString(), "0", "0", ViewState["WebID"].ToString());

                       // This overload of Response.Redirect ends the response, so nothing after it
                       // runs when the payment is allowed.
                       Response.Redirect("~/Students/EPaymentWait.aspx?WebID=" + ViewState["WebID"] + "&Acc_Ref=" + GetAccountID());
                   }
                   else
                   {
                       Literal1.Text = "امکان پرداخت این پیش ثبت نام وجود ندارد";
                       return;
                   }
               }
               if (e.CommandName == "delReg")
               {
                   // For delReg, CommandArgument carries the row's WaitID, unlike GoPay, where it
                   // carries the WebID.
                   int selectedWaitID = Convert.ToInt32(e.CommandArgument);

                   string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
                   SqlConnection cnnItems = new SqlConnection(connectionString);
                   try
                   {
                       SqlCommand cmdLItems = new SqlCommand("DeleteWait", cnnItems);
                       cmdLItems.CommandType = CommandType.StoredProcedure;
                       cmdLItems.Parameters.AddWithValue("@WaitID", e.CommandArgument);
                       // SchoolID is passed with the WaitID, so the delete procedure also receives
                       // the current school.
                       cmdLItems.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                       cnnItems.Open();
                       // The list is reloaded only when a row was actually deleted; errors are
                       // shown in FailureText.
                       if (cmdLItems.ExecuteNonQuery() > 0)
                       {
                           LoadWaitLevels(ViewState["NCode"].ToString());
                       }
                   }
                   catch (Exception exp)
                   {
                       FailureText.Text = "خطای پایگاه داده:" + exp.Message;
                   }
                   // Reached after both the try and the catch, so the connection is closed either
                   // way.
                   cnnItems.Close();
               }
           }
    }

    /// <summary>
    /// True when at least one WaitList row has this WebID with Registered = 0 and ConfirmPayment =
    /// 0. False when there is no such row or on any database error.
    /// </summary>
    public bool CanDoPayment(Guid WebID)
    {
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        bool CanDo = false;
        SqlConnection cnnItems = new SqlConnection(connectionString);
        SqlCommand cmdLItems;
        cmdLItems = new SqlCommand("Select Registered,ConfirmPayment From WaitList Where (Registered = 0) And (WebID=@WebID) And (ConfirmPayment=0)", cnnItems);
        cmdLItems.CommandType = CommandType.Text;
        cmdLItems.CommandTimeout = 0;
        cmdLItems.Parameters.AddWithValue("@WebID", WebID);
        try
        {
            cnnItems.Open();
            SqlDataReader drItems = cmdLItems.ExecuteReader();
            if (drItems.Read())
            {
                CanDo = true;
            }
            drItems.Close();
        }
        catch { }
        finally { cnnItems.Close(); }
        return CanDo;
    }
    protected void GetOpenTerms()
    {
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection cnnItems = new SqlConnection(connectionString);
        try
        {
            SqlCommand cmdLItems = new SqlCommand("GetOpenTerms", cnnItems);
            cmdLItems.CommandType = CommandType.StoredProcedure;
            cmdLItems.CommandTimeout = 0;
            cmdLItems.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmdLItems.Parameters.AddWithValue("@RegORExam", 0);
            cnnItems.Open();
            SqlDataReader drItems = cmdLItems.ExecuteReader();
            cmbTerm.DataSource = drItems;
            cmbTerm.DataTextField = "TermName";
            cmbTerm.DataValueField = "TermCode";
            cmbTerm.DataBind();
            drItems.Close();
        }
        catch (SqlException exp)
        {
            FailureText.Text = "خطای پایگاه داده " + exp.Message;
        }
        catch (Exception exp)
        {
            FailureText.Text = exp.Message;
        }
        finally
        {
            cnnItems.Close();
        }
    }

}
