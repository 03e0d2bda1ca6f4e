/*
 * Builds a student's registration invoice page. Page_Load admits the request only when the
 * StdCookie cookie carries non-empty NCode and SchoolID values; otherwise it redirects to the
 * student login page. It copies those values, and the optional ID query value, into ViewState, and
 * every data method reads its keys from there, so they must run after Page_Load has filled it.
 * Student and school details go into public string fields. When an ID is given and belongs to that
 * student, the registration row goes into ViewState and leads on to the class timetable and the
 * payment list. Each query opens its own connection and writes any error to FailureText instead of
 * letting it escape.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Web.Configuration;

public partial class Students_RegInvoice : System.Web.UI.Page
{
    MyDate mdate = new MyDate();
    /// <summary>
    /// Supplies the school logo path and the student's image path that Page_Load uses.
    /// </summary>
    Students std = new Students();

    protected string LogoPath;

    /// <summary>
    /// CenterName and StudentName come from application settings in Page_Load; SchoolName is set by
    /// GetSchoolInfo and stays empty when no school row matches.
    /// </summary>
    public string CenterName = "";
    public string StudentName = "";
    public string SchoolName = "";

    public string TermName = "";
    public string LevelName = "";
    public string TeacherName = "";
    /// <summary>
    /// FullName, Phone, Mobile and Address are set by GetStudentInfo from the first matching
    /// profile row and stay empty when none matches.
    /// </summary>
    public string FullName = "";
    public string Phone = "";
    public string Mobile = "";
    public string Salary = "";
    public string Payment = "";
    public string RegDate = "";
    public string Address = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        StudentName = WebConfigurationManager.AppSettings["StudentName"];
        // Only a present, non-empty ID is kept; otherwise ViewState RegCode stays null and the
        // registration lookup further down is skipped.
        if ((Request.QueryString["ID"] != "") && (Request.QueryString["ID"] != null))
        {
            ViewState["RegCode"] = Request.QueryString["ID"];
        }

        // Three checks run in turn: the cookie exists, both the NCode and SchoolID keys exist, and
        // neither is empty. Failing any one sends the user to the login page before any query
        // runs.
        if (Request.Cookies["StdCookie"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }

        HttpCookie cookie = Request.Cookies["StdCookie"];
        if ((Request.Cookies["StdCookie"]["NCode"] == null) || (Request.Cookies["StdCookie"]["SchoolID"] == null))
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }

        if ((cookie["NCode"].ToString() == "") || (cookie["SchoolID"].ToString() == ""))
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }

        // Later queries read these ViewState copies rather than the cookie.
        ViewState["NCode"] = cookie["NCode"].ToString();
        ViewState["SchoolID"] = cookie["SchoolID"].ToString();

        CenterName = WebConfigurationManager.AppSettings["CenterName"];
        StudentName = WebConfigurationManager.AppSettings["StudentName"];

        // A SchoolID that is not a GUID makes Guid.Parse throw here, outside the try blocks the
        // query methods use.
        Guid SchoolID = Guid.Parse(ViewState["SchoolID"].ToString());
        LogoPath = std.GetSchoolLogo(SchoolID);
        Image1.ImageUrl = "~/" + std.GetStdImagePath(ViewState["SchoolID"].ToString(), ViewState["NCode"].ToString());


        // The default logo and an empty path are left as they are; any other path gets a
        // parent-folder prefix, so Uploads/a.png becomes ../Uploads/a.png.
        if ((LogoPath != "img/logo.png") && (LogoPath != ""))
        {
            LogoPath = "../" + LogoPath;
        }

        Logo.ImageUrl = LogoPath;

        // Each call below needs the ViewState keys set above, and the registration lookup runs
        // only when an ID was given.
        GetStudentInfo();

        if (ViewState["RegCode"] != null)
        {
            GetWaitRegInfo();
        }

        GetSchoolInfo();
    }


    /// <summary>
    /// Reads the profile row matching both NCode and SchoolID and uses only the first row; the
    /// Mobil column feeds the Mobile field.
    /// </summary>
    protected void GetStudentInfo()
    {
        string sqlconn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(sqlconn);

        try
        {
            SqlCommand comm = new SqlCommand("Select * From StudentsProfile " +
                                            "where (NCode=@NCode)" +
                                            "And (SchoolID = @SchoolID)", conn);
            comm.CommandType = CommandType.Text;
            comm.CommandTimeout = 0;  //overide the default 30-second timeout, to prevent premature timeout exceptions
            comm.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            comm.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

            conn.Open();
            SqlDataReader reader = comm.ExecuteReader();
            if (reader.Read())
            {
                // First and last name are joined with one space, so A and B give A B.
                FullName = reader["FName"].ToString() + " " + reader["LName"].ToString();
                Phone = reader["Phone"].ToString();
                Mobile = reader["Mobil"].ToString();
                Address = reader["Address"].ToString();
            }

            reader.Close();
        }
        catch (SqlException ex)
        {
            // Display an error message.
            FailureText.Text = "خطای پایگاه داده:" + ex.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            // The finally block closes the connection whether the query succeeded, found no row or
            // failed.
            conn.Close();
        }
    }

    /// <summary>
    /// Loads one registration for RegCode, but only after RegisterReportView confirms that it
    /// belongs to this student's NCode at this school. On success it stores the row's fields in
    /// ViewState and then fills the timetable and payments.
    /// </summary>
    protected void GetWaitRegInfo()
    {
        string sqlconn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(sqlconn);

        try
        {
            SqlCommand comm = new SqlCommand("Grp_P0038", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.CommandTimeout = 0;  //overide the default 30-second timeout, to prevent premature timeout exceptions
            comm.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            comm.Parameters.AddWithValue("@RegisterCode", ViewState["RegCode"]);

            conn.Open();
            // Only the student's own registration is shown.
            SqlCommand own = new SqlCommand("Select count(*) From RegisterReportView " +
                                            "where (NCode=@NCode) And (RegisterCode=@RegisterCode) And (SchoolID=@SchoolID)", conn);
            own.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            // RegCode is converted to an int here; a non-numeric ID throws FormatException, which
            // the general catch shows in FailureText.
            own.Parameters.AddWithValue("@RegisterCode", Convert.ToInt32(ViewState["RegCode"]));
            own.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            // A count of zero returns early, so no invoice data is loaded; the finally block still
            // closes the connection.
            if (Convert.ToInt32(own.ExecuteScalar()) == 0)
                return;
            SqlDataReader reader = comm.ExecuteReader();
            if (reader.Read())
            {
                ViewState["FullName"] = reader["FName"].ToString() + " " + reader["LName"].ToString();
                ViewState["FatherName"] = reader["FatherName"].ToString();
                ViewState["GroupName"] = reader["GroupName"].ToString();
                ViewState["TermName"] = reader["TermName"].ToString();
                ViewState["TeacherFullName"] = reader["TeacherFName"].ToString() + " " + reader["TeacherLName"].ToString();
                ViewState["BeginDate"] = reader["BeginDate"];
                ViewState["EndDate"] = reader["EndDate"];
                ViewState["ExamDate"] = reader["ExamDate"];
                ViewState["LevelName"] = reader["NodeName"].ToString();
                ViewState["RegisterDate"] = reader["RegisterDate"];
                ViewState["Salary"] = reader["Salary"].ToString();
                // ClassCode must be stored before GetClassTime runs, because that method reads it
                // from ViewState.
                ViewState["ClassCode"] = reader["ClassCode"];

                ViewState["Discount"] = reader["Discount"];
                ViewState["TakTax"] = reader["TakTax"];
                ViewState["Tax"] = reader["Tax"];
                ViewState["SumStuffs"] = reader["SumStuffs"];
                ViewState["SumPayment"] = reader["SumPayment"];
                ViewState["Remain"] = reader["Remain"];

                // Both calls open their own connections, so they can run while this reader is
                // still open on the current one.
                GetClassTime();
                GetPayments();
            }

            reader.Close();
        }
        catch (SqlException ex)
        {
            // Display an error message.
            FailureText.Text = "خطای پایگاه داده:" + ex.Message;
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
    /// Appends each timetable row to the label pair for its DayID, 1 through 7; rows with any other
    /// DayID are ignored.
    /// </summary>
    protected void GetClassTime()
    {
        string sqlconn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(sqlconn);

        try
        {
            SqlCommand comm = new SqlCommand("GetClassTimeForPrint", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.CommandTimeout = 0;  //overide the default 30-second timeout, to prevent premature timeout exceptions
            comm.Parameters.AddWithValue("@ClassCode", ViewState["ClassCode"]);
            comm.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

            conn.Open();
            SqlDataReader reader = comm.ExecuteReader();
            while (reader.Read())
            {
                int dID = Convert.ToInt32(reader["DayID"]);

                switch (dID)
                {
                    case 1: //شنبه
                        // Each entry is wrapped in braces and joined with " - " only after the
                        // first, so two day-1 rows with times T1 and T2 give {T1} - {T2}. The room
                        // label lbl01 grows the same way.
                        lbl1.Text = ((lbl1.Text.Length > 0) ? lbl1.Text + " - {" + reader["TimeName"].ToString() + "}" : "{" + reader["TimeName"].ToString() + "}");
                        lbl01.Text = ((lbl01.Text.Length > 0) ? lbl01.Text + " - {" + reader["RoomName"].ToString() + "}" : "{" + reader["RoomName"].ToString() + "}");
                        break;
                    case 2: //یک شنبه
                        lbl2.Text = ((lbl2.Text.Length > 0) ? lbl2.Text + " - {" + reader["TimeName"].ToString() + "}" : "{" + reader["TimeName"].ToString() + "}");
                        lbl02.Text = ((lbl02.Text.Length > 0) ? lbl02.Text + " - {" + reader["RoomName"].ToString() + "}" : "{" + reader["RoomName"].ToString() + "}");
                        break;
                    case 3: //دو شنبه
                        lbl3.Text = ((lbl3.Text.Length > 0) ? lbl3.Text + " - {" + reader["TimeName"].ToString() + "}" : "{" + reader["TimeName"].ToString() + "}");
                        lbl03.Text = ((lbl03.Text.Length > 0) ? lbl03.Text + " - {" + reader["RoomName"].ToString() + "}" : "{" + reader["RoomName"].ToString() + "}");
                        break;
                    case 4: //سه شنبه
                        lbl4.Text = ((lbl4.Text.Length > 0) ? lbl4.Text + " - {" + reader["TimeName"].ToString() + "}" : "{" + reader["TimeName"].ToString() + "}");
                        lbl04.Text = ((lbl04.Text.Length > 0) ? lbl04.Text + " - {" + reader["RoomName"].ToString() + "}" : "{" + reader["RoomName"].ToString() + "}");
                        break;
                    case 5: //چهار شنبه
                        lbl5.Text = ((lbl5.Text.Length > 0) ? lbl5.Text + " - {" + reader["TimeName"].ToString() + "}" : "{" + reader["TimeName"].ToString() + "}");
                        lbl05.Text = ((lbl05.Text.Length > 0) ? lbl05.Text + " - {" + reader["RoomName"].ToString() + "}" : "{" + reader["RoomName"].ToString() + "}");
                        break;
                    case 6: //پنج شنبه
                        lbl6.Text = ((lbl6.Text.Length > 0) ? lbl6.Text + " - {" + reader["TimeName"].ToString() + "}" : "{" + reader["TimeName"].ToString() + "}");
                        lbl06.Text = ((lbl06.Text.Length > 0) ? lbl06.Text + " - {" + reader["RoomName"].ToString() + "}" : "{" + reader["RoomName"].ToString() + "}");
                        break;
                    case 7: //جمعه
                        lbl7.Text = ((lbl7.Text.Length > 0) ? lbl7.Text + " - {" + reader["TimeName"].ToString() + "}" : "{" + reader["TimeName"].ToString() + "}");
                        lbl07.Text = ((lbl07.Text.Length > 0) ? lbl07.Text + " - {" + reader["RoomName"].ToString() + "}" : "{" + reader["RoomName"].ToString() + "}");
                        break;
                }
            }

            reader.Close();
        }
        catch (SqlException ex)
        {
            // Display an error message.
            FailureText.Text = "خطای پایگاه داده:" + ex.Message;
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
    /// Binds every row of the first result set from Grp_P0038 to the payments repeater;
    /// GetWaitRegInfo reads a single row from the same procedure. It is called only from
    /// GetWaitRegInfo, after the ownership check passes.
    /// </summary>
    private void GetPayments()
    {
        string sqlconn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(sqlconn);

        try
        {
            SqlCommand comm = new SqlCommand("Grp_P0038", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.CommandTimeout = 0;  //overide the default 30-second timeout, to prevent premature timeout exceptions
            comm.Parameters.AddWithValue("@RegisterCode", ViewState["RegCode"]);
            comm.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

            conn.Open();
            SqlDataReader reader = comm.ExecuteReader();
            // The repeater reads the rows during DataBind, so the reader must stay open until then
            // and is closed only afterwards.
            rptrPayments.DataSource = reader;
            rptrPayments.DataBind();
            reader.Close();
        }
        catch (SqlException ex)
        {
            // Display an error message.
            FailureText.Text = "خطای پایگاه داده:" + ex.Message;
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
    /// Reads the school row for SchoolID; its name goes to the public field, and its phones and
    /// address go to ViewState.
    /// </summary>
    protected void GetSchoolInfo()
    {
        string sqlconn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(sqlconn);

        try
        {
            SqlCommand comm = new SqlCommand("Select * From Schools " +
                                            "where (SchoolID=@SchoolID)", conn);
            comm.CommandType = CommandType.Text;
            comm.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

            conn.Open();
            SqlDataReader reader = comm.ExecuteReader();
            if (reader.Read())
            {
                SchoolName = reader["SchoolName"].ToString();
                // Phones are joined with " - " even when one is empty, so Phone1 111 and an empty
                // Phone2 give "111 - ".
                ViewState["CenterPhones"] = reader["Phone1"].ToString() + " - " + reader["Phone2"].ToString();
                ViewState["CenterAddress"] = reader["Address"].ToString();
            }

            reader.Close();
        }
        catch (SqlException ex)
        {
            // Display an error message.
            FailureText.Text = "خطای پایگاه داده:" + ex.Message;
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
}
