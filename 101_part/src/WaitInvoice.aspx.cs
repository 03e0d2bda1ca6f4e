/*
 * Shows a registration invoice for the student identified by a login cookie, optionally for one
 * waiting-list entry chosen by the query string. Page_Load checks the cookie and copies NCode,
 * SchoolID and WaitID into ViewState, which every query method reads, so those keys must be set
 * before the lookups run. The lookups fill public string fields and page controls from separate
 * database queries. GetLevelSalary is called only from GetWaitRegInfo. Each query opens its own
 * connection and, on failure, writes the error to FailureText instead of throwing, so the page
 * still renders with whatever fields were filled.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Students_WaitInvoice : System.Web.UI.Page
{
    /// <summary>
    /// Formats money amounts and converts dates for the wait-list and salary values.
    /// </summary>
    MyDate mdate = new MyDate();
    /// <summary>
    /// Supplies the school logo and student image paths.
    /// </summary>
    Students std = new Students();
    protected string LogoPath;
    /// <summary>
    /// Every display field starts empty, so a query that finds no row or fails leaves a blank value
    /// rather than null.
    /// </summary>
    public string CenterName = "";
    public string StudentName = "";
    public string SchoolName = "";
    public string TermName = "";
    public string LevelName = "";
    public string TeacherName = "";
    public string FullName = "";
    public string Phone = "";
    public string Mobile = "";
    public string Salary = "";
    public string Payment = "";
    public string RegDate = "";
    public string Address = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        // WaitID is stored only when the ID parameter is present and non-empty; without it
        // GetWaitRegInfo is skipped and level, term, payment, salary and date stay empty.
        if (Request.QueryString["ID"] != "" && Request.QueryString["ID"] != null)
        {
            ViewState["WaitID"] = Request.QueryString["ID"];
        }

        // A missing cookie sends the user to login, and the return stops the lookups below from
        // running without identity values.
        if (Request.Cookies["StdCookie"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }

        HttpCookie cook = Request.Cookies["StdCookie"];

        // Both values are required because every query filters by SchoolID and the student queries
        // also filter by NCode; missing or empty values both redirect.
        if (Request.Cookies["StdCookie"]["NCode"] == null || Request.Cookies["StdCookie"]["SchoolID"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }
        else
        {
            if (cook["NCode"].ToString() == "" || cook["SchoolID"].ToString() == "")
            {
                Response.Redirect("~/Students/Login.aspx");
                return;
            }
        }
        ViewState["NCode"] = cook["NCode"].ToString();
        ViewState["SchoolID"] = cook["SchoolID"].ToString();

        CenterName = WebConfigurationManager.AppSettings["CenterName"];
        StudentName = WebConfigurationManager.AppSettings["StudentName"];

        //مسیر لوگو و تصویر
        Guid GSchoolID = Guid.Parse(ViewState["SchoolID"].ToString());
        // Guid.Parse above throws a FormatException if the SchoolID cookie is not a GUID, and
        // Page_Load does not catch it.
        LogoPath = std.GetSchoolLogo(GSchoolID);
        Image1.ImageUrl = "~/" + std.GetStdImagePath(ViewState["SchoolID"].ToString(), ViewState["NCode"].ToString());
        // School-specific logo paths get a parent-folder prefix, for example "uploads/a.png"
        // becomes "../uploads/a.png"; the default "img/logo.png" and an empty path are left
        // unchanged.
        if (LogoPath != "img/logo.png" && LogoPath != "")
            LogoPath = "../" + LogoPath;

        Logo.ImageUrl = LogoPath;

        // Student data loads first, then wait-list data only when a WaitID was given, and school
        // data last; each call is independent and only sets its own fields.
        GetStudentInfo();
        if (ViewState["WaitID"] != null)
            GetWaitRegInfo();

        GetSchoolInfo();
    }

    /// <summary>
    /// Reads only the first matching profile row; FullName joins FName and LName with one space.
    /// </summary>
    protected void GetStudentInfo()
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            string queryString = "Select * From StudentsProfile where (NCode=@NCode)And (SchoolID = @SchoolID)";
            SqlCommand myCommand = new SqlCommand(queryString, myConnection);
            myCommand.CommandType = System.Data.CommandType.Text;
            // A timeout of zero makes the command wait without limit.
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                FullName = myReader["FName"].ToString() + " " + myReader["LName"].ToString();
                Phone = myReader["Phone"].ToString();
                // The source column is named Mobil.
                Mobile = myReader["Mobil"].ToString();
                Address = myReader["Address"].ToString();
            }
            myReader.Close();
        }
        catch (SqlException SQLExc)
        {
            // Database errors get a fixed prefix before the message, while other errors show only
            // their message; neither is rethrown.
            FailureText.Text = "خطای پایگاه داده:" + SQLExc.Message;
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
    /// Filtering by NCode and SchoolID as well as WaitID means a WaitID from the query string only
    /// returns a row that belongs to the logged-in student.
    /// </summary>
    protected void GetWaitRegInfo()
    {
        int LevelID = 0;
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            string queryString = "Select * From WaitListView where (NCode=@NCode) And (SchoolID = @SchoolID) And (WaitID=@WaitID)";
            SqlCommand myCommand = new SqlCommand(queryString, myConnection);
            myCommand.CommandType = CommandType.Text;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            myCommand.Parameters.AddWithValue("@WaitID", ViewState["WaitID"]);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                LevelName = myReader["LevelName"].ToString();
                TermName = myReader["TermName"].ToString();
                //مبلغ پرداختی
                Payment = mdate.numberToMoney(myReader["PaymentAmount"].ToString(),true);
                RegDate = mdate.ConvertToPersian(myReader["RegisterDate"]);

                // A null LevelCode makes Convert.ToInt32 throw InvalidCastException, which the
                // catch below reports, leaving Salary empty. Otherwise GetLevelSalary runs its own
                // query on a second connection while this reader is still open.
                LevelID = Convert.ToInt32(myReader["LevelCode"]);

                //شهریه دوره
                Salary = GetLevelSalary(LevelID);
            }
            myReader.Close();
        }
        catch (SqlException SQLExc)
        {
            FailureText.Text = "خطای پایگاه داده:" + SQLExc.Message;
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
    /// Looks up the level's Salary for the current school and returns it formatted as money.
    /// </summary>
    private string GetLevelSalary(int levelid)
    {
        int GSalary = 0;
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            string queryString = "Select * From Levels where (LevelID=@LevelID) And (SchoolID = @SchoolID)";
            SqlCommand myCommand = new SqlCommand(queryString, myConnection);
            myCommand.CommandType = CommandType.Text;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@LevelID", levelid);
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                GSalary = Convert.ToInt32(myReader["Salary"]);
            }
            myReader.Close();
        }
        catch (SqlException SQLExc)
        {
            FailureText.Text = "خطای پایگاه داده:" + SQLExc.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            myConnection.Close();
        }
        // Formatting runs after the finally block on every path, so a missing row or a failed
        // query still returns the formatted zero rather than an empty string.
        return mdate.numberToMoney(GSalary.ToString(),true);
    }

    /// <summary>
    /// Loads the school name into a field, and the phones and address into ViewState; the phones
    /// are joined as "Phone1 - Phone2", for example "111 - 222".
    /// </summary>
    protected void GetSchoolInfo()
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            string queryString = "Select * From Schools where (SchoolID=@SchoolID)";
            SqlCommand myCommand = new SqlCommand(queryString, myConnection);
            myCommand.CommandType = System.Data.CommandType.Text;
            // No CommandTimeout is set here, so the SqlCommand default of 30 seconds applies.
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                SchoolName = myReader["SchoolName"].ToString();
                ViewState["CenterPhones"] = myReader["Phone1"].ToString() + " - " + myReader["Phone2"].ToString();
                ViewState["CenterAddress"] = myReader["Address"].ToString();
            }
            myReader.Close();
        }
        catch (SqlException SQLExc)
        {
            FailureText.Text = "خطای پایگاه داده:" + SQLExc.Message;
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
