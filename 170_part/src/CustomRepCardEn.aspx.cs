/*
 * Code-behind for a student report-card page that shows one class's exam scores. Page_Load
 * requires a student cookie holding NCode and SchoolID and a page permission check, then fills the
 * page's school, logo, photo and name fields. When the query string names both a register code and
 * an exam code, GetScores first loads the class header through GetClassInfo and then binds the
 * score rows to Repeater2. Repeater2_ItemDataBound then shows exactly one rating image per row,
 * chosen by the row's score band.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.Configuration;

public partial class Students_CustomRepCardEn : System.Web.UI.Page
{
    Students std = new Students();
    public string CenterName = "";
    public string StudentName = "";
    public string SchoolName = "";
    public string TermName = "";
    public string LevelName = "";
    public string TeacherName = "";
    public string FullName = "";
    protected string LogoPath;
    /// <summary>
    /// Any missing or empty cookie value sends the user to the login page before the values are
    /// stored in ViewState for the rest of the request.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
			// The cookie itself is checked first so that indexing its values below cannot fail on
			// a null cookie.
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
      // Runs only after the null check, so the ToString calls always have a value to work on.
      if ((Request.Cookies["StdCookie"]["NCode"].ToString() == "") || (Request.Cookies["StdCookie"]["SchoolID"].ToString() == ""))
			{
				Response.Redirect("~/Students/Login.aspx");
				return;
			}
      ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
      ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();
			// Check for access permition
      var schoolGuid= new Guid(ViewState["SchoolID"].ToString());

			if (!std.StudentAccessPage(schoolGuid, 25))
			{
				Response.Redirect("~/Students/AccessDenied.aspx"); 
				return;
			}
			CenterName = WebConfigurationManager.AppSettings["CenterNameEn"];
			StudentName = WebConfigurationManager.AppSettings["StudentName"];
			SchoolName = std.GetSchoolNameEn(new Guid(ViewState["SchoolID"].ToString()));
			LogoPath = std.GetSchoolLogo(new Guid(ViewState["SchoolID"].ToString()));
      Image1.ImageUrl = "~/" + std.GetStdImagePath(ViewState["SchoolID"].ToString(), ViewState["NCode"].ToString());
      FullName = std.GetStudentFullNameEn(ViewState["NCode"].ToString());
      // A non-empty logo path is made relative to the parent folder, for example "logos/a.png"
      // becomes "../logos/a.png", while an empty path stays empty.
      if (LogoPath != "")
			{
				LogoPath = "../" + LogoPath;
			}
      this.Logo.ImageUrl = LogoPath;
      ViewState["RegisterCode"] = Request.QueryString["clsCode"];
      ViewState["ExamCode"] = Request.QueryString["ECode"];
			ViewState["PassStatus"] = Request.QueryString["st"];
      // Scores are loaded only when both clsCode and ECode are present in the query string.
      if ((ViewState["RegisterCode"] != null) && (ViewState["ExamCode"] != null))
      {
        GetScores();
			}
    }
    /// <summary>
    /// Loads the class header first so that TermName, LevelName and TeacherName are set before the
    /// score rows are bound and rendered. Any error is written to FailureText and no rows are
    /// bound.
    /// </summary>
    protected void GetScores()
    {
        
        GetClassInfo(Convert.ToInt32(ViewState["RegisterCode"]));
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection connection = new SqlConnection(connectionString);
        try
        {
            SqlCommand cmd = new SqlCommand("GetStudentScores2", connection);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            // A timeout of zero lets the stored procedure run with no time limit.
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@RegisterCode", Convert.ToInt32(ViewState["RegisterCode"]));
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@ExamCode", ViewState["ExamCode"]);
            connection.Open();
            SqlDataReader rw = cmd.ExecuteReader();
            Repeater2.DataSource = rw;
            Repeater2.DataBind();
            // The reader is closed only after DataBind has consumed every row, and the finally
            // block always closes the connection.
            rw.Close();
        }
        catch (SqlException se)
        {
            // Database errors get a fixed prefix ahead of the message, while other errors show the
            // bare message.
            FailureText.Text = "خطای پایگاه داده" + se.Message;
        }
        catch (Exception e)
        {
            FailureText.Text = e.Message;
        }
        finally
        {
            connection.Close();
        }
    }

    /// <summary>
    /// Only the first matching row is read. If nothing matches the student's NCode, school and
    /// register code, the three name fields keep their empty defaults.
    /// </summary>
    public void GetClassInfo(int RegisterCode)
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection connection = new SqlConnection(connectionString);
        try
        {

            SqlCommand cmd = new SqlCommand("Select ClassCode,TermName,LevelName,TeacherFullName From RegisterReportView " +
                                                " where (NCode=@NCode) And (SchoolID=@SchoolID) and (RegisterCode=@RegisterCode)", connection);
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            connection.Open();
            SqlDataReader rw = cmd.ExecuteReader();
            if (rw.Read())
            {
                TermName = rw["TermName"].ToString();
                LevelName = rw["LevelName"].ToString();
                TeacherName = rw["TeacherFullName"].ToString();
            }
            rw.Close();
        }
        catch (SqlException se)
        {
            FailureText.Text = "خطای پایگاه داده" + se.Message;
        }
        catch (Exception e)
        {
            FailureText.Text = e.Message;
        }
        finally
        {
            connection.Close();
        }
    }



    /// <summary>
    /// Header and footer items are skipped because only data rows contain the score and image
    /// controls.
    /// </summary>
    protected void Repeater2_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        RepeaterItem item = e.Item;
        if ((item.ItemType == ListItemType.Item) || (item.ItemType == ListItemType.AlternatingItem))
        {
            HiddenField hScore = (HiddenField)item.FindControl("hScore");
            Image imgExcellent = (Image)item.FindControl("imgExcellent");
            Image imgGood = (Image)item.FindControl("imgGood");
            Image imgOK = (Image)item.FindControl("imgOK");
            Image imgNeed = (Image)item.FindControl("imgNeed");
            Image imgNot = (Image)item.FindControl("imgNot");
            // All five images are hidden first so that a score outside every band, such as a
            // negative one, shows none.
            imgExcellent.Visible = false;
            imgGood.Visible = false;
            imgOK.Visible = false;
            imgNeed.Visible = false;
            imgNot.Visible = false;
            double Score=0;
            if (hScore.Value != "")
            {   
                Score = Convert.ToDouble(hScore.Value);
            }
            // The bands are half-open, so each score picks exactly one image. For example, 20.5
            // shows imgNot, 40.5 shows imgNeed, 80.5 shows imgGood and 81 shows imgExcellent.
            imgNot.Visible = ((Score >= 0) && (Score < 21));
            imgNeed.Visible = ((Score>= 21) && (Score <41));
            imgOK.Visible = ((Score >= 41) && (Score < 61));
            imgGood.Visible = ((Score >= 61) && (Score < 81));
            imgExcellent.Visible = (Score >= 81);
        }
    }
}
