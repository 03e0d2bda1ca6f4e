/*
 * Shows a logged-in student how much is still owed on one registration and sends them on to online
 * payment. Page_Load checks the StdCookie values and copies NCode and SchoolID into ViewState. It
 * then loads the school's registration settings. On the first request only, it reads RegCode from
 * the query string and asks GetRemain for the balance; GetRemain also leaves MinSalary in
 * ViewState for display. The payment panel is shown only when the PayActive app setting equals a
 * fixed value, and btnReg_Click uses the RegisterCode kept in ViewState from that first request.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


public partial class Students_RegistrationInfo : System.Web.UI.Page
{
    /// <summary>
    /// Shared helper whose numberToMoney call formats the remaining and minimum amounts for the
    /// text controls.
    /// </summary>
    MyDate mydate = new MyDate();
    

    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing cookie, missing keys or empty keys each redirect to login, and the return
        // skips the rest of the handler.
        if (Request.Cookies["StdCookie"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }
        if (Request.Cookies["StdCookie"]["NCode"] == null ||
            Request.Cookies["StdCookie"]["SchoolID"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }
        if (Request.Cookies["StdCookie"]["NCode"].ToString() == "" ||
            Request.Cookies["StdCookie"]["SchoolID"].ToString() == "")
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }
        // These must be stored before any query runs, because GetSchoolRegSetting and GetRemain
        // read them from ViewState as SQL parameters.
        ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
        ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();

        // This runs on postbacks too, because it comes before the IsPostBack check.
        GetSchoolRegSetting();
        if (this.IsPostBack) return;

        if (System.Web.Configuration.WebConfigurationManager.AppSettings["PayActive"] != "2372")
        {
            Panel1.Visible = false;
        }
        else
        {
            Panel1.Visible = true;
        }

        // Without RegCode nothing is looked up, and the amount controls keep their markup values.
        ViewState["RegisterCode"] = Request.QueryString["RegCode"];

        if (ViewState["RegisterCode"] != null)
        {
            ViewState["Salary"] = GetRemain(Convert.ToInt32(ViewState["RegisterCode"].ToString()));
            MyWebSite webSite = new MyWebSite();
            if (ViewState["Salary"] != null)
            {
                txtFinalSalary.Text = mydate.numberToMoney(ViewState["Salary"].ToString(),true);
                // GetRemain writes MinSalary only when it finds a row, so this read must stay
                // after the call above; if no row was found, Convert.ToInt32 of the missing entry
                // gives 0.
                int minSalary = Convert.ToInt32(ViewState["MinSalary"]);
                lblminSalary.Text =mydate.numberToMoney(minSalary.ToString(),true);
            }
        }
    }


    /// <summary>
    /// گرفتن تنظیمات ثبت نام
    /// </summary>
    protected void GetSchoolRegSetting()
    {
        // Runs the GetSchoolRegSettings stored procedure for the cookie's school and keeps
        // FreeSalary and RegPercent from the first row only. Errors are shown in FailureText
        // instead of being thrown, and the connection is closed in every case.
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);
        try
        {
            SqlCommand cmd = new SqlCommand("GetSchoolRegSettings", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            
            conn.Open();
            SqlDataReader r = cmd.ExecuteReader();

            if (r.Read())
            {
                ViewState["FreeSalary"] = Convert.ToBoolean(r["FreeSalary"]);
                ViewState["RegPercent"] = Convert.ToInt32(r["RegPercent"].ToString());
            }
            r.Close();

        }

        catch (SqlException sqlError)
        {
            FailureText.Text = "خطای پایگاه داده" + sqlError.Message;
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
        // The registration code is passed to the payment page in its Reg query parameter.
        Response.Redirect("~/Students/EPayment.aspx?Reg="+ViewState["RegisterCode"].ToString());
    }

    public int GetRemain(int RegisterCode)
    {
        // This value is returned unchanged when no row matches or an error is caught, so 0 covers
        // a zero balance, no data and a failed query.
        int Remain = 0;

        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);
        try
        {
            // Rows are limited to the cookie's NCode and SchoolID and the given code, and IsNull
            // turns a null Remain into 0.
            SqlCommand cmd = new SqlCommand("Select IsNull(Remain , 0) as Remain,MinSalary From RegisterReportView " +
                                            " where (NCode=@NCode) And (RegisterCode=@RegisterCode) and (SchoolID=@SchoolID) " +
                                            "order by ClassCode Desc" , conn);
            cmd.CommandType = CommandType.Text;
            cmd.CommandTimeout = 0;

            cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            
            conn.Open();
            SqlDataReader r = cmd.ExecuteReader();

            if (r.Read())
            {
                // Only the first row is read, so with rows for ClassCode 5 and 3, the descending
                // order makes Remain and MinSalary come from class 5.
                Remain = Convert.ToInt32(r.GetValue(0).ToString());
                ViewState["MinSalary"] = r["MinSalary"];
            }
            r.Close();

        }

        catch (SqlException sqlError)
        {
            FailureText.Text = "خطای پایگاه داده" + sqlError.Message;
        }

        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }

        finally
        {
            conn.Close();
        }
        return Remain;
    }
}
