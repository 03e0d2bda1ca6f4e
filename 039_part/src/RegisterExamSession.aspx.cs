/*
 * Lets a guest register for one exam session of the school named in the "Guest" cookie. A first
 * GET reads the session ID from the query string, lists the session in a repeater and caches its
 * details in ViewState. A postback from the register button checks the captcha, rejects a national
 * code already registered and rejects a full session, then inserts a student row. When the exam
 * has a cost and the payment switch in app settings is on, the guest is redirected on to finish
 * the registration with the new identifiers.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Security.Cryptography;
using MSCaptcha;
using System.Drawing;

public partial class Guest_RegisterExamSession : System.Web.UI.Page
{
    Students std = new Students();

    protected void Page_Load(object sender, EventArgs e)
    {
        // The three checks run in this order so that each indexer is read only after the one
        // before it proved non-null, and any missing or empty school ID sends the visitor back to
        // the start page.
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
        // Stored on every request, postbacks included, so every query below reads the current
        // cookie value.
        ViewState["SchoolID"] = Request.Cookies["Guest"]["SchoolID"].ToString();

        // On postback the session ID and details cached on the first GET are reused from ViewState
        // and are not reloaded here.
        if (IsPostBack)
            return;

        if (!string.IsNullOrEmpty(Request.QueryString["ID"]))
        {
            ViewState["ExamSession_ID"] = Request.QueryString["ID"];
            if (ViewState["ExamSession_ID"] != null)
            {
                LoadExamSession();
                LoadExamSessionInfo();
            }
        }
    }

    /// <summary>
    /// Binds every row of the SelectExamSession result to Repeater1 for display; a failure only
    /// fills FailureText and leaves the repeater empty.
    /// </summary>
    public void LoadExamSession()
    {
        string ConStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection myCon = new SqlConnection(ConStr);
        try
        {
            SqlCommand myCMD = new SqlCommand("SelectExamSession", myCon);
            myCMD.CommandType = CommandType.StoredProcedure;
            myCMD.Parameters.AddWithValue("@ExamSession_ID", ViewState["ExamSession_ID"]);
            myCMD.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            myCon.Open();

            SqlDataReader rs = myCMD.ExecuteReader();

            this.Repeater1.DataSource = rs;
            this.Repeater1.DataBind();

            rs.Close();

        }
        catch (SqlException ex)
        {
            this.FailureText.Text = "خطای پایگاه داده" + ex.Message;
        }
        catch (Exception ex)
        {
            this.FailureText.Text = ex.Message;
        }
        finally
        {
            myCon.Close();
        }
    }

    /// <summary>
    /// Runs the same procedure as LoadExamSession but keeps only the first row's fields in
    /// ViewState, where btnReg_Click, DoRegister and isExistsPExamStudents read them; with no row
    /// the keys keep their earlier values or stay null.
    /// </summary>
    public void LoadExamSessionInfo()
    {
        string ConStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myCon = new SqlConnection(ConStr);
        try
        {
            SqlCommand myCMD = new SqlCommand("SelectExamSession", myCon);
            myCMD.CommandType = CommandType.StoredProcedure;
            myCMD.Parameters.AddWithValue("@ExamSession_ID", ViewState["ExamSession_ID"]);
            myCMD.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            myCon.Open();

            SqlDataReader rs = myCMD.ExecuteReader();

            if (rs.Read())
            {
                ViewState["PlcCode"] = rs["ExamSession_PlacementExams_Ref"];
                ViewState["SchlCode"] = rs["SchlCode"];
                ViewState["ExamCost"] = rs["ExamCost"];
                ViewState["TermCode"] = rs["TermCode"];
                ViewState["GroupID"] = rs["GroupID"];
                ViewState["ExamSession_Capacity"] = rs["ExamSession_Capacity"];
                ViewState["RegCount"] = rs["RegCount"];
            }
            rs.Close();

        }
        catch (SqlException ex)
        {
            this.FailureText.Text = "خطای پایگاه داده" + ex.Message;
        }
        catch (Exception ex)
        {
            this.FailureText.Text = ex.Message;
        }
        finally
        {
            myCon.Close();

        }
    }

    protected void btnReg_Click(object sender, EventArgs e)
    {
        // Both keys come only from a successful first load, so a page opened without a valid ID
        // can never register.
        if (ViewState["PlcCode"] == null || ViewState["ExamSession_ID"] == null)
            return;

        Captcha1.ValidateCaptcha(txtCaptcha.Text.Trim());

        if (Captcha1.UserValidated)
        {
            // The duplicate check matches the national code within this exam, school and session.
            if (isExistsPExamStudents(txtNCode.Text))
            {
                lblMessage.ForeColor = System.Drawing.Color.Red;
                lblMessage.Text = "شما قبلا در این آزمون ثبت نام نموده اید";
                lblMessage.Visible = true;
                return;
            }
            // Reloaded here so the capacity check uses the database's current registration count,
            // not the count cached when the page was first shown.
            LoadExamSessionInfo();
            int capacity = Convert.ToInt32(ViewState["ExamSession_Capacity"]);
            int reg = Convert.ToInt32(ViewState["RegCount"]);
            // For example a capacity of 30 with 30 registrations counts as full; a missing value
            // converts to 0, so a session with no capacity figure is also treated as full.
            if (capacity <= reg)
            {
                lblMessage.ForeColor = System.Drawing.Color.Red;
                lblMessage.Text = "متاسفانه ظرفیت تکمیل شده است";
                lblMessage.Visible = true;
                return;
            }
            DoRegister();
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
    /// Inserts the registration and then either shows a pending-approval message or sends the guest
    /// to payment; the new row is linked to the payment page by the fresh WebID.
    /// </summary>
    private void DoRegister()
    {
        Guid WebID = Guid.NewGuid();

        bool IsPay = false;
        // Always zero or below, see GetMinStdCode; the same value goes into the insert and into
        // the redirect's StdCode.
        double MinID = GetMinStdCode();

        int epTypeCode = GetEPaymentTypeCode();
        DateTime TodayDate = DateTime.Now.Date;


        string ConStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myCon = new SqlConnection(ConStr);

        SqlCommand myCMD;
        try
        {

            // Cost, payment type, customer and isOK are inserted as 0, and Sent as 3, whatever the
            // exam's cost.
            myCMD = new SqlCommand("Insert_PExamStudents", myCon);
            myCMD.CommandType = CommandType.StoredProcedure;
            myCMD.Parameters.AddWithValue("@StdCode", MinID);
            myCMD.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            myCMD.Parameters.AddWithValue("@SchlCode", ViewState["SchlCode"]);
            myCMD.Parameters.AddWithValue("@PlacementExamCode", ViewState["PlcCode"]);
            myCMD.Parameters.AddWithValue("@FName", txtFName.Text);
            myCMD.Parameters.AddWithValue("@LName", txtLname.Text);
            myCMD.Parameters.AddWithValue("@NCode", txtNCode.Text);
            myCMD.Parameters.AddWithValue("@RegisterDate", TodayDate);
            myCMD.Parameters.AddWithValue("@Sent", 3);
            myCMD.Parameters.AddWithValue("@Phone", txtTel.Text);
            myCMD.Parameters.AddWithValue("@Tel", txtMobile.Text);
            myCMD.Parameters.AddWithValue("@Cost", 0);
            myCMD.Parameters.AddWithValue("@GroupID", ViewState["GroupID"]);
            myCMD.Parameters.AddWithValue("@PaymentTypeCode", 0);            
            myCMD.Parameters.AddWithValue("@DocNumber", "");
            myCMD.Parameters.AddWithValue("@WebID",WebID);
            myCMD.Parameters.AddWithValue("@Account_Ref", DBNull.Value);
            myCMD.Parameters.AddWithValue("@Customer_Ref",0);
            myCMD.Parameters.AddWithValue("@ExamSession_Ref", ViewState["ExamSession_ID"]);
            myCMD.Parameters.AddWithValue("@isOK", 0);

            myCon.Open();
            int ret = myCMD.ExecuteNonQuery();
            // ret is the affected-row count; if it is 0, neither the message nor the payment flag
            // is set.
            if (ret > 0)
            {
                // The cost test compares text, so a stored 0 gives "0" and skips payment; payment
                // also needs the PayActive setting to equal this exact string.
                if (ViewState["ExamCost"] != null && ViewState["ExamCost"].ToString() != "0" && System.Web.Configuration.WebConfigurationManager.AppSettings["PayActive"] == "2372")
                {
                    IsPay = true;
                }
                else
                {
                    lblMessage.ForeColor = System.Drawing.Color.Green;
                    lblMessage.Text = "ثبت نام در آزمون با موفقیت انجام شد و منتظر تایید مدیریت می باشد";
                    lblMessage.Visible = true;
                }
            }
            myCon.Close();

        }
        catch (SqlException ex)
        {
            lblMessage.ForeColor = System.Drawing.Color.Red;
            lblMessage.Text = "خطاي پايگاه داده : " + ex.Message;
            lblMessage.Visible = true;
        }
        catch (Exception ex)
        {
            lblMessage.ForeColor = System.Drawing.Color.Red;
            lblMessage.Text = "خطا: " + ex.Message;
            lblMessage.Visible = true;
        }
        myCon.Close();
        // The redirect runs after the try block, so the abort that Response.Redirect raises is not
        // turned into an error message by the catch clauses.
        if (IsPay)
        {
            Response.Redirect("~/Guest/CompleteExamReg.aspx?ExamCode=" + ViewState["PlcCode"].ToString() + "&WebID=" + WebID.ToString() + "&StdCode=" + MinID.ToString() + "&TCode=" + ViewState["TermCode"].ToString() + "&NCode=" + txtNCode.Text); 
        }
        
    }

    /// <summary>
    /// Starts at -1 and replaces any positive result from GetLastTableID with -1, so only a zero or
    /// negative value passes through: 57 gives -1, -12 gives -12, and an exception gives -1.
    /// </summary>
    public Double GetMinStdCode()
    {
        double MinStdCode = -1;
        Students stdinfo = new Students();
        try
        {
            MinStdCode = stdinfo.GetLastTableID("WPExamStudents");
            if (MinStdCode > 0)
            {
                MinStdCode = -1;
            }
        }
        catch
        {
        }
        return MinStdCode;
    }

    /// <summary>
    /// Returns the first PaymentTypes code flagged EPayment for this school, or 0 when there is no
    /// row or the query fails; GetInt32 needs that column to be an int.
    /// </summary>
    public int GetEPaymentTypeCode()
    {
        string ConStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int Pmcode = 0;
        SqlConnection myCon = new SqlConnection(ConStr);
        SqlCommand myCMD = new SqlCommand("Select PeymentTypeCode From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) ", myCon);
        myCMD.CommandType = CommandType.Text;
        myCMD.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            myCon.Open();

            SqlDataReader rs = myCMD.ExecuteReader();

            if (rs.Read())
            {
                Pmcode = rs.GetInt32(0);
            }
            rs.Close();

        }
        catch
        {
        }
        finally
        {
            myCon.Close();
        }
        return Pmcode;

    }

    /// <summary>
    /// Returns Account_ID from the first row of GetBankAccounts for this school, or 0 when there is
    /// no row or any error occurs.
    /// </summary>
    public int GetAccountID()
    {
        string ConStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int Account_ID = 0;
        SqlConnection myCon = new SqlConnection(ConStr);
        SqlCommand myCMD = new SqlCommand("GetBankAccounts", myCon);
        myCMD.CommandType = CommandType.StoredProcedure;
        myCMD.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            myCon.Open();

            SqlDataReader rs = myCMD.ExecuteReader();

            if (rs.Read())
            {
                Account_ID = Convert.ToInt32(rs["Account_ID"]);
            }
            rs.Close();

        }
        catch
        {
        }
        finally
        {
            myCon.Close();
        }
        return Account_ID;

    }

    /// <summary>
    /// True when IsExistsPExamStudents returns at least one row; column values are ignored, and any
    /// error yields false, which lets registration go on.
    /// </summary>
    protected bool isExistsPExamStudents(string nCode)
    {
        string ConStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        bool Result = false;
        SqlConnection myCon = new SqlConnection(ConStr);
        SqlCommand myCMD = new SqlCommand("IsExistsPExamStudents", myCon);
        myCMD.CommandType = CommandType.StoredProcedure;
        myCMD.Parameters.AddWithValue("@PlacementExamCode", ViewState["PlcCode"]);
        myCMD.Parameters.AddWithValue("@NCode", nCode);
        myCMD.Parameters.AddWithValue("@SchoolID",ViewState["SchoolID"]);
        myCMD.Parameters.AddWithValue("@ExamSession_Ref", ViewState["ExamSession_ID"]);
        try
        {
            myCon.Open();

            SqlDataReader rs = myCMD.ExecuteReader();

            if (rs.Read())
            {
                Result = true;
            }
            rs.Close();

        }
        catch
        {
        }
        finally
        {
            myCon.Close();
        }
        return Result;

    }

}
