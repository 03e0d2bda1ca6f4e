/*
 * Runs a teacher's attendance page for one class session: it checks the logged-in teacher and page
 * access, loads the class header, the session caption and the student list from stored procedures,
 * and saves each student's attendance on submit. Page_Load copies the session and query-string
 * keys into view state, and every later query reads them from there. On the first request
 * LoadTeacherClasses must run before GetSessionInfo, because the access check needs both the class
 * rows and the session number. On save, btnReg_Click inserts or updates one row per student, stops
 * at the first failure, and then rebinds all three data views.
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
using System.Drawing;

public partial class Teachers_StudentsAttend : System.Web.UI.Page
{
    Students std = new Students();
    MyDate mdate = new MyDate();
    Teachers tchr = new Teachers();
    /// <summary>
    /// Set by Insert_PresentAbsent or Update_PresentAbsent when a write throws; the loop in
    /// btnReg_Click reads it to stop early and to decide whether to show the success message. A new
    /// page object is built for each request, so it starts false on every postback.
    /// </summary>
    bool saveFailed = false;


    protected void Page_Load(object sender, EventArgs e)
    {
        // Both keys are needed, because every query below filters by school and the class list
        // also filters by teacher.
        if (Session["TeacherCode"] == null || Session["SchoolID"] == null)
        {
            Response.Redirect("~/Teachers/Login.aspx");
            return;
        }

        ViewState["SchoolID"] = Session["SchoolID"];
        ViewState["TeacherCode"] = Session["TeacherCode"];

        Guid SchoolID = new Guid(Session["SchoolID"].ToString());

        if (!tchr.TeacherAccessPage(SchoolID, 3))
        {
            Response.Redirect("~/Teachers/AccessDenied.aspx");
            return;
        }

        // Hidden on every request so that the success text shows only on the postback where
        // btnReg_Click sets it.
        lblMessage.Visible = false;

        // On postback the repeaters are rebuilt from view state, so nothing is reloaded here.
        if (IsPostBack) return;


        ViewState["StudentName"] = System.Web.Configuration.WebConfigurationManager.AppSettings["StudentName"];
        if (Request.QueryString["ClassCode"] != null && Request.QueryString["ClassCode"] != "")
        {
            ViewState["ClassCode"] = Request.QueryString["ClassCode"];
        }
        if (Request.QueryString["TermCode"] != null && Request.QueryString["TermCode"] != "")
        {
            ViewState["TermCode"] = Request.QueryString["TermCode"];
        }
        if (Request.QueryString["SessionID"] != null && Request.QueryString["SessionID"] != "")
        {
            ViewState["SessionID"] = Request.QueryString["SessionID"];
        }

        if (ViewState["ClassCode"] != null && ViewState["TermCode"] != null && ViewState["SessionID"] != null)
        {
            LoadTeacherClasses();
            ViewState["SessionInfo"] = GetSessionInfo();
            // No class row means GetTeacherClasses returned nothing for this teacher, term and
            // class; a null SessionNo means GetSessionInfo found no row or failed. In either case
            // the student list is never loaded.
            if (Repeater1.Items.Count == 0 || ViewState["SessionNo"] == null)
            {
                Response.Redirect("~/Teachers/AccessDenied.aspx");
                return;
            }
            GetStuedntsInClass();
        }
    }

    /// <summary>
    /// Returns the caption for the session, built from its number, day name and Persian-formatted
    /// date, and stores the session number in view state for btnReg_Click. It returns an empty
    /// string when no row comes back or an error occurs, and the error text goes to FailureText.
    /// </summary>
    private string GetSessionInfo()
    {
        string ret_val = "";

        string DBConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection sqlConn = new SqlConnection(DBConnectionString);

        try
        {
            // create a SqlCommand object for this connection
            SqlCommand sqlCmd = new SqlCommand("GetSessionInfo", sqlConn);
            // set the SqlCommand object's CommandType property
            // to the value for a stored procedure
            sqlCmd.CommandType = CommandType.StoredProcedure;
            // optional: set the time to wait for the command to
            // execute
            sqlCmd.CommandTimeout = 0;

            sqlCmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            sqlCmd.Parameters.AddWithValue("@ClassCode", ViewState["ClassCode"]);
            sqlCmd.Parameters.AddWithValue("@SessionID", ViewState["SessionID"]);

            // open the connection
            sqlConn.Open();

            SqlDataReader reader = sqlCmd.ExecuteReader();

            // Only the first row is used; any further rows are ignored.
            if (reader.Read())
            {
                ret_val = "جلسه شماره: " + reader["SessionNumber"] + " مورخ: " +
                    mdate.GetDayName(reader["DayID"].ToString()) + " " + 
                    mdate.ConvertToPersian(reader["SessionDate"]);

                ViewState["SessionNo"] = reader["SessionNumber"];
            }
            reader.Close();
        }
        catch (System.Data.SqlClient.SqlException EX)
        {
            FailureText.Text = "خطای پایگاه داده" + EX.Message;
        }
        catch (Exception EX)
        {
            FailureText.Text = EX.Message;
        }
        finally
        {
            sqlConn.Close();
        }

        return ret_val;
    }

    /// <summary>
    /// Binds Repeater1 to the rows from GetTeacherClasses for this teacher, school, term and class.
    /// Each bound row fires Repeater1_ItemDataBound, which opens its own connection for that
    /// class's timetable.
    /// </summary>
    public void LoadTeacherClasses()
    {
        string DBConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection sqlConn = new SqlConnection(DBConnectionString);

        try
        {
            // create a SqlCommand object for this connection
            SqlCommand sqlCmd = new SqlCommand("GetTeacherClasses", sqlConn);
            // set the SqlCommand object's CommandType property
            // to the value for a stored procedure
            sqlCmd.CommandType = CommandType.StoredProcedure;
            // optional: set the time to wait for the command to
            // execute
            sqlCmd.CommandTimeout = 0;

            sqlCmd.Parameters.AddWithValue("@TeacherCode", ViewState["TeacherCode"].ToString());
            sqlCmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            sqlCmd.Parameters.AddWithValue("@TermCode", ViewState["TermCode"]);
            sqlCmd.Parameters.AddWithValue("@ClassCode", ViewState["ClassCode"]);

            // open the connection
            sqlConn.Open();

            // The reader is bound directly, so DataBind must finish before the reader is closed on
            // the next lines.
            SqlDataReader reader = sqlCmd.ExecuteReader();

            Repeater1.DataSource = reader;
            Repeater1.DataBind();

            reader.Close();
        }
        catch (System.Data.SqlClient.SqlException EX)
        {
            FailureText.Text = "خطای پایگاه داده" + EX.Message;
        }
        catch (Exception EX)
        {
            FailureText.Text = EX.Message;
        }
        finally
        {
            sqlConn.Close();
        }


    }

    /// <summary>
    /// Binds Repeater3 to the students of the class for this session. Each row fires
    /// Repeater3_ItemDataBound, and its hidden fields carry the keys that btnReg_Click reads back
    /// when saving.
    /// </summary>
    public void GetStuedntsInClass()
    {
        string DBConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection sqlConn = new SqlConnection(DBConnectionString);

        try
        {
            // create a SqlCommand object for this connection
            SqlCommand sqlCmd = new SqlCommand("GetStudentsInClassForAttend", sqlConn);
            // set the SqlCommand object's CommandType property
            // to the value for a stored procedure
            sqlCmd.CommandType = CommandType.StoredProcedure;
            // optional: set the time to wait for the command to
            // execute
            sqlCmd.CommandTimeout = 0;

            sqlCmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            sqlCmd.Parameters.AddWithValue("@ClassCode", ViewState["ClassCode"]);
            sqlCmd.Parameters.AddWithValue("@SessionID", ViewState["SessionID"]);

            // open the connection
            sqlConn.Open();

            SqlDataReader reader = sqlCmd.ExecuteReader();

            Repeater3.DataSource = reader;
            Repeater3.DataBind();

            reader.Close();
        }
        catch (System.Data.SqlClient.SqlException EX)
        {
            FailureText.Text = "خطای پایگاه داده" + EX.Message;
        }
        catch (Exception EX)
        {
            FailureText.Text = EX.Message;
        }
        finally
        {
            sqlConn.Close();
        }


    }

    /// <summary>
    /// Fills the nested Repeater2 in each class row with that class's day, time and room rows,
    /// ordered by DayID, using one query per class row.
    /// </summary>
    protected void Repeater1_ItemDataBound(Object sender, RepeaterItemEventArgs e)
    {
        // Make sure this is an item and not the header or footer.
        RepeaterItem item = e.Item;
        // Header and footer items hold neither control, so they are skipped.
        if (item.ItemType == ListItemType.Item ||
                item.ItemType == ListItemType.AlternatingItem)
        {
            // extract the value of the item
            Repeater Repeater2 = (Repeater)item.FindControl("Repeater2");
            Label lblClassCode = (Label)item.FindControl("lblClassCode");

            string DBConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

            SqlConnection sqlConn = new SqlConnection(DBConnectionString);

            try
            {
                // create a SqlCommand object for this connection
                SqlCommand sqlCmd = new SqlCommand("Select DayName,TimeName,RoomName From ClassTimesView " +
                                                    " where (ClassCode=@ClassCode) And (SchoolID=@SchoolID) order by DayID", sqlConn);
                // set the SqlCommand object's CommandType property
                // to the value for a stored procedure
                sqlCmd.CommandType = CommandType.Text;
                // optional: set the time to wait for the command to
                // execute
                sqlCmd.CommandTimeout = 0;

                // The class code comes from the label bound in the row, not from view state, so
                // each row shows its own timetable.
                sqlCmd.Parameters.AddWithValue("@ClassCode", lblClassCode.Text);
                sqlCmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

                // open the connection
                sqlConn.Open();

                SqlDataReader reader = sqlCmd.ExecuteReader();

                Repeater2.DataSource = reader;
                Repeater2.DataBind();

                reader.Close();
            }
            catch (System.Data.SqlClient.SqlException EX)
            {
                FailureText.Text = "خطای پایگاه داده" + EX.Message;
            }
            catch (Exception EX)
            {
                FailureText.Text = EX.Message;
            }
            finally
            {
                sqlConn.Close();
            }

        }

    }
    /// <summary>
    /// CommandArgument carries the class code, and the current term is passed along.
    /// Response.Redirect ends the response, so at most one branch takes effect.
    /// </summary>
    protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "Sessions")
        {
            Response.Redirect("~/Teachers/ClassSessions.aspx?ClassCode=" + e.CommandArgument.ToString() +
                                "&TermCode=" + ViewState["TermCode"].ToString());
        }
        if (e.CommandName == "Scores")
        {
            Response.Redirect("~/Teachers/StudentsScores.aspx?ClassCode=" + e.CommandArgument.ToString() +
                                "&TermCode=" + ViewState["TermCode"].ToString());
        }
    }
    /// <summary>
    /// Walks the student rows and writes one attendance record per row. After the loop it rebinds
    /// everything, so hidden fields that were "0" now hold the stored codes, and a second save
    /// updates those rows instead of inserting them again.
    /// </summary>
    protected void btnReg_Click(object sender, EventArgs e)
    {
        string PresentAbsent = "O";

        foreach (RepeaterItem ri in Repeater3.Items)
        {
            string Desc = "";
            string Deferment = "";
            TextBox txtDesc = (TextBox)ri.FindControl("txtDescription");
            TextBox txtDef = (TextBox)ri.FindControl("txtDeferment");
            HiddenField hPACode = (HiddenField)ri.FindControl("hiddenPACode");
            HiddenField hStdCode = (HiddenField)ri.FindControl("hiddenStdCode");
            HiddenField hGroupID = (HiddenField)ri.FindControl("hiddenGroupID");
            HiddenField hRegCode = (HiddenField)ri.FindControl("hiddenRegisterCode");
            HiddenField hSessNo = (HiddenField)ri.FindControl("hiddenSessionNo");
            DropDownList ddl = (DropDownList)ri.FindControl("ddlPresentAbsent");

            // A session number of "0" in the row is replaced with the number GetSessionInfo kept
            // in view state on the first load.
            if (hSessNo.Value == "0") hSessNo.Value = ViewState["SessionNo"].ToString(); ;

            PresentAbsent = ddl.SelectedValue;
            if (txtDesc != null) Desc = txtDesc.Text;
            if (txtDef != null) Deferment = txtDef.Text;
            // "0" marks a student with no record yet for this session, so a new row is inserted;
            // any other value is the existing record's code to update. Convert.ToInt32 throws here
            // on a non-numeric hidden value, outside the save methods' try blocks.
            if (hPACode.Value == "0")
            {
                Insert_PresentAbsent(Convert.ToInt32(hRegCode.Value), Convert.ToInt32(hSessNo.Value), PresentAbsent,
                    Convert.ToInt32(hGroupID.Value), hStdCode.Value, Desc, Deferment);
            }
            else
            {
                Update_PresentAbsent(Convert.ToInt32(hPACode.Value), PresentAbsent, Desc, Deferment);
            }
            // Stops at the first failed write; rows already saved stay saved, and FailureText
            // holds the error.
            if (saveFailed) break;

        }

        // The view-state keys were set on the first load, so this check normally passes on
        // postback.
        if (ViewState["ClassCode"] != null && ViewState["TermCode"] != null && ViewState["SessionID"] != null)
        {
            LoadTeacherClasses();
            ViewState["SessionInfo"] = GetSessionInfo();
            GetStuedntsInClass();
        }
        if (!saveFailed)
        {
            lblMessage.Text = "حضور و غیاب با موفقیت ذخیره شد";
            lblMessage.ForeColor = Color.Green;
            lblMessage.Visible = true;
        }

    }
    /// <summary>
    /// Sets every student's dropdown from the header check box: SelectedIndex 1 when checked and 2
    /// when unchecked, which overrides any choices made row by row.
    /// </summary>
    protected void chkAll_CheckedChanged(object sender, EventArgs e)
    {
        bool all = false;

        // chkAll is looked up in the repeater's first child control rather than in a data item.
        CheckBox chkAll = (CheckBox)Repeater3.Controls[0].FindControl("chkAll");
        if (chkAll != null) all = chkAll.Checked;

        foreach (RepeaterItem ri in Repeater3.Items)
        {
            DropDownList ddlPresentAbsent = (DropDownList)ri.FindControl("ddlPresentAbsent");
            if (ddlPresentAbsent != null)
            {
                if (all)
                    ddlPresentAbsent.SelectedIndex = 1;
                else
                    ddlPresentAbsent.SelectedIndex = 2;
            }
        }
    }

    /// <summary>
    /// Inserts a new attendance record with a fresh WebID Guid, the school's code looked up from
    /// the SchoolID, and a PACode taken from std. Any exception sets saveFailed and shows the
    /// message instead of propagating.
    /// </summary>
    protected void Insert_PresentAbsent(int RegisterCode,int SessionNo,string PA,
                                        int GroupID,string StdCode,string Desc,string Deferment)
    {
        string DBConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection sqlConn = new SqlConnection(DBConnectionString);

        try
        {
            Guid id = Guid.NewGuid();

            // The new code is one below the current minimum, so inserted codes count downward; for
            // example, a minimum of -5 gives -6.
            int PACode = std.GetMinPresentAbsentCode();
            PACode--;

            // create a SqlCommand object for this connection
            SqlCommand sqlCmd = new SqlCommand("Insert_PresentAbsent", sqlConn);
            // set the SqlCommand object's CommandType property
            // to the value for a stored procedure
            sqlCmd.CommandType = CommandType.StoredProcedure;
            // optional: set the time to wait for the command to
            // execute
            sqlCmd.CommandTimeout = 0;

            sqlCmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            sqlCmd.Parameters.AddWithValue("@ClassCode", ViewState["ClassCode"]);
            sqlCmd.Parameters.AddWithValue("@SessionID", ViewState["SessionID"]);
            sqlCmd.Parameters.AddWithValue("@SchlCode", std.GetSchlCodeBySchoolID((Guid)ViewState["SchoolID"]));
            sqlCmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            sqlCmd.Parameters.AddWithValue("@SessionNo", SessionNo);
            sqlCmd.Parameters.AddWithValue("@PresentAbsent", PA);
            sqlCmd.Parameters.AddWithValue("@GroupID", GroupID);
            sqlCmd.Parameters.AddWithValue("@Sent", 3);
            sqlCmd.Parameters.AddWithValue("@StdCode", StdCode);
            sqlCmd.Parameters.AddWithValue("@WebID", id);
            sqlCmd.Parameters.AddWithValue("@PACode", PACode);
            sqlCmd.Parameters.AddWithValue("@Description", Desc);
            sqlCmd.Parameters.AddWithValue("@Deferment", Deferment);

            // open the connection
            sqlConn.Open();

            sqlCmd.ExecuteNonQuery();
        }
        catch (System.Data.SqlClient.SqlException EX)
        {
            saveFailed = true;
            FailureText.Text = "خطای پایگاه داده" + EX.Message;
        }
        catch (Exception EX)
        {
            saveFailed = true;
            FailureText.Text = EX.Message;
        }
        finally
        {
            sqlConn.Close();
        }
    }

    /// <summary>
    /// Changes the attendance value, description and deferment of an existing record found by
    /// PACode within the school. Errors are handled the same way as in Insert_PresentAbsent.
    /// </summary>
    protected void Update_PresentAbsent(int PACode,string PresentAbsent,string Desc,
                                        string Deferment)
    {
        string DBConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection sqlConn = new SqlConnection(DBConnectionString);

        try
        {
            // create a SqlCommand object for this connection
            SqlCommand sqlCmd = new SqlCommand("Update_PresentAbsent", sqlConn);
            // set the SqlCommand object's CommandType property
            // to the value for a stored procedure
            sqlCmd.CommandType = CommandType.StoredProcedure;
            // optional: set the time to wait for the command to
            // execute
            sqlCmd.CommandTimeout = 0;

            sqlCmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            sqlCmd.Parameters.AddWithValue("@PACode", PACode);
            sqlCmd.Parameters.AddWithValue("@PresentAbsent", PresentAbsent);
            sqlCmd.Parameters.AddWithValue("@Sent", 3);
            sqlCmd.Parameters.AddWithValue("@Description", Desc);
            sqlCmd.Parameters.AddWithValue("@Deferment", Deferment);

            // open the connection
            sqlConn.Open();

            sqlCmd.ExecuteNonQuery();
        }
        catch (System.Data.SqlClient.SqlException EX)
        {
            saveFailed = true;
            FailureText.Text = "خطای پایگاه داده" + EX.Message;
        }
        catch (Exception EX)
        {
            saveFailed = true;
            FailureText.Text = EX.Message;
        }
        finally
        {
            sqlConn.Close();
        }
    }
    /// <summary>
    /// Preselects each row's dropdown with the stored value from hPA. Header and footer items
    /// return null from FindControl, so they are skipped by the check. Setting SelectedValue to a
    /// value the list does not contain throws during DataBind.
    /// </summary>
    protected void Repeater3_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        HiddenField hPA = (HiddenField)e.Item.FindControl("hPA");
        DropDownList ddlPresentAbsent = (DropDownList)e.Item.FindControl("ddlPresentAbsent");

        if (hPA != null && ddlPresentAbsent != null) ddlPresentAbsent.SelectedValue = hPA.Value;

    }
}
