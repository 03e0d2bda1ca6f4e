/*
 * Shows one class picked by the ID query value and registers the signed-in student in it.
 * Page_Load checks the student cookie and page access, then LoadClass fills the labels and
 * ViewState with the class, its level's fee and the least first payment. On the postback from
 * btnReg, btnReg_Click takes every value back from ViewState, repeats the duplicate and capacity
 * checks, inserts the registration and redirects with its new code. The click therefore relies on
 * LoadClass having run on the first load.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Configuration;
using System.Web.UI.WebControls;

// The steps after Registration.aspx picks a free class (RegSteps.aspx?ID=<ClassCode>): the class and its fee, then
// the student's registration in it (a web code from WRegistration, not confirmed until paid), and its registration
// info with the remaining fee, the invoice and, once PayActive is set, the online payment.
public class Students_RegSteps : System.Web.UI.Page
{
    protected Literal FailureText;
    protected Label lblClass, lblTerm, lblLevel, lblTeacher, lblSalary, lblMinSalary;
    protected Button btnReg;

    protected Students std = new Students();
    MyDate mdate = new MyDate();

    protected virtual void Page_Load(object sender, EventArgs e)
    {
        if (Request.Cookies["StdCookie"] == null || string.IsNullOrEmpty(Request.Cookies["StdCookie"]["NCode"])
            || string.IsNullOrEmpty(Request.Cookies["StdCookie"]["SchoolID"]))
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }
        // On a postback the cookie isn't read again and LoadClass doesn't rerun: the values come
        // from ViewState, and the labels keep their text through view state.
        if (IsPostBack) return;
        ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"];
        ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"];
        // new Guid throws FormatException here, outside any try, if the cookie's SchoolID isn't a
        // Guid.
        if (!std.StudentAccessPage(new Guid(ViewState["SchoolID"].ToString()), 12))
        {
            Response.Redirect("~/Students/AccessDenied.aspx");
            return;
        }
        // A missing ID becomes class code 0, since Convert.ToInt32 of a null string is 0. A
        // non-numeric one throws inside LoadClass's try and ends up in FailureText.
        LoadClass(Request.QueryString["ID"]);
    }

    // The class (its term, level and teacher), its level's fee and the least first payment (the school's RegPerc of it).
    protected void LoadClass(string ClassCode)
    {
        ViewState["ClassCode"] = ClassCode;
        SqlConnection conn = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        try
        {
            SqlCommand cmd = new SqlCommand("GetOneClassForRegisteration", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@PageNo", 1);
            cmd.Parameters.AddWithValue("@RowCount", 1);
            cmd.Parameters.AddWithValue("@ClassCode", Convert.ToInt32(ClassCode));
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // When the student's school has no row for this class, btnReg is hidden so nothing can
            // be posted. The finally still closes the connection on this return.
            if (!dr.Read())
            {
                btnReg.Visible = false;
                return;
            }
            lblClass.Text = dr["ClassTitle"].ToString();
            lblTerm.Text = dr["TermName"].ToString();
            lblLevel.Text = dr["LevelName"].ToString();
            lblTeacher.Text = dr["TeacherName"].ToString();
            ViewState["SchlCode"] = dr["SchlCode"].ToString();
            ViewState["TermCode"] = dr["TermCode"];
            ViewState["LevelCode"] = dr["LevelCode"];
            // Closed before the fee query, because the connection can't run another command while
            // a reader is open unless MARS is on.
            dr.Close();

            cmd = new SqlCommand("Select Salary From Levels where (SchoolID=@SchoolID) And (LevelID=@LevelID)", conn);
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@LevelID", ViewState["LevelCode"]);
            object salary = cmd.ExecuteScalar();
            // ExecuteScalar gives null when no Levels row matches and DBNull when Salary is NULL.
            // Either case counts as a fee of 0, so the least payment is 0 too.
            int Salary = (salary == null || salary == DBNull.Value) ? 0 : Convert.ToInt32(salary);
            int RegPercent = 0, WaitPercent = 0;
            new MyWebSite().GetForcePaymentPercent(ViewState["SchoolID"].ToString(), Salary, ref RegPercent, ref WaitPercent);
            ViewState["Salary"] = Salary;
            // Integer division truncates: a fee of 1,250,000 at RegPercent 30 gives 375,000, and a
            // fee of 999 at 33 gives 32,967 / 100 = 329.
            ViewState["MinSalary"] = Salary * RegPercent / 100;
            lblSalary.Text = mdate.numberToMoney(Salary.ToString(), true);
            lblMinSalary.Text = mdate.numberToMoney(ViewState["MinSalary"].ToString(), true);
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

    protected void btnReg_Click(object sender, EventArgs e)
    {
        string StdCode = "";
        int HighGroupID = 0, GroupID = 0, CustomerID = 0;
        std.GetStdFieldsByMelliCode(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), ref StdCode, ref HighGroupID, ref GroupID, ref CustomerID);
        // Taken before the checks. It is both the inserted RegisterCode and the
        // RegistrationInfo.aspx query value.
        int RegCode = std.GetMinRegisterCode();

        SqlConnection conn = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        try
        {
            // Registration.aspx's checks before it sends here, made again, as this form may be sent twice (the
            // reseller's Registration.aspx checks no capacity).
            conn.Open();
            SqlCommand check = new SqlCommand("IsStudentRegistered", conn);
            check.CommandType = CommandType.StoredProcedure;
            check.Parameters.AddWithValue("@ClassCode", Convert.ToInt32(ViewState["ClassCode"]));
            check.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            check.Parameters.AddWithValue("@NCode", ViewState["NCode"]);
            // Any non-null scalar means a registration for this student and class already exists.
            if (check.ExecuteScalar() != null)
            {
                FailureText.Text = "شما قبلا در این کلاس ثبت نام نموده اید";
                return;
            }
            check = new SqlCommand("Select count(*) From ClassesView Where ClassCode=@ClassCode And SchoolID=@SchoolID And RegCount>=Capacity", conn);
            check.Parameters.AddWithValue("@ClassCode", Convert.ToInt32(ViewState["ClassCode"]));
            check.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            // The type test comes first, so for a Reseller_RegSteps page the && skips the count
            // query entirely. Otherwise one row with RegCount at or above Capacity means the class
            // is full.
            if (!(this is Reseller_RegSteps) && Convert.ToInt32(check.ExecuteScalar()) > 0)
            {
                FailureText.Text = "ظرفیت کلاس تکمیل شده است";
                return;
            }
            SqlCommand cmd = new SqlCommand("insert_Registration", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@RegisterCode", RegCode);
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@SchlCode", ViewState["SchlCode"]);
            cmd.Parameters.AddWithValue("@StdCode", StdCode);
            cmd.Parameters.AddWithValue("@GroupID", GroupID);
            cmd.Parameters.AddWithValue("@ClassCode", Convert.ToInt32(ViewState["ClassCode"]));
            cmd.Parameters.AddWithValue("@TermCode", ViewState["TermCode"]);
            cmd.Parameters.AddWithValue("@RegisterDate", DateTime.Now.Date);
            cmd.Parameters.AddWithValue("@FinalSalary", ViewState["Salary"]);
            cmd.Parameters.AddWithValue("@MinSalary", ViewState["MinSalary"]);
            cmd.Parameters.AddWithValue("@Sent", 3);
            cmd.Parameters.AddWithValue("@WebID", Guid.NewGuid());
            cmd.ExecuteNonQuery();
        }
        catch (Exception ex)
        {
            // Returning here skips the email and the redirect, and the finally still closes the
            // connection.
            FailureText.Text = ex.Message;
            return;
        }
        finally
        {
            conn.Close();
        }
        // lblLevel.Text still holds the level name on this postback, because a Label keeps text
        // set during the first load in view state.
        std.SendRegNotifyEmail(lblLevel.Text, std.GetStudentFullName(ViewState["NCode"].ToString()), ViewState["ClassCode"].ToString());
        // Kept outside the try, since Response.Redirect ends the response with a
        // ThreadAbortException that the catch above would otherwise catch.
        Response.Redirect("RegistrationInfo.aspx?RegCode=" + RegCode);
    }
}
