/*
 * Renders an English score card for a logged-in student. It copies the national code and school id
 * from the StdCookie cookie into ViewState, and it redirects to the login or access-denied page
 * when they are missing or refused. It then fills the header fields, logo and photo through
 * Students. When clsCode and ECode are both in the query string, GetClassInfo runs first because
 * it sets ViewState ClassCode, and a pending class poll stops the page before GetScores and
 * PrepareChart bind data. Database errors are written to FailureText, not thrown.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Configuration;

public partial class Students_PrintCardEn : System.Web.UI.Page
{
    /// <summary>
    /// Header values set during Page_Load; the term, level and teacher fields stay empty when
    /// GetClassInfo finds no row.
    /// </summary>
    public string CenterName = "";
    public string StudentName = "";
    public string SchoolName = "";
    public string TermName = "";
    public string LevelName = "";
    public string TeacherName = "";
    public string FullName = "";

    /// <summary>
    /// Filled from GetSchoolLogo and given a ../ prefix in Page_Load before it is assigned to
    /// Logo.ImageUrl.
    /// </summary>
    protected string LogoPath;

    Students std = new Students();

    protected void Page_Load(object sender, EventArgs e)
    {
        // Each failed cookie check redirects to login and returns, so no later step runs without
        // both values.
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

        if (Request.Cookies["StdCookie"]["NCode"].ToString() == "" || Request.Cookies["StdCookie"]["SchoolID"].ToString() == "")
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }
        else
        {
            // Later steps read these ViewState copies rather than the cookie.
            ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
            ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();
        }

        // The Guid constructor throws on a malformed SchoolID, and nothing here catches it.
        Guid SchoolID = new Guid(ViewState["SchoolID"].ToString());

        if (!std.StudentAccessPage(SchoolID, 25))
        {
            Response.Redirect("~/Students/AccessDenied.aspx");
            return;
        }

        CenterName = WebConfigurationManager.AppSettings["CenterNameEn"];
        StudentName = WebConfigurationManager.AppSettings["StudentName"];
        SchoolName = std.GetSchoolNameEn(SchoolID);

        LogoPath = std.GetSchoolLogo(SchoolID);
        // The photo path comes from the school id and national code and is made app-relative with
        // ~/.
        Image1.ImageUrl = "~/"+ std.GetStdImagePath(ViewState["SchoolID"].ToString(), ViewState["NCode"].ToString());

        FullName = std.GetStudentFullNameEn(ViewState["NCode"].ToString());

        // Only a non-empty path is prefixed, so a school without a logo gets an empty ImageUrl
        // instead of ../.
        if (LogoPath != "")
        {
            LogoPath = "../" + LogoPath;
        }

        Logo.ImageUrl = LogoPath;

        // Raw query values are null when absent. A missing st leads to the Unknown status, and a
        // non-numeric clsCode makes Convert.ToInt32 throw.
        ViewState["RegisterCode"] = Request.QueryString["clsCode"];
        ViewState["ExamCode"] = Request.QueryString["ECode"];
        ViewState["PassStatus"] = Request.QueryString["st"];

        if ((ViewState["RegisterCode"] != null) && (ViewState["ExamCode"] != null))
        {
            GetClassInfo(Convert.ToInt32(ViewState["RegisterCode"]));

            // ClassCode is set only when the register code belongs to this student and school, so
            // a mismatch ends the load without scores or a status image.
            if (ViewState["ClassCode"] == null)
            {
                return;
            }

            // A positive count shows a startup alert and returns before the scores are loaded or
            // the status image is set.
            if (StudentPoll.SelectStudentsClassPollCount(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), null, true, false, int.Parse(ViewState["ClassCode"].ToString())) > 0)
            {
                ScriptManager.RegisterStartupScript(this, GetType(), "Pop", "alert('شما می بایست در نظرسنجی های کلاس شرکت نمایید');", true);
                return;
            }

            GetScores();
        }

        imgStatus.ImageUrl = GetStatusImgPath(Convert.ToString(ViewState["PassStatus"]));
    }

    /// <summary>
    /// Binds the rows of GetStudentScores2 to Repeater2, then calls PrepareChart, which runs the
    /// same procedure on its own connection because a SqlDataReader can be read only once.
    /// </summary>
    protected void GetScores()
    {
        string ConnString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection Conn = new SqlConnection(ConnString);

        try
        {
            SqlCommand cmd = new SqlCommand("GetStudentScores2", Conn);
            cmd.CommandType = CommandType.StoredProcedure;
            // A timeout of 0 lets the command wait without limit.
            cmd.CommandTimeout = 0;

            cmd.Parameters.AddWithValue("@RegisterCode", Convert.ToInt32(ViewState["RegisterCode"]));
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@ExamCode", ViewState["ExamCode"]);


            Conn.Open();

            SqlDataReader dr = cmd.ExecuteReader();

            Repeater2.DataSource = dr;
            Repeater2.DataBind();

            dr.Close();
            // This runs only if the repeater binding succeeded; PrepareChart catches its own
            // errors.
            PrepareChart(Convert.ToInt32(ViewState["RegisterCode"]), Convert.ToInt32(ViewState["ExamCode"]));
        }
        catch (SqlException sqlError)
        {
            FailureText.Text = "خطای پایگاه داده" + sqlError.Message;
        }
        catch (Exception err)
        {
            FailureText.Text = err.Message;
        }
        finally
        {
            // Closing in finally releases the connection on both the success and error paths.
            Conn.Close();
        }



    }

    /// <summary>
    /// Reads only the first matching row of RegisterReportView. With no row, ClassCode stays unset
    /// and the header fields keep their empty defaults.
    /// </summary>
    public void GetClassInfo(int RegisterCode)
    {
        string ConnString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection Conn = new SqlConnection(ConnString);

        try
        {
            SqlCommand cmd = new SqlCommand("Select ClassCode,TermName,LevelName,TeacherFullName From RegisterReportView "
                                            + " where (NCode=@NCode) And (SchoolID=@SchoolID) and (RegisterCode=@RegisterCode)", Conn);
            cmd.CommandType = CommandType.Text;
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);

            Conn.Open();

            SqlDataReader dr = cmd.ExecuteReader();

            if (dr.Read())
            {
                // The raw object is stored here, and Page_Load later turns it into an int with
                // ToString and int.Parse.
                ViewState["ClassCode"] = dr["ClassCode"];

                TermName = dr["TermName"].ToString();
                LevelName = dr["LevelName"].ToString();
                TeacherName = dr["TeacherFullName"].ToString();
            }

            dr.Close();
        }
        catch (SqlException sqlError)
        {
            FailureText.Text = "خطای پایگاه داده" + sqlError.Message;
        }
        catch (Exception err)
        {
            FailureText.Text = err.Message;
        }
        finally
        {
            Conn.Close();
        }
    }

    public void PrepareChart(int RegisterCode, int ExamCode)
    {
        string ConnString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection Conn = new SqlConnection(ConnString);

        try
        {
            SqlCommand cmd = new SqlCommand("GetStudentScores2", Conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 0;

            cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@ExamCode", ExamCode);

            Conn.Open();

            SqlDataReader dr = cmd.ExecuteReader();

            // Both series share ScoreEnName as the X value, so each category shows the student's
            // Score next to its MaxScore.
            Chart1.Series["Series1"].XValueMember = "ScoreEnName";
            Chart1.Series["Series1"].YValueMembers = "Score";

            Chart1.Series["Series2"].XValueMember = "ScoreEnName";
            Chart1.Series["Series2"].YValueMembers = "MaxScore";

            Chart1.DataSource = dr;
            Chart1.DataBind();

            dr.Close();
        }
        catch (SqlException sqlError)
        {
            FailureText.Text = "خطای پایگاه داده" + sqlError.Message;
        }
        catch (Exception err)
        {
            FailureText.Text = err.Message;
        }
        finally
        {
            Conn.Close();
        }
    }

    /// <summary>
    /// Returns the image for a pass-status code and sets lblStatus as a side effect. For example,
    /// "C" gives img/Condition.png and "Condition". Any other value, including null when st is
    /// absent, keeps img/question_white.png and "Unknown".
    /// </summary>
    public string GetStatusImgPath(String status)
    {
        //Status	img
        //P	    img / ok.png
        //C	    img / Condition.png
        //F	    img / no.png
        //Unknown	img / question_white.png

        String ImgPath = @"img/question_white.png";
        lblStatus.Text = "Unknown";

        switch (status)
        {
            case "P":
                ImgPath = @"img/ok.png";
                lblStatus.Text = "Passed";
                break;

            case "F":
                ImgPath = @"img/no.png";
                lblStatus.Text = "Failed";
                break;

            case "C":
                ImgPath = @"img/Condition.png";
                lblStatus.Text = "Condition";
                break;
        }


        return ImgPath;
    }

}
