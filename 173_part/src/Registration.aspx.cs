/*
 * Runs a student's online class registration page. On the first load it reads the student's
 * identity from the login cookie and checks page permissions, unanswered polls and the school's
 * registration window. It then applies the school's settings: the pass-status check, prerequisite
 * placement, class-property matching and one registration per term. After that it fills the term,
 * level group and level lists and a paged class list. Values that must survive postbacks are kept
 * in ViewState, while the instance fields are rebuilt on every request. The drop-down handlers
 * repeat the per-term checks and cascade from term to level group to level to classes, and picking
 * a class checks for an existing registration and for free capacity before redirecting to the
 * registration steps page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using Pelrolor;
using System.Web.Configuration;


public partial class Students_Registration : System.Web.UI.Page
{
    int PageSize = 200;
    /// <summary>
    /// Registration window bounds. Only GetSchoolRegSetting fills them, and only on the first load.
    /// If the school has no settings row they stay at MinValue, so today is always after EndDate,
    /// registration shows as closed and no date range is added to the message.
    /// </summary>
    DateTime BeginDate = DateTime.MinValue;
    DateTime EndDate = DateTime.MinValue;

    /// <summary>
    /// Sort code of the student's last registration. GetLastRegisterInfo also copies it into
    /// ViewState, because GetNextRegisterInfo reads the ViewState copy rather than this field.
    /// </summary>
    int SortCode;
    /// <summary>
    /// Set from the LevelCode column of the last registration row in GetLastRegisterInfo.
    /// </summary>
    int LastLevelID;
    /// <summary>
    /// Pass status of the last registration, as returned by GetExamStatus. The "-" default is kept
    /// when there is no earlier registration or the lookup is skipped. It matches none of the F, C,
    /// P or blank cases, so registration goes on.
    /// </summary>
    string PassStatus = "-";

    /// <summary>
    /// Helper instance used for access checks, student field lookups, the level group and level
    /// lists and the per-term registration check.
    /// </summary>
    Students std = new Students();


    #region Page Events

    /// <summary>
    /// Every request re-checks the cookie and refreshes NCode, SchoolID and Sx in ViewState. All
    /// other setup runs only on the first GET. Each early return leaves the lists partly or wholly
    /// unbound and an explanation in FailureText.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        #region Default Values

        int HighGroupID = 0;
        int StudentsGroupID = 0;
        int Sex = 0;

        string StdCode = "";
        #endregion Default Values

        #region Page Initialization

        // Both cookie values must exist and be non-empty, because every later query is keyed on
        // them. Any missing or empty value sends the student to the login page.
        if (Request.Cookies["StdCookie"] == null)
        {
            // Response.Redirect ends the response by default, so the return only guards the rest
            // of the method.
            Response.Redirect("~/Students/Login.aspx");
            return;
        }
        if ((Request.Cookies["StdCookie"]["NCode"] == null)
            || (Request.Cookies["StdCookie"]["SchoolID"] == null) )
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }
        else if ((Request.Cookies["StdCookie"]["NCode"].ToString() == "")
            || (Request.Cookies["StdCookie"]["SchoolID"].ToString() == ""))
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }
        // These values are copied on postbacks too, so the event handlers and helper methods can
        // read them from ViewState. Sx is looked up again from NCode on each request.
        ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
        ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();
        ViewState["Sx"] = std.GetStudentSex(ViewState["NCode"].ToString());

        if (!IsPostBack)
        {
            // The SchoolID cookie must hold a GUID string, otherwise the Guid constructor throws a
            // FormatException.
            Guid SchoolID = new Guid(ViewState["SchoolID"].ToString());
            // Permission 12 is needed to see the page at all. Permission 28 only decides whether
            // the reserve panel is shown.
            if (!std.StudentAccessPage(SchoolID, 12))
            {
                Response.Redirect("~/Students/AccessDenied.aspx");
                return;
            }
            if (!std.StudentAccessPage(SchoolID, 28))
            {
                pnlReserve.Visible = false;
            }
            else
            {
                pnlReserve.Visible = true;
            }
            //برای ورود به ثبت نام و بررسی شرکت نکردن در نظرسنجی
            if (StudentPoll.SelectStudentsClassPollCount(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), true, null, false, null) > 0)
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "Pop", "Alert('شما در برخی از نظرسنجی ها شرکت نکرده اید. جهت ثبت نام در دوره جدید ابتدا در نظرسنجی ها شرکت نمایید');", true);
                // The student is sent to the polls page with freg=1 whenever the count of polls
                // they have not taken part in is above zero. Passing true ends the response at
                // this point.
                Response.Redirect("Polls.aspx?freg=1", true);
            }

            // This must run before anything below. It fills BeginDate, EndDate and the
            // CheckPassed, CheckPreReq, CheckClassProperty, OneRegister and SepSex flags, and also
            // ActiveStdDiscount, which GetActiveDiscounts reads on the next line.
            GetSchoolRegSetting();
            GetActiveDiscounts();

            // Today is taken without a time of day. When the stored bounds also carry no time,
            // both the first and the last day of the window count as open.
            DateTime ToDay = DateTime.Now.Date;

            if ((ToDay < BeginDate) || (ToDay > EndDate))
            {
                FailureText.Text = "ثبت نام اینترنتی در حال حاضر غیر فعال می باشد. ";
                // The date range is added only when both bounds were actually read from the
                // settings row.
                if ((BeginDate != DateTime.MinValue) && (EndDate != DateTime.MinValue))
                    FailureText.Text = FailureText.Text +
                       "ثبت نام از تاریخ " + DateTimeFunctions.PersianDate(BeginDate) + " لغایت " + DateTimeFunctions.PersianDate(EndDate) + " انجام می شود";
                return;
            }
            else
            {
                // The open terms are bound first, so the school's current term can be preselected
                // if it is one of them.
                GetOpenTerms();
                // CurrTermCode must be in ViewState before GetCurrentTermName runs, because that
                // method reads it.
                ViewState["CurrTermCode"] = std.GetCurrentTermCode(SchoolID);
                lblCurrTerm.Text = GetCurrentTermName();

                if (ddlTerms.Items.Count > 0)
                {
                    // The current term is selected when it is among the open terms. Otherwise the
                    // first open term's code is used without changing the selection, which already
                    // defaults to the first item.
                    if (ddlTerms.Items.FindByValue(ViewState["CurrTermCode"].ToString()) == null)
                    {
                        ViewState["TermCode"] = ddlTerms.Items[0].Value;
                    }
                    else
                    {
                        ddlTerms.SelectedValue = ViewState["CurrTermCode"].ToString();
                        ViewState["TermCode"] = ViewState["CurrTermCode"];
                    }
                }
                else
                {
                    // With no open terms, TermCode is 0 and the class-loading block below is
                    // skipped, because ddlTerms.SelectedIndex stays -1.
                    ViewState["TermCode"] = 0;
                }

                // The status is reset before the pass check, so "-" is what shows when the check
                // is off or there is no earlier registration.
                lblStatus.Text = "-";
                PassStatus = "-";
                
                // The last registration is loaded only when a setting needs what it returns:
                // PassStatus for the pass check, SortCode for prerequisites and ClassProperty for
                // class-property matching.
                if (Convert.ToBoolean(ViewState["CheckPassed"]) || Convert.ToBoolean(ViewState["CheckPreReq"]) || Convert.ToBoolean(ViewState["CheckClassProperty"]))
                {
                    //آخرین کلاسی که در سابقه ثبت نام وجود دارد
                    GetLastRegisterInfo(ViewState["NCode"].ToString());
                    if (Convert.ToBoolean(ViewState["CheckPassed"]))
                    {
                        // F (failed) blocks registration and C (conditional) and P (passed) only
                        // set the label. A blank status also blocks. Any other value falls through
                        // and allows registration.
                        if (PassStatus == "F")
                        {
                            lblStatus.Text = "مردود";
                            FailureText.Text = "به علت مردود شدن در دوره قبل شما امکان ثبت نام در دوره جدید را ندارید";
                            return;
                        }
                        else if (PassStatus == "C")
                        {
                            lblStatus.Text = "مشروط";
                        }
                        else if (PassStatus == "P")
                        {
                            lblStatus.Text = "قبول";
                        }
                        if (PassStatus.Trim() == "")
                        {
                            lblStatus.Text = "نامعلوم";
                            FailureText.Text = "به علت نامعلوم بودن وضعیت قبولی شما در دوره قبل، شما امکان ثبت نام در دوره جدید را ندارید";
                            return;
                        }
                    }
                }
                
                // Fills the student code, HGID and GID. HGID has to be stored before
                // GetNextRegisterInfo runs, because that method sends it as @HighGroupID.
                std.GetStdFieldsByMelliCode(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), ref StdCode, ref HighGroupID, ref StudentsGroupID, ref Sex);
                ViewState["HGID"] = HighGroupID;
                ViewState["GID"] = StudentsGroupID;
                ViewState["SCode"] = StdCode;


                // NextLevelID and NextLevelGrpID are only computed when prerequisites are checked.
                // Otherwise those ViewState entries stay null and Convert.ToInt32 passes 0 to the
                // list calls below.
                if (Convert.ToBoolean(ViewState["CheckPreReq"]))
                {
                    GetNextRegisterInfo();
                }
 
                // Level groups are bound first, and the levels are then bound for the first group.
                // If no group comes back, ddlLevel stays empty and no classes are loaded.
                ddlLevelGroup.DataSource = std.GetLevelGroupsListForRegister(SchoolID, HighGroupID, Convert.ToInt32(ViewState["NextLevelGrpID"]), Convert.ToInt32(ViewState["TermCode"]), false, false, Convert.ToInt32(ViewState["GID"]));
                ddlLevelGroup.DataTextField = "LevelGrpName";
                ddlLevelGroup.DataValueField = "LevelGrpID";
                ddlLevelGroup.DataBind();
                if (ddlLevelGroup.Items.Count > 0)
                {
                    int LevelGroupID = Convert.ToInt32(ddlLevelGroup.Items[0].Value);

                    ddlLevel.DataSource = std.GetLevelsListForRegister(SchoolID, HighGroupID, LevelGroupID, Convert.ToInt32(ViewState["NextLevelID"]), Convert.ToInt32(ViewState["TermCode"]), Convert.ToInt32(ViewState["GID"]), false, false, false);
                    ddlLevel.DataTextField = "LevelName";
                    ddlLevel.DataValueField = "LevelID";
                    ddlLevel.DataBind();
                }


                if ((ddlTerms.SelectedIndex > -1) && (ddlLevel.Items.Count > 0))
                {


                    // The count uses the first level. This matches what LoadClasses reads from
                    // ddlLevel.SelectedValue right after binding, since a freshly bound list
                    // selects its first item.
                    int LevelID = Convert.ToInt32(ddlLevel.Items[0].Value);

                    // TermCode is stored again as the selected value's string. It is the same term
                    // that was chosen above, and it is what later calls read.
                    ViewState["TermCode"] = ddlTerms.SelectedValue;

                    // آیا قبلا در ترم جاری ثبت نام نموده است
                    if ((Convert.ToBoolean(ViewState["OneRegister"])) && (std.HasRegInTerm(Convert.ToInt32(ViewState["TermCode"]), ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString())))
                    {
                        // With the one-registration setting on, an existing registration in the
                        // selected term stops the page before any classes are counted or listed.
                        FailureText.Text = "شما قبلا در ترم " + ddlTerms.SelectedItem.Text + "  در دوره ای ثبت نام نموده اید و مجاز به ثبت نام نمی باشید "
                            + "لذا ترم دیگری را جهت ثبت نام انتخاب نمایید";
                        return;
                    }

                    // The total number of matching classes is fetched before the first page is
                    // loaded, so the pager gets the full record count.
                    SqlConnection myConnection = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
                    SqlCommand myCommand = new SqlCommand("GetClassesForRegisterationCount", myConnection);
                    myCommand.CommandType = CommandType.StoredProcedure;
                    // A CommandTimeout of 0 lets the command run without a time limit.
                    myCommand.CommandTimeout = 0;
                    myCommand.Parameters.AddWithValue("@TermCode", ViewState["TermCode"]);
                    myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                    myCommand.Parameters.AddWithValue("@levelID", LevelID);
                    // When Sx is "0" the boys' class type label is sent, and any other value sends
                    // the girls' label.
                    myCommand.Parameters.AddWithValue("@ClassType", ((ViewState["Sx"].ToString() == "0") ? "پسرانه" : "دخترانه"));

                    myCommand.Parameters.AddWithValue("@SepSex", Convert.ToBoolean(ViewState["SepSex"]));

                    // The previous class's property is sent only when CheckClassProperty is true.
                    // In every other case an empty string is sent.
                    if (ViewState["CheckClassProperty"] != null )
                    {
                        if (Convert.ToBoolean(ViewState["CheckClassProperty"]) == true)
                        {
                            myCommand.Parameters.AddWithValue("@ClassProperty", ViewState["ClassProperty"].ToString());
                        }
                        else
                        {
                            myCommand.Parameters.AddWithValue("@ClassProperty", "");
                        }
                    }
                    else
                    {
                        myCommand.Parameters.AddWithValue("@ClassProperty", "");
                    }

                    try
                    {
                        myConnection.Open();
                        SqlDataReader myReader = myCommand.ExecuteReader();
                        if (myReader.Read())
                        {
                            // If the count comes back as DBNull, TotalRecords keeps its previous
                            // value. On the first load that value is null, so the pager gets 0.
                            if (!myReader.IsDBNull(0))
                                ViewState["TotalRecords"] = Convert.ToInt32(myReader[0]);
                        }

                        myReader.Close();

                        // A fresh count always starts from the first page before LoadClasses binds
                        // it.
                        ViewState["PageIndex"] = 1;
                        LoadClasses();
                    }
                    catch (Exception ex)
                    { Response.Write(ex.Message); }
                    myConnection.Close();




                }
            }
        } // End Of !Postback
        #endregion Page Initialization
    }

    /// <summary>
    /// Returns the first column of the first row that GetCurrentTermName returns for CurrTermCode
    /// and SchoolID. It returns an empty string when there is no row or when any error is swallowed
    /// by the empty catch.
    /// </summary>
    public string GetCurrentTermName()
    {
        string TName = "";

        string _connectionstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(_connectionstring);
        SqlCommand myCommand = new SqlCommand("GetCurrentTermName", myConnection);
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.CommandTimeout = 0;
        myCommand.Parameters.AddWithValue("@TermCode", ViewState["CurrTermCode"]);
        myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                TName = myReader.GetString(0);
            }
            myReader.Close();
        }
        catch
        { }
        finally
        {
            myConnection.Close();
        }
        return TName;
    }

    /// <summary>
    /// Binds one page of classes for the selected term and level into Repeater1 and updates the
    /// pager. It relies on TotalRecords and PageIndex already being in ViewState. Page_Load and
    /// GetLevelGroups set both before calling it, while the pager and the level handlers call it
    /// without recounting.
    /// </summary>
    public void LoadClasses()
    {
        // A missing page index falls back to the first page.
        if (ViewState["PageIndex"] == null)
        { ViewState["PageIndex"] = 1; }
        // Hides any earlier class-selection error before reloading.
        errBox.Visible = false;

        int LevelID = 0;


        // Returns without querying or touching the repeater and pager when no term is selected or
        // the level list is empty.
        if (ddlTerms.SelectedIndex > -1)
        { ViewState["TermCode"] = ddlTerms.SelectedValue; }
        else
        { return; }
        if (ddlLevel.Items.Count > 0)
        {
            LevelID = Convert.ToInt32(ddlLevel.SelectedValue);
        }
        else
        { return; }

        string _connectionstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(_connectionstring);

        try
        {

            SqlCommand myCommand = new SqlCommand("GetClassesForRegisteration", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandTimeout = 0;
            // @PageNo is 1-based, and PageSize rows are asked for per page.
            myCommand.Parameters.AddWithValue("@PageNo", ViewState["PageIndex"]);
            myCommand.Parameters.AddWithValue("@RowCount", PageSize);
            myCommand.Parameters.AddWithValue("@TermCode", ViewState["TermCode"]);
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            myCommand.Parameters.AddWithValue("@LevelID", LevelID);
            myCommand.Parameters.AddWithValue("@ClassType", ((ViewState["Sx"].ToString() == "0") ? "پسرانه" : "دخترانه"));

            myCommand.Parameters.AddWithValue("@SepSex", Convert.ToBoolean(ViewState["SepSex"]));

            // With CheckClassProperty true, the last registration's property is sent with
            // @CheckProperty 1. Otherwise an empty property is sent with @CheckProperty 0.
            if (ViewState["CheckClassProperty"] != null)
            {
                if (Convert.ToBoolean(ViewState["CheckClassProperty"]) == true)
                {
                    myCommand.Parameters.AddWithValue("@ClassProperty", ViewState["ClassProperty"].ToString());
                    myCommand.Parameters.AddWithValue("@CheckProperty", 1);
                }
                else
                {
                    myCommand.Parameters.AddWithValue("@ClassProperty", "");
                    myCommand.Parameters.AddWithValue("@CheckProperty", 0);
                }
            }
            else
            {
                myCommand.Parameters.AddWithValue("@ClassProperty", "");
                myCommand.Parameters.AddWithValue("@CheckProperty", 0);
            }

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // The open reader is bound directly, so DataBind must read it fully before the reader
            // is closed on the next line.
            Repeater1.DataSource = myReader;
            Repeater1.DataBind();
            myReader.Close();

            // The pager is updated after the rows are bound. All three values come from PageSize
            // and ViewState.
            Paging1.PageSize = PageSize;
            Paging1.TotalRecord = Convert.ToInt32(ViewState["TotalRecords"]);
            Paging1.CurrentPage = Convert.ToInt32(ViewState["PageIndex"]);
            Paging1.DataLoad();
        }
        catch (SqlException se)
        {
            FailureText.Text = "خطای پایگاه داده" + se.Message;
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
    /// The pager passes the chosen page number as the command argument. The class list is reloaded
    /// for that page with the stored TotalRecords, without a new count.
    /// </summary>
    protected void Paging_Click(object sender, CommandEventArgs e)
    {

        ViewState["PageIndex"] = Convert.ToInt32(e.CommandArgument);
        LoadClasses();

    }




    /// <summary>
    /// The command argument is the class code. An existing registration is checked before capacity,
    /// so a student who is already in a full class sees the already-registered message. Only when
    /// both checks pass does the student move on to RegSteps.aspx with the class code as ID.
    /// </summary>
    protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "SelectClass")
        {
            if (isStudentRegisteredInClass(ViewState["NCode"].ToString(), e.CommandArgument.ToString()))
            {
                lblMessage.Text = "شما قبلا در این کلاس ثبت نام نموده اید";
                errBox.Visible = true;
                errBox.Attributes["class"] = "alert alert-danger";
                return;
            }
            if (!HasClassCapasity(e.CommandArgument.ToString()))
            {
                lblMessage.Text = "ظرفیت کلاس تکمیل شده است";
                errBox.Visible = true;
                errBox.Attributes["class"] = "alert alert-danger";
                return;
            } 
            Response.Redirect("~/Students/RegSteps.aspx?ID=" + e.CommandArgument);
        }
    }

    /// <summary>
    /// Returns true when IsStudentRegistered returns at least one row for the class, school and
    /// national code. It returns false when no row comes back or when an error is swallowed.
    /// </summary>
    private bool isStudentRegisteredInClass(string NCode, string ClassCode)
    {
        bool isRegistered = false;

        string _connectionstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(_connectionstring);
        SqlCommand myCommand = new SqlCommand("IsStudentRegistered", myConnection);
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.CommandTimeout = 0;
        myCommand.Parameters.AddWithValue("@ClassCode", ClassCode);
        myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        myCommand.Parameters.AddWithValue("@NCode", NCode);
        try
        {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if ((myReader.HasRows) && (myReader.Read()))
            {
                isRegistered = true;
            }
            myReader.Close();
        }
        catch
        { }
        finally
        {
            myConnection.Close();
        }

        return isRegistered;

    }

    /// <summary>
    /// Compares RegCount with Capacity for the class. For example, 29 registered out of 30 gives
    /// true and 30 out of 30 gives false. The result starts as true, so a missing class row or a
    /// swallowed error both report free capacity.
    /// </summary>
    private bool HasClassCapasity(string ClassCode)
    {
        bool HasCapasity = true;

        string _connectionstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(_connectionstring);
        SqlCommand myCommand = new SqlCommand("Select Capacity,RegCount From ClassesView Where ClassCode=@ClassCode And SchoolID=@SchoolID", myConnection);
        myCommand.CommandType = CommandType.Text;
        myCommand.CommandTimeout = 0;
        myCommand.Parameters.AddWithValue("@ClassCode", ClassCode);
        myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if ((myReader.HasRows) && (myReader.Read()))
            {
                HasCapasity = (Convert.ToInt32(myReader["RegCount"]) < Convert.ToInt32(myReader["Capacity"]));
            }
            myReader.Close();
        }
        catch
        { }
        finally
        {
            myConnection.Close();
        }
        
        return HasCapasity;
    }

    /// <summary>
    /// For each data row (header and footer rows are skipped), loads that class's day, time and
    /// room rows, ordered by DayID, into the nested Repeater2. This means one query per class row
    /// on the page.
    /// </summary>
    protected void Repeater1_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        RepeaterItem item = e.Item;
        if (item.ItemType == ListItemType.Item || item.ItemType == ListItemType.AlternatingItem)
        {
            Repeater rp = (Repeater)item.FindControl("Repeater2");
            Label lblClassCode = (Label)item.FindControl("lblClassCode");
            
            string _connectionstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection myConnection = new SqlConnection(_connectionstring);
            try
            {
                SqlCommand myCommand = new SqlCommand("Select DayName,TimeName,RoomName From ClassTimesView "
                    + " where (ClassCode=@ClassCode) And (SchoolID=@SchoolID) order by DayID",
                    myConnection);
                myCommand.CommandType = CommandType.Text;
                myCommand.CommandTimeout = 0;
                // The class code is read from the lblClassCode label in the item template, so that
                // label must be bound before this event fires.
                myCommand.Parameters.AddWithValue("@ClassCode", lblClassCode.Text);
                myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

                myConnection.Open();
                SqlDataReader myReader = myCommand.ExecuteReader();
                rp.DataSource = myReader;
                rp.DataBind();
                myReader.Close();
            }
            catch (SqlException se)
            {
                FailureText.Text = "خطای پایگاه داده" + se.Message;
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
    }

    /// <summary>
    /// Reads the first settings row for the school into the date fields and the ViewState flags.
    /// With no row nothing is set: the dates stay at MinValue and the flags stay null, which
    /// Convert.ToBoolean treats as false. SepSex and ActiveStdDiscount are stored as raw column
    /// values, and callers convert or pass them on.
    /// </summary>
    protected void GetSchoolRegSetting()
    {
        string _connectionstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(_connectionstring);
        try
        {
            SqlCommand myCommand = new SqlCommand("GetSchoolRegSettings", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                BeginDate = Convert.ToDateTime(myReader["BeginDate"]);
                EndDate = Convert.ToDateTime(myReader["EndDate"]);
                ViewState["CheckPreReq"] = Convert.ToBoolean(myReader["CheckPrerequisite"]);
                ViewState["CheckPassed"] = Convert.ToBoolean(myReader["CheckPassed"]);
                ViewState["CheckClassProperty"] = Convert.ToBoolean(myReader["CheckClassProperty"]);
                ViewState["OneRegister"] = Convert.ToBoolean(myReader["OneRegister"]);
                ViewState["SepSex"] = myReader["SepSex"];
                ViewState["ActiveStdDiscount"] = myReader["ActiveStdDiscount"];
            }
            myReader.Close();
        }
        catch (SqlException se)
        {
            FailureText.Text = "خطای پایگاه داده" + se.Message;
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

    protected void GetOpenTerms()
    {
        string _connectionstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(_connectionstring);
        try
        {
            SqlCommand myCommand = new SqlCommand("GetOpenTerms", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            myCommand.Parameters.AddWithValue("@RegORExam", 0);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            this.ddlTerms.DataSource = myReader;
            this.ddlTerms.DataTextField = "TermName";
            this.ddlTerms.DataValueField = "TermCode";
            this.ddlTerms.DataBind();
            myReader.Close();
        }
        catch (SqlException se)
        {
            FailureText.Text = "خطای پایگاه داده " + se.Message;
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
    /// Runs the per-term checks again for the newly chosen term. TermCode is stored first because
    /// HasRegInTerm and the list calls read it from ViewState. PassStatus starts at "-" on this
    /// request, because the field is not kept across postbacks.
    /// </summary>
    protected void ddlTerms_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlTerms.SelectedIndex > -1)
        {
            ViewState["TermCode"] = ddlTerms.SelectedValue;

            // آیا قبلا در ترم جاری ثبت نام نموده است
            if ((Convert.ToBoolean(ViewState["OneRegister"])) && (std.HasRegInTerm(Convert.ToInt32(ViewState["TermCode"]), ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString())))
            {
                FailureText.Text = "شما قبلا در ترم " + ddlTerms.SelectedItem.Text + "  در دوره ای ثبت نام نموده اید و مجاز به ثبت نام نمی باشید "
                    + "لذا ترم دیگری را جهت ثبت نام انتخاب نمایید";
                return;
            }

            // Repeats the Page_Load pass-status rules. GetLastRegisterInfo has to run again here
            // to refresh PassStatus, SortCode and ClassProperty within this request.
            if (Convert.ToBoolean(ViewState["CheckPassed"]) || Convert.ToBoolean(ViewState["CheckPreReq"]) || Convert.ToBoolean(ViewState["CheckClassProperty"]))
            {
                //آخرین کلاسی که در سابقه ثبت نام وجود دارد
                GetLastRegisterInfo(ViewState["NCode"].ToString());
                if (Convert.ToBoolean(ViewState["CheckPassed"]))
                {
                    if (PassStatus == "F")
                    {
                        lblStatus.Text = "مردود";
                        FailureText.Text = "به علت مردود شدن در دوره قبل شما امکان ثبت نام در دوره جدید را ندارید";
                        return;
                    }
                    else if (PassStatus == "C")
                    {
                        lblStatus.Text = "مشروط";
                    }
                    else if (PassStatus == "P")
                    {
                        lblStatus.Text = "قبول";
                    }
                    if (PassStatus.Trim() == "")
                    {
                        lblStatus.Text = "نامعلوم";
                        FailureText.Text = "به علت نامعلوم بودن وضعیت قبولی شما در دوره قبل، شما امکان ثبت نام در دوره جدید را ندارید";
                        return;
                    }
                }
            }
            // Uses the HGID stored during the first load together with the SortCode that was just
            // refreshed.
            if (Convert.ToBoolean(ViewState["CheckPreReq"]))
            {
                //برچسب مقطع‌ مجاز به ثبت نام و دوره مجاز به ثبت نام
                GetNextRegisterInfo();
            }



            // Rebinds the level groups and levels, recounts the classes and loads the first page.
            GetLevelGroups();
        }
    }

    /// <summary>
    /// Rebinds the levels for the chosen group and loads the classes. LoadClasses reuses the
    /// PageIndex and TotalRecords already in ViewState, because no count is run here.
    /// </summary>
    protected void ddlLevelGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlLevelGroup.SelectedIndex > -1)
        {
            // آیا قبلا در ترم جاری ثبت نام نموده است
            if ((Convert.ToBoolean(ViewState["OneRegister"])) && (std.HasRegInTerm(Convert.ToInt32(ViewState["TermCode"]), ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString())))
            {
                FailureText.Text = "شما قبلا در ترم " + ddlTerms.SelectedItem.Text + "  در دوره ای ثبت نام نموده اید و مجاز به ثبت نام نمی باشید "
                    + "لذا ترم دیگری را جهت ثبت نام انتخاب نمایید";
                return;
            }
            int LevelGroupID = Convert.ToInt32(ddlLevelGroup.SelectedValue);

            Guid SchoolID = new Guid(ViewState["SchoolID"].ToString());

            ddlLevel.DataSource = std.GetLevelsListForRegister(SchoolID, Convert.ToInt32(ViewState["HGID"].ToString()), LevelGroupID, Convert.ToInt32(ViewState["NextLevelID"]), Convert.ToInt32(ViewState["TermCode"]), Convert.ToInt32(ViewState["GID"]), false, false, false);
            ddlLevel.DataTextField = "LevelName";
            ddlLevel.DataValueField = "LevelID";
            ddlLevel.DataBind();
            // LoadClasses is called only when the chosen group has at least one level.
            if (ddlLevel.Items.Count > 0)
            {
                int LevelID = Convert.ToInt32(ddlLevel.Items[0].Value);
                LoadClasses();
            }
        }
    }

    /// <summary>
    /// After the one-registration check, LoadClasses reads the newly selected level from ddlLevel.
    /// PageIndex and TotalRecords are left as they were.
    /// </summary>
    protected void ddlLevel_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlLevel.SelectedIndex > -1)
        {
            // آیا قبلا در ترم جاری ثبت نام نموده است
            if ((Convert.ToBoolean(ViewState["OneRegister"])) && (std.HasRegInTerm(Convert.ToInt32(ViewState["TermCode"]), ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString())))
            {
                FailureText.Text = "شما قبلا در ترم " + ddlTerms.SelectedItem.Text + "  در دوره ای ثبت نام نموده اید و مجاز به ثبت نام نمی باشید "
                    + "لذا ترم دیگری را جهت ثبت نام انتخاب نمایید";
                return;
            }
            int LevelID = Convert.ToInt32(ddlLevel.SelectedValue);
            LoadClasses();
        }

    }

    /// <summary>
    /// Reads the student's last registration using the NCode and SchoolID in ViewState. It sets
    /// SortCode in both the field and ViewState, LastLevelID, PassStatus (through GetExamStatus
    /// with that row's exam code, register code and school) and ClassProperty. If an error happens
    /// partway, any values already set stay and the message goes to FailureText.
    /// </summary>
    public void GetLastRegisterInfo(string NCode)
    {
        string _connectionstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(_connectionstring);
        try
        {

            SqlCommand myCommand = new SqlCommand("GetLastStudentRegisteration",
                myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());

            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                SortCode = Convert.ToInt32(myReader["SortCode"].ToString());
                ViewState["SortCode"] = SortCode;
                LastLevelID = Convert.ToInt32(myReader["LevelCode"].ToString());
                PassStatus = std.GetExamStatus(Convert.ToInt32(myReader["ExamCode"]), Convert.ToInt32(myReader["RegisterCode"]),
                   Guid.Parse(myReader["SchoolID"].ToString()));
                ViewState["ClassProperty"] = myReader["ClassProperty"].ToString();
            }
            else
            { ViewState["SortCode"] = 0; }
            myReader.Close();
        }
        catch (SqlException se)
        {
            FailureText.Text = "خطای پایگاه داده" + se.Message;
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
    /// Gets the next allowed level and level group for the stored SortCode and HGID. It must run
    /// after GetLastRegisterInfo and after HGID is stored. When no row comes back, the earlier
    /// NextLevelID and NextLevelGrpID stay in place, which are null and so read as 0 on the first
    /// load.
    /// </summary>
    public void GetNextRegisterInfo()
    {
        string _connectionstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(_connectionstring);
        try
        {
            SqlCommand myCommand = new SqlCommand("GetNextLevelGrpID_LevelID",
                                myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            myCommand.Parameters.AddWithValue("@SortCode", ViewState["SortCode"]);
            myCommand.Parameters.AddWithValue("@HighGroupID", ViewState["HGID"]);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {

                ViewState["NextLevelID"] = Convert.ToInt32(myReader["LevelID"].ToString());
                ViewState["NextLevelGrpID"] = Convert.ToInt32(myReader["LevelGrpID"].ToString());

            }
            myReader.Close();
        }
        catch (SqlException se)
        {
            FailureText.Text = "خطای پایگاه داده" + se.Message;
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
    /// Binds rptrDiscounts to the active discounts for the school, the student's code and the
    /// student group. It looks up the student fields itself and passes on the ActiveStdDiscount
    /// value that GetSchoolRegSetting stored, so it must run after that method.
    /// </summary>
    public void GetActiveDiscounts()
    {
        int HighGroupID = 0;
        int StudentsGroupID=0;
        int Sex=0;

        string StdCode = "";

        std.GetStdFieldsByMelliCode(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), ref StdCode, ref HighGroupID, ref StudentsGroupID, ref Sex);


        string _connectionstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(_connectionstring);
        try
        {
            SqlCommand myCommand = new SqlCommand("SelectActiveDiscounts", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            myCommand.Parameters.AddWithValue("@ActiveStdDiscount", ViewState["ActiveStdDiscount"]);
            myCommand.Parameters.AddWithValue("@StdCode", StdCode);
            myCommand.Parameters.AddWithValue("@GroupID", StudentsGroupID);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            rptrDiscounts.DataSource = myReader;
            rptrDiscounts.DataBind();
            myReader.Close();
        }
        catch (SqlException se)
        {
            FailureText.Text = "خطای پایگاه داده" + se.Message;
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

    protected void GetLevelGroups()
    {

        Guid SchoolID = new Guid(ViewState["SchoolID"].ToString());


        ddlLevelGroup.DataSource = std.GetLevelGroupsListForRegister(SchoolID, Convert.ToInt32(ViewState["HGID"]), Convert.ToInt32(ViewState["NextLevelGrpID"]), Convert.ToInt32(ViewState["TermCode"]), false, false, Convert.ToInt32(ViewState["GID"]));
        ddlLevelGroup.DataTextField = "LevelGrpName";
        ddlLevelGroup.DataValueField = "LevelGrpID";
        ddlLevelGroup.DataBind();
        if (ddlLevelGroup.Items.Count > 0)
        {
            int LevelGrpID = Convert.ToInt32(ddlLevelGroup.Items[0].Value);

            ddlLevel.DataSource = std.GetLevelsListForRegister(SchoolID, Convert.ToInt32(ViewState["HGID"]), LevelGrpID, Convert.ToInt32(ViewState["NextLevelID"]), Convert.ToInt32(ViewState["TermCode"]), Convert.ToInt32(ViewState["GID"]), false, false, false);
            ddlLevel.DataTextField = "LevelName";
            ddlLevel.DataValueField = "LevelID";
            ddlLevel.DataBind();
        }



        // Classes are counted and loaded only when a term is selected and the first level group
        // has at least one level.
        if ((ddlTerms.SelectedIndex > -1) && (ddlLevel.Items.Count > 0))
        {


            int LevelID = Convert.ToInt32(ddlLevel.Items[0].Value);

            ViewState["TermCode"] = ddlTerms.SelectedValue;

            SqlConnection myConnection = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("GetClassesForRegisterationCount", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@TermCode", ViewState["TermCode"]);
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            myCommand.Parameters.AddWithValue("@levelID", LevelID);
            myCommand.Parameters.AddWithValue("@ClassType", ((ViewState["Sx"].ToString() == "0") ? "پسرانه" : "دخترانه"));

            myCommand.Parameters.AddWithValue("@SepSex", Convert.ToBoolean(ViewState["SepSex"]));

            if (ViewState["CheckClassProperty"] != null)
            {
                if (Convert.ToBoolean(ViewState["CheckClassProperty"]) == true)
                {
                    myCommand.Parameters.AddWithValue("@ClassProperty", ViewState["ClassProperty"].ToString());
                    myCommand.Parameters.AddWithValue("@CheckProperty", 1);
                }
                else
                {
                    myCommand.Parameters.AddWithValue("@ClassProperty", "");
                    myCommand.Parameters.AddWithValue("@CheckProperty", 0);
                }
            }
            else
            {
                myCommand.Parameters.AddWithValue("@ClassProperty", "");
                myCommand.Parameters.AddWithValue("@CheckProperty", 0);
            }

            try
            {
                myConnection.Open();
                SqlDataReader myReader = myCommand.ExecuteReader();
                if (myReader.Read())
                {
                    if (!myReader.IsDBNull(0))
                        ViewState["TotalRecords"] = Convert.ToInt32(myReader[0]);
                }

                myReader.Close();

                // The new count resets paging to the first page before the classes are loaded.
                ViewState["PageIndex"] = 1;
                LoadClasses();
            }
            catch (Exception ex)
            { Response.Write(ex.Message); }
            myConnection.Close();
        }
    }

    /// <summary>
    /// Needs a selection in all three lists and shows the message for the first one that is
    /// missing. It then redirects to Reserve.aspx with the term code, level group ID and level ID
    /// in the query string.
    /// </summary>
    protected void btnReserve_Click(object sender, EventArgs e)
    {
        if (ddlTerms.SelectedIndex < 0)
        {
            FailureText.Text = "ترم مورد نظر را انتخاب نمایید";
            return;
        }
        if (ddlLevelGroup.SelectedIndex < 0)
        {
            FailureText.Text = "گروه دروس و سطوح را انتخاب نمایید";
            return;
        }
        if (ddlLevel.SelectedIndex < 0)
        {
            FailureText.Text = "دوره یا سطح مورد نظر را انتخاب نمایید";
            return;
        }

        Response.Redirect("Reserve.aspx?tcode=" + ddlTerms.SelectedValue + "&lgp="
                         + ddlLevelGroup.SelectedValue + "&lid=" + ddlLevel.SelectedValue);
    }
    #endregion Page Events
}
