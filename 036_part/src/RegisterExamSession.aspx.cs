/*
 * Lets a logged-in student view one exam session and register for it. Page_Load checks the student
 * cookie and copies NCode, SchoolID and Sx into ViewState. On the first request it also checks
 * page access and loads the session named by the ID query value into the repeater and into
 * ViewState fields. The register button validates the captcha, rejects duplicates and full
 * sessions, and then DoRegister reads the student's details and calls Insert_PExamStudents. A
 * session with a nonzero cost, when payment is switched on in config, sends the student to
 * CompleteExamReg.aspx with the new record's keys; otherwise a message is shown.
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
using System.Web.Configuration;
using System.Drawing;

public partial class Students_RegisterExamSession : System.Web.UI.Page
{
    /// <summary>
    /// Used only for the access check in Page_Load; GetMinStdCode creates its own instance.
    /// </summary>
    Students std = new Students();
    public Students_RegisterExamSession()
    {
    }

    protected void Page_Load(object sender, EventArgs e)
    {

        // These cookie checks run on every request, postbacks included, so a cookie that expires
        // mid-session sends the student back to login before any button handler runs.
        if (Request.Cookies["StdCookie"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }

        // The null checks come before the ToString calls below, which would throw on a missing
        // value.
        if (Request.Cookies["StdCookie"]["NCode"] == null || Request.Cookies["StdCookie"]["SchoolID"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }


        if (Request.Cookies["StdCookie"]["NCode"].ToString() == "" || Request.Cookies["StdCookie"]["SchoolID"].ToString() == "")
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }

        // Re-copied on every request, so the ViewState values always follow the current cookie.
        ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
        ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();
        ViewState["Sx"] = Request.Cookies["StdCookie"]["Sx"].ToString();



        // Everything below runs only on the first request; on postbacks the session fields loaded
        // here survive in ViewState.
        if (Page.IsPostBack) return;

        // The Guid constructor throws FormatException if the cookie's SchoolID is not GUID text.
        Guid mySchoolID = new Guid(ViewState["SchoolID"].ToString());
        // A false result from the access check sends the student to the access-denied page.
        if (!std.StudentAccessPage(mySchoolID,29))
        {
            Response.Redirect("~/Students/AccessDenied.aspx");
            return;
        }


        // Without an ID in the query string nothing is loaded, so PlcCode and ExamSession_ID stay
        // unset and btnReg_Click returns at its first check.
        if (!string.IsNullOrEmpty(Request.QueryString["ID"]))
        {
            ViewState["ExamSession_ID"] = Request.QueryString["ID"];

            if (ViewState["ExamSession_ID"] != null)
            {
                this.LoadExamSession();
                this.LoadExamSessionInfo();
            }
        }
    }




    /// <summary>
    /// Binds the repeater straight to the open reader, so DataBind must finish before the reader
    /// and connection close. Any error is shown in FailureText and leaves the repeater empty.
    /// </summary>
    public void LoadExamSession()
    {
        string mycon = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection con = new SqlConnection(mycon);
        try
        {
            SqlCommand com = new SqlCommand("SelectExamSession", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@ExamSession_ID", ViewState["ExamSession_ID"]);
            com.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            con.Open();

            SqlDataReader dr = com.ExecuteReader();

            Repeater1.DataSource = dr;
            Repeater1.DataBind();

            dr.Close();

        }
        catch (SqlException x)
        {
            FailureText.Text = "خطای پایگاه داده" + x.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            con.Close();
        }
    }

    /// <summary>
    /// Runs the same procedure as LoadExamSession but keeps only the first row in ViewState.
    /// PlcCode and ExamSession_ID gate registration, capacity and RegCount decide whether the
    /// session is full, and SchlCode, GroupID, ExamCost and TermCode feed the insert and the
    /// payment redirect. If no row comes back, values from an earlier call stay as they were.
    /// </summary>
    public void LoadExamSessionInfo()
    {
        string mycon = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection con = new SqlConnection(mycon);
        try
        {
            SqlCommand com = new SqlCommand("SelectExamSession", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@ExamSession_ID", ViewState["ExamSession_ID"]);
            com.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            con.Open();

            SqlDataReader dr = com.ExecuteReader();
            if (dr.Read())
            {
                // Raw column values are stored, so a NULL column is kept as DBNull.Value rather
                // than null.
                ViewState["PlcCode"] = dr["ExamSession_PlacementExams_Ref"];
                ViewState["SchlCode"] = dr["SchlCode"];
               ViewState["ExamCost"] =dr["ExamCost"];
                ViewState["TermCode"] = dr["TermCode"];
                ViewState["GroupID"] = dr["GroupID"];
                ViewState["ExamSession_Capacity"] = dr["ExamSession_Capacity"];
                ViewState["RegCount"] = dr["RegCount"];
            }
            dr.Close();

        }
        catch (SqlException x)
        {
            FailureText.Text = "خطای پایگاه داده" + x.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            con.Close();
        }
    }

    /// <summary>
    /// Loads the student row matching the cookie's NCode and SchoolID into ViewState for the
    /// insert. If no row matches, the name and phone fields stay unset and the ToString calls in
    /// DoRegister throw, which its catch turns into an error message.
    /// </summary>
    private void GetStudentsInfo()
    {
        string mycon = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection myConnection = new SqlConnection(mycon);
        try
        {
            SqlCommand myCommand = new SqlCommand("Select NCode,[FName],[LName],[Phone],[Mobil],[Customer_Ref] from [dbo].[Students] where (NCode=@NCode) And (SchoolID=@SchoolID)", myConnection);

            myCommand.CommandType = CommandType.Text;
            // A timeout of 0 lets the query wait without limit.
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"].ToString());
            myConnection.Open();

            SqlDataReader dr = myCommand.ExecuteReader();

            if (dr.Read())
            {
                ViewState["FName"] = dr["FName"].ToString();
                ViewState["LName"] = dr["LName"].ToString();
                ViewState["Phone"] = dr["Phone"].ToString();
                ViewState["Mobil"] = dr["Mobil"].ToString();
                ViewState["Customer_Ref"] = dr["Customer_Ref"];

                // A NULL Customer_Ref arrives as DBNull.Value; storing 0 instead gives the insert
                // a number.
                if (ViewState["Customer_Ref"] == null || ViewState["Customer_Ref"] == System.DBNull.Value)
                {
                    ViewState["Customer_Ref"] = 0;
                }
            }
            dr.Close();
        }
        catch (SqlException x)
        {
            FailureText.Text = "خطای پایگاه داده:" + x.Message;

        }

        catch (System.Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            myConnection.Close();
        }
    }

    protected void btnReg_Click(object sender, EventArgs e)
    {

        // Both values come from LoadExamSessionInfo on the first load; without them there is no
        // session to register for.
        if (ViewState["PlcCode"] == null || ViewState["ExamSession_ID"] == null) return;

        String Captcha = txtCaptcha.Text.Trim();

        // ValidateCaptcha sets UserValidated, which the next line reads.
        Captcha1.ValidateCaptcha(Captcha);

        if (Captcha1.UserValidated == true)
        {
            if (isExistsPExamStudents())
            {
                lblMessage.ForeColor = System.Drawing.Color.Red;
                lblMessage.Text = "شما قبلا در این جلسه آزمون ثبت نام نموده اید";
                lblMessage.Visible = true;
                return;
            }
            else
            {

                
                
                // Re-reads the session so that capacity and RegCount include registrations made
                // since the page was first shown, not just the ViewState copy.
                this.LoadExamSessionInfo();



                // Convert.ToInt32 turns null into 0. For example, capacity 30 with RegCount 30
                // gives 30 <= 30 and shows the full message, while RegCount 29 goes on to
                // register.
                int capacity = Convert.ToInt32(ViewState["ExamSession_Capacity"]);

                int regCount = Convert.ToInt32(ViewState["RegCount"]);
                if (capacity <= regCount)
                {
                    lblMessage.ForeColor = System.Drawing.Color.Red;
                    lblMessage.Text = "متاسفانه ظرفیت تکمیل شده است";
                    lblMessage.Visible = true;
                    return;
                }


                this.DoRegister();
            }
        }
        else
        {
            lblMessage.ForeColor = System.Drawing.Color.Red;
            lblMessage.Text = "متن تصویر اشتباه است";
            lblMessage.Visible = true;
            txtCaptcha.Text = "";
        }
    }


    /// <summary>
    /// Gathers the student details and a StdCode, then inserts the registration under a fresh GUID
    /// as WebID, which also identifies the record in the payment redirect.
    /// </summary>
    private void DoRegister()
    {


        // Must run first, since the insert reads FName, LName, Phone, Mobil and Customer_Ref from
        // ViewState.
        this.GetStudentsInfo();

        Guid myGuid = System.Guid.NewGuid();
        Boolean MustGoToPayment = false;

        // GetMinStdCode returns only zero or a negative number.
        double newStdCode = this.GetMinStdCode();

        int PaymentTypeCode = this.GetEPaymentTypeCode();

        DateTime TodayDate = DateTime.Now.Date;


        string mycon = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection myConnection = new SqlConnection(mycon);
        SqlCommand myCommand;
        try
        {
            myCommand = new SqlCommand("Insert_PExamStudents", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@StdCode", newStdCode);
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            myCommand.Parameters.AddWithValue("@SchlCode", ViewState["SchlCode"]);
            myCommand.Parameters.AddWithValue("@PlacementExamCode", ViewState["PlcCode"]);
            myCommand.Parameters.AddWithValue("@FName", ViewState["FName"].ToString());
            myCommand.Parameters.AddWithValue("@LName", ViewState["LName"].ToString());
            myCommand.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            myCommand.Parameters.AddWithValue("@RegisterDate", TodayDate);
            myCommand.Parameters.AddWithValue("@Sent",3);
            myCommand.Parameters.AddWithValue("@Phone", ViewState["Phone"].ToString());
            myCommand.Parameters.AddWithValue("@Tel", ViewState["Mobil"].ToString());
            myCommand.Parameters.AddWithValue("@Cost", 0);
            myCommand.Parameters.AddWithValue("@GroupID",ViewState["GroupID"]);
            myCommand.Parameters.AddWithValue("@PaymentTypeCode", 0);
            myCommand.Parameters.AddWithValue("@DocNumber", "");
            myCommand.Parameters.AddWithValue("@WebID", myGuid);
            myCommand.Parameters.AddWithValue("@Account_Ref", DBNull.Value);
            myCommand.Parameters.AddWithValue("@Customer_Ref", ViewState["Customer_Ref"]);
            myCommand.Parameters.AddWithValue("@ExamSession_Ref", ViewState["ExamSession_ID"]);
            myCommand.Parameters.AddWithValue("@isOK",0);
       

            myConnection.Open();


            // Any affected row counts as success; zero rows leaves the label unchanged.
            if (myCommand.ExecuteNonQuery() > 0)
            {
                // Payment is needed only when ExamCost is present, its text is not "0", and the
                // PayActive setting equals the value compared here. A NULL cost reads as empty
                // text, which is not "0". A cost of 0 or an unset PayActive shows the success
                // message instead.
                if (ViewState["ExamCost"] != null && ViewState["ExamCost"].ToString() != "0" && WebConfigurationManager.AppSettings["PayActive"]=="2372")
                {
                    MustGoToPayment = true;
                }
                else
                {
                    lblMessage.ForeColor = System.Drawing.Color.Green;
                    lblMessage.Text = "ثبت نام در آزمون با موفقیت انجام شد و منتظر تایید مدیریت می باشد";
                    lblMessage.Visible = true;                   
                }
            }
            myConnection.Close();
        }
        catch (SqlException x)
        {
            lblMessage.ForeColor = System.Drawing.Color.Red;
            lblMessage.Text = "خطاي پايگاه داده : " + x.Message;
            lblMessage.Visible = true;

        }

        catch (System.Exception ex)
        {
            lblMessage.ForeColor = System.Drawing.Color.Red;
            lblMessage.Text = "خطا: " + ex.Message;
            lblMessage.Visible = true;
        }

        myConnection.Close();

        // The redirect sits outside the try, so the catch blocks cannot intercept the response
        // ending and overwrite the label.
        if (MustGoToPayment)
        {
            Response.Redirect("~/Students/CompleteExamReg.aspx?ExamCode=" + ViewState["PlcCode"].ToString() + "&WebID=" + myGuid.ToString() + "&StdCode=" + newStdCode.ToString() + "&TCode=" + ViewState["TermCode"].ToString() + "&NCode=" + ViewState["NCode"].ToString());
        }
        

    }
    /// <summary>
    /// Returns the value from GetLastTableID only when it is zero or negative; any positive value
    /// becomes -1. For example, 5 gives -1, while -3 gives -3. Any exception also leaves -1.
    /// </summary>
    public double GetMinStdCode()
    {
        double ret = -1;

        Students std = new Students();
        try
        {
            ret = std.GetLastTableID("WPExamStudents");
            if (ret > 0)   ret = -1;
        }
        catch
        { }

        return ret;
    }
    /// <summary>
    /// Returns the first PeymentTypeCode of this school's payment types with EPayment = 1, or 0
    /// when there is no such row or any error occurs, including a column that GetInt32 cannot read
    /// as an int.
    /// </summary>
    public int GetEPaymentTypeCode()
    {
        string mycon = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int ret = 0;

        SqlConnection myConnection = new SqlConnection(mycon);
        SqlCommand myCommand = new SqlCommand("Select PeymentTypeCode From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) ", myConnection);
        myCommand.CommandType = CommandType.Text;
        myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {

            myConnection.Open();

            SqlDataReader dr = myCommand.ExecuteReader();

            if (dr.Read())
            {
                ret = dr.GetInt32(0);
            }
            dr.Close();
        }
        catch
        { }
        finally
        {
            myConnection.Close();
        }

        return ret;
    }

    /// <summary>
    /// Returns the Account_ID from the first row of GetBankAccounts for this school, or 0 when
    /// there are no rows or the call fails.
    /// </summary>
    public int GetAccountID()
    {
        string mycon = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int ret = 0;

        SqlConnection myConnection = new SqlConnection(mycon);
        SqlCommand myCommand = new SqlCommand("GetBankAccounts", myConnection);
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.Parameters.AddWithValue("@SchoolID",ViewState["SchoolID"]);
        try
        {
            myConnection.Open();
            SqlDataReader dr = myCommand.ExecuteReader();

            if (dr.Read())
            {
                ret = Convert.ToInt32(dr["Account_ID"]);
            }
            dr.Close();
        }
        catch
        { }
        finally
        {
            myConnection.Close();
        }


        return ret;
    }

    /// <summary>
    /// Any row returned by the procedure counts as an existing registration. Errors are swallowed
    /// and give false, so a failed check lets registration continue.
    /// </summary>
    protected bool isExistsPExamStudents()
    {
        string mycon = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        bool ret = false;
        SqlConnection myConnection = new SqlConnection(mycon);
        SqlCommand myCommand = new SqlCommand("IsExistsPExamStudents2", myConnection);
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.Parameters.AddWithValue("@PlacementExamCode", ViewState["PlcCode"]);
        myCommand.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
        myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        myCommand.Parameters.AddWithValue("@ExamSession_Ref", ViewState["ExamSession_ID"]);
        try
        {

            myConnection.Open();

            SqlDataReader dr = myCommand.ExecuteReader();

            if (dr.Read())
            {
                ret = true;
            }
            dr.Close();
        }
        catch
        { }
        finally
        {
            myConnection.Close();
        }

        return ret;
    }
}
