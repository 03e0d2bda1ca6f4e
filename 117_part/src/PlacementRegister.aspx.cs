/*
 * Shows a logged-in student the placement exams open for registration in a chosen term and sends
 * them on to a registration page. Page_Load checks the student cookie and copies its values into
 * ViewState. On the first request it also checks page access and reads the school's registration
 * window. Only when today falls inside that window does it fill the term list and bind the exam
 * repeater. Every later query reads SchoolID and TermCode from ViewState, so Page_Load must store
 * them before any other method runs.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

public partial class Students_PlacementRegister : System.Web.UI.Page
{
    Students std = new Students();
    users usr = new users();

    /// <summary>
    /// Set only by GetSchoolExamRegSetting. They stay DateTime.MinValue when no settings row comes
    /// back or the query fails, and they are not kept across postbacks.
    /// </summary>
    private DateTime BeginDate, EndDate;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Any missing or empty cookie value sends the student to login. The return stops the page
        // from reading values that are not there.
        if (Request.Cookies["StdCookie"] == null) { Response.Redirect("~/Students/Login.aspx"); return; }
        if (Request.Cookies["StdCookie"]["NCode"] == null || Request.Cookies["StdCookie"]["SchoolID"] == null) { Response.Redirect("~/Students/Login.aspx"); return; }
        if (Request.Cookies["StdCookie"]["NCode"].ToString() == "" || Request.Cookies["StdCookie"]["SchoolID"].ToString() == "") { Response.Redirect("~/Students/Login.aspx"); return; }
        // These are stored on every request, postbacks included, so event handlers can read the
        // same identifiers.
        ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
        ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();
        ViewState["Sx"] = Request.Cookies["StdCookie"]["Sx"].ToString();
        // On postback the controls restore their own state, so the access check and data loading
        // only run on the first request.
        if (IsPostBack) return;
        Guid SchoolID = new Guid(ViewState["SchoolID"].ToString());
        if (!std.StudentAccessPage(SchoolID, 29)) { Response.Redirect("~/Students/AccessDenied.aspx"); return; }
        GetSchoolExamRegSetting();

        // Both ends of the window count as open, because only a date strictly before or after it
        // fails. With a window of the 1st to the 10th, the 10th passes. With no settings row, both
        // dates are MinValue, so today is after EndDate and registration shows as closed without
        // the date range text.
        DateTime CurDate = DateTime.Now.Date;
        if (CurDate < BeginDate || CurDate > EndDate)
        {
            FailureText.Text = "ثبت نام آزمونها در حال حاضر غیر فعال می باشد. ";
            if ((BeginDate != DateTime.MinValue) && (EndDate != DateTime.MinValue))
                FailureText.Text = FailureText.Text + "ثبت نام از تاریخ " + DateTimeFunctions.PersianDate(BeginDate) + " لغایت " + DateTimeFunctions.PersianDate(EndDate) + " انجام می شود";
            return;
        }
        // The current term's name goes into the label before TermCode is replaced by the
        // dropdown's first selected term. The label can therefore name a different term from the
        // exams listed.
        GetOpenTerms();
        ViewState["TermCode"] = std.GetCurrentTermCode(Guid.Parse(ViewState["SchoolID"].ToString()));
        lblCurrTerm.Text = GetCurrentTermName();
        if (ddlTerms.SelectedIndex > -1)
        {
            ViewState["TermCode"] = ddlTerms.SelectedValue;
            LoadExams();
        }

    }


    /// <summary>
    /// Returns the first column of the first row. It returns an empty string when there is no row
    /// or any exception occurs, because errors are swallowed here.
    /// </summary>
    public string GetCurrentTermName()
    {
        string TermName = "";
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection scon = new SqlConnection(connectionString);
        SqlCommand cmd = new SqlCommand("GetCurrentTermName", scon);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@TermCode", ViewState["TermCode"]);
        cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            scon.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                TermName = reader.GetString(0);
            }
            reader.Close();
        }
        catch { }
        finally
        {
            scon.Close();
        }
        return TermName;
    }

    /// <summary>
    /// An exam that has sessions can always be selected, whatever its capacity. Otherwise it can be
    /// selected only while PersonCount exceeds RegCount. For example, 30 seats with 29 registered
    /// gives true, and 30 with 30 gives false.
    /// </summary>
    protected bool CanSelectExam(int plcExamCode, int PersonCount, int RegCount)
    {
        bool returnValue = false;
        if (SelectExamSessionCount(plcExamCode) > 0)
        {
            returnValue = true;
        }
        else if (PersonCount > RegCount)
        {
            returnValue = true;
        }

        return returnValue;
    }

    /// <summary>
    /// Uses the same rule as CanSelectExam, so a "full" status matches a row that cannot be
    /// selected. The two methods must be changed together.
    /// </summary>
    protected string ExamStatus(int plcExamCode,int PersonCount, int RegCount)
    {
        string returnValue = "درحال ثبت نام";
        if (SelectExamSessionCount(plcExamCode) > 0)
        {
            returnValue = "دارای جلسه";
        }
        else if (PersonCount <= RegCount)
        {
            returnValue = "تکمیل";
        }
        return returnValue;
    }
    /// <summary>
    /// Without a selected term it returns before binding anything. The exam code 0 and today's date
    /// are passed to the procedure. The reader is bound directly, so it must stay open until
    /// DataBind finishes.
    /// </summary>
    public void LoadExams()
    {
        if (ddlTerms.SelectedIndex > -1)
        {
            ViewState["TermCode"] = ddlTerms.SelectedValue;
        }
        else return;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection scon = new SqlConnection(connectionString);
        try
        {
            SqlCommand cmd = new SqlCommand("GetExamForRegistration", scon);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@TermCode", ViewState["TermCode"]);
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@PlacementExamCode", 0);
            cmd.Parameters.AddWithValue("@ExamDate", DateTime.Now.Date);
            scon.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            Repeater1.DataSource = reader;
            Repeater1.DataBind();
            reader.Close();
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
            scon.Close();
        }

    }
    /// <summary>
    /// The command argument carries the exam code. int.Parse throws if the argument is not numeric.
    /// </summary>
    protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "SelectExam")
        {
            int plcExamCode = int.Parse(e.CommandArgument.ToString());
            // Exams with sessions go to the session-aware registration page, and the term code
            // travels along as TCode.
            if (SelectExamSessionCount(plcExamCode) > 0)
            {
                Response.Redirect("~/Students/RegPlacementExamWithSession.aspx?ID=" + e.CommandArgument.ToString() + "&TCode=" + ViewState["TermCode"].ToString());
            }
            else
            {
                Response.Redirect("~/Students/RegPlacementExam.aspx?ID=" + e.CommandArgument.ToString() + "&TCode=" + ViewState["TermCode"].ToString());
            }

        }

    }

    /// <summary>
    /// Returns 0 when there is no row or the query fails. A failed lookup therefore looks like an
    /// exam without sessions to both the redirect and the selection checks.
    /// </summary>
    protected int SelectExamSessionCount(int plcExamCode)
    {
        int returnValue = 0;

        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection scon = new SqlConnection(connectionString);
        try
        {
            SqlCommand cmd = new SqlCommand("SelectExamSessionCount", scon);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@PlacementExamCode", plcExamCode);
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            scon.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                returnValue = Convert.ToInt32(reader[0].ToString());
            }
            reader.Close();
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
            scon.Close();
        }

        return returnValue;
    }


    /// <summary>
    /// Fills BeginDate and EndDate from the first row only. Errors are written to FailureText and
    /// leave both dates unchanged.
    /// </summary>
    protected void GetSchoolExamRegSetting()
    {
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection scon = new SqlConnection(connectionString);
        try
        {
            SqlCommand cmd = new SqlCommand("GetSchoolExamRegSettings", scon);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            scon.Open();
            SqlDataReader reader = cmd.ExecuteReader();

            if (reader.Read())
            {
                BeginDate = Convert.ToDateTime(reader["BeginDate"]);
                EndDate = Convert.ToDateTime(reader["EndDate"]);
            }
            reader.Close();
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
            scon.Close();
        }
    }


    /// <summary>
    /// Binds the reader straight into the dropdown, showing TermName and using TermCode as the
    /// value that later becomes ViewState TermCode.
    /// </summary>
    protected void GetOpenTerms()
    {
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection scon = new SqlConnection(connectionString);
        try
        {
            SqlCommand cmd = new SqlCommand("GetOpenTerms", scon);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@RegORExam", 1);
            scon.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            ddlTerms.DataSource = reader;
            ddlTerms.DataTextField = "TermName";
            ddlTerms.DataValueField = "TermCode";
            ddlTerms.DataBind();
            reader.Close();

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
            scon.Close();
        }
    }

    /// <summary>
    /// Changing the term posts back, and Page_Load skips loading on postbacks. This handler
    /// therefore has to store the new term and reload the exams itself.
    /// </summary>
    protected void ddlTerms_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlTerms.SelectedIndex > -1)
        {
            ViewState["TermCode"] = ddlTerms.SelectedValue;
            LoadExams();
        }
    }
}
