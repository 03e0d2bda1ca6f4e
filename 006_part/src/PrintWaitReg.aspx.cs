/*
 * Builds a printable waiting-list registration sheet for a guest whose school ID and NCode come
 * from the Guest cookie. Page_Load validates the cookie, copies both values into ViewState, sets
 * the logo and student image, then runs three lookups that fill the public string fields the page
 * renders. GetWaitRegInfo also calls GetLevelSalary for the level it finds. Every query filters by
 * the SchoolID in ViewState, so that value must be stored before any lookup runs. Database errors
 * are shown in FailureText, and the affected fields keep their defaults.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class Guest_PrintWaitReg : System.Web.UI.Page
{
    private MyDate mdate = new MyDate();
    private Students std = new Students();
    protected string LogoPath;
    /// <summary>
    /// These fields start empty and are overwritten only when their query returns a row, so a
    /// missing row prints as an empty string.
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
    public string DocNumber = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        // Three checks in turn send the visitor to the home page: no cookie, no SchoolID key, or
        // an empty SchoolID.
        if (Request.Cookies["Guest"] == null)
        {
            Response.Redirect("~/Default.aspx");
            return;
        }
        if (Request.Cookies["Guest"]["SchoolID"] == null)
        {
            Response.Redirect("~/Default.aspx");
            return;
        }
        if (Request.Cookies["Guest"]["SchoolID"].ToString() == "")
        {
            Response.Redirect("~/Default.aspx");
            return;
        }

        // The lookup methods take no parameters and read the identifiers from ViewState, so these
        // two assignments must come first.
        ViewState["SchoolID"] = Request.Cookies["Guest"]["SchoolID"].ToString();
        ViewState["NCode"] = Request.Cookies["Guest"]["NCode"].ToString();

        // Guid.Parse throws FormatException for any value that is not a GUID; the checks above
        // exclude only a missing or empty value.
        Guid SchoolID = Guid.Parse(ViewState["SchoolID"].ToString());

        CenterName = System.Web.Configuration.WebConfigurationManager.AppSettings["CenterName"];
        StudentName = System.Web.Configuration.WebConfigurationManager.AppSettings["StudentName"];
        LogoPath = std.GetSchoolLogo(SchoolID);
        Image1.ImageUrl = "~/" + std.GetStdImagePath(ViewState["SchoolID"].ToString(), ViewState["NCode"].ToString());

        // Only custom logos get the parent-folder prefix, so "uploads/a.png" becomes
        // "../uploads/a.png". The default "img/logo.png" and an empty path are used unchanged.
        if ((LogoPath != "img/logo.png") && (LogoPath != ""))
        {
            LogoPath = "../" + LogoPath;
        }
        Logo.ImageUrl = LogoPath;

        // The three lookups share only ViewState, not each other's results; GetWaitRegInfo makes
        // the extra salary query itself.
        GetStudentInfo();
        GetWaitRegInfo();
        GetSchoolInfo();

    }

    /// <summary>
    /// Reads only the first StudentsProfile row matching NCode and SchoolID. FullName joins first
    /// and last names with a space, so a row with both blank still yields a single space.
    /// </summary>
    protected void GetStudentInfo()
    {
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection(connectionString);

        try
        {
            System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand("Select * From StudentsProfile where (NCode=@NCode)And (SchoolID = @SchoolID)", myConnection);
            myCommand.CommandType = System.Data.CommandType.Text;
            // A timeout of 0 lets the command wait without limit.
            myCommand.CommandTimeout = 0;

            myCommand.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

            myConnection.Open();
            System.Data.SqlClient.SqlDataReader dr = myCommand.ExecuteReader();
            if (dr.Read())
            {
                FullName = dr["FName"].ToString() + " " + dr["LName"].ToString();
                Phone = dr["Phone"].ToString();
                Mobile = dr["Mobil"].ToString();
                Address = dr["Address"].ToString();
            }
            dr.Close();

        }
        catch (System.Data.SqlClient.SqlException SqlExc)
        {
            FailureText.Text = "خطای پایگاه داده:" + SqlExc.Message;
        }
        catch (Exception Exc)
        {
            FailureText.Text = Exc.Message;
        }
        finally
        {
            // Runs on success and after either catch, so the connection is released even when the
            // query throws.
            myConnection.Close();
        }


    }

    
    /// <summary>
    /// Fills level, term, payment, document number and registration date from the first
    /// WaitListView row, then derives Salary from that row's LevelCode.
    /// </summary>
    protected void GetWaitRegInfo()
    {
        int LevelID =0;

        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection(connectionString);

        try
        {
            System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand("Select * From WaitListView where (NCode=@NCode) And (SchoolID = @SchoolID)", myConnection);
            myCommand.CommandType = System.Data.CommandType.Text;
            myCommand.CommandTimeout = 0;

            myCommand.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

            myConnection.Open();
            System.Data.SqlClient.SqlDataReader dr = myCommand.ExecuteReader();
            if (dr.Read())
            {

                LevelName = dr["LevelName"].ToString();
                TermName = dr["TermName"].ToString();
                Payment = mdate.numberToMoney(dr["PaymentAmount"].ToString(), true);
                DocNumber = dr["DocNumber"].ToString();
                RegDate = mdate.ConvertToPersian(dr["RegisterDate"]);
                // Convert.ToInt32 throws on a null LevelCode. The general catch then reports it,
                // and Salary stays empty while the fields assigned above keep their values.
                LevelID = Convert.ToInt32(dr["LevelCode"]);
                // GetLevelSalary opens its own connection, so this reader stays open during that
                // call.
                Salary = GetLevelSalary(LevelID);
                
            }
            dr.Close();
        }
        catch (System.Data.SqlClient.SqlException SqlExc)
        {
            FailureText.Text = "خطای پایگاه داده:" + SqlExc.Message;
        }
        catch (Exception Exc)
        {
            FailureText.Text = Exc.Message;
        }
        finally
        {
            myConnection.Close();
        }



    }
    /// <summary>
    /// Returns the Salary of the Levels row for this level and school, formatted by numberToMoney.
    /// If no row matches or the query fails, salary stays 0, so the formatted value of "0" is
    /// returned.
    /// </summary>
    private string GetLevelSalary(int levelid)
    {
        int salary = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection(connectionString);

        try
        {
            System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand("Select * From Levels where (LevelID=@LevelID) And (SchoolID = @SchoolID)", myConnection);
            myCommand.CommandType = System.Data.CommandType.Text;
            myCommand.CommandTimeout = 0;

            myCommand.Parameters.AddWithValue("@LevelID", levelid);
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            myConnection.Open();
            System.Data.SqlClient.SqlDataReader dr = myCommand.ExecuteReader();
            if (dr.Read())
            {
                salary = Convert.ToInt32(dr["Salary"]);
            }
            dr.Close();
        }
        catch (System.Data.SqlClient.SqlException SqlExc)
        {
            FailureText.Text = "خطای پایگاه داده:" + SqlExc.Message;
        }
        catch (Exception Exc)
        {
            FailureText.Text = Exc.Message;
        }
        finally
        {
            myConnection.Close();
        }
        return mdate.numberToMoney(salary.ToString(), true);
    }


    /// <summary>
    /// Sets SchoolName and stores the school's phones and address in ViewState instead of fields.
    /// Phones are joined with " - ", so "111" and "222" give "111 - 222", and two empty values give
    /// " - ". No CommandTimeout is set here, so the SqlCommand default of 30 seconds applies.
    /// </summary>
    protected void GetSchoolInfo()
    {
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection(connectionString);

        try
        {
            System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand("Select * From Schools where (SchoolID=@SchoolID)", myConnection);
            myCommand.CommandType = System.Data.CommandType.Text;
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

            myConnection.Open();
            System.Data.SqlClient.SqlDataReader dr = myCommand.ExecuteReader();
            if (dr.Read())
            {
                SchoolName = dr["SchoolName"].ToString();
                ViewState["CenterPhones"] = dr["Phone1"].ToString() + " - " + dr["Phone2"].ToString();
                ViewState["CenterAddress"] = dr["Address"].ToString();
            }
            dr.Close();

        }
        catch (System.Data.SqlClient.SqlException SqlExc)
        {
            FailureText.Text = "خطای پایگاه داده:" + SqlExc.Message;
        }
        catch (Exception Exc)
        {
            FailureText.Text = Exc.Message;
        }
        finally
        {
            myConnection.Close();
        }


    }
}
