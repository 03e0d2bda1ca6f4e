/*
 * Lets a logged-in reseller view one registration, its received payments and remaining balance,
 * and record or delete payments against it. Every request copies RegCode, NCode and SchoolID from
 * the query string and session into ViewState, which all later queries filter on. A first load
 * then binds the payment list, the balance fields and the registration levels. A payment postback
 * checks the amount against a minimum share of the balance, loads the registration's keys, inserts
 * the payment and refreshes the list and balance. Each database method opens and closes its own
 * connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Sql;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;

public partial class Reseller_RegistrationInfo : System.Web.UI.Page
{
    /// <summary>
    /// These hold values from the registration row. FillReqFlds sets them and btnReg_Click reads
    /// them in the same postback. They are not kept in ViewState, so they start at their defaults
    /// on every request.
    /// </summary>
    private string SchlCode;
    private int PeymentTypeCode;
    private DateTime PaymentDate;
    private int GroupID;
    private string stdCode;
    private int TermCode;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Without a customer in session the page cannot resolve the account reference for a
        // payment, so the user is sent to login.
        if (Session["Customer_ID"] == null)
        {
            Response.Redirect("~/Reseller/Login.aspx");
            return;
        }
        // These ViewState entries are rewritten on postbacks too, so they always reflect the
        // current query string and session rather than what the page first rendered with.
        ViewState["RegCode"] = Request.QueryString["RegCode"];
        ViewState["NCode"] = Registration.GetNCodeByRegCode(ViewState["RegCode"]);
        ViewState["SchoolID"] = Session["SchoolID"];

        // This runs on every request so that RegPercent is present in ViewState whenever FillData
        // computes the minimum payment.
        GetSchoolRegSetting();
        // The dropdown is bound only on the first load. Rebinding on a postback would reset the
        // user's selected payment type before btnReg_Click reads it.
        if (!IsPostBack) GetEPaymentTypeCode();


        if (IsPostBack) return;
        // A Message query value of exactly "0" hides the message area. Any other value, or none,
        // leaves it as the markup defines it.
        if (!string.IsNullOrEmpty(Request.QueryString["Message"]) && Request.QueryString["Message"] == "0")
        {
            divMessage.Visible = false;
        }

        hpPrint.NavigateUrl = "RegInvoice.aspx?ID=" + ViewState["RegCode"].ToString();

        // Panel1 is shown only when the PayActive app setting equals this exact string. A missing
        // setting also hides it.
        if (WebConfigurationManager.AppSettings["PayActive"] != "2372")
        {
            Panel1.Visible = false;
        }
        else
        {
            Panel1.Visible = true;
        }

        // پرداختهای ثبت نام
        GetPayments();

        //پر کردن فیلد های ثبت نام
        FillData();
        // The NCode argument is passed here, but the query reads NCode from ViewState directly.
        LoadRegisterLevels(ViewState["NCode"].ToString(), Convert.ToInt32(ViewState["RegCode"].ToString()));
    }
    public void LoadRegisterLevels(string NCode, int RegisterCode)
    {

        string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(ConnectionString);
        try
        {
            SqlCommand cmd;
            // Rows are ordered by ClassCode descending, and the same ordering is used in
            // GetRemain.
            cmd = new SqlCommand("Select RegisterCode,FName,LName,NCode,ClassCode,TermName,LevelName,RegisterDate,TeacherFullName,FinalSalary,Discount,StdPayment,Remain,Sent,isOK From RegisterReportView  where (NCode=@NCode) and (RegisterCode=@RegisterCode) and (SchoolID=@SchoolID) order by ClassCode Desc", conn);
            cmd.CommandType = CommandType.Text;
            // A timeout of zero lets the query wait indefinitely instead of failing after the
            // default period.
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // The reader is bound straight to the repeater. Binding must complete before the
            // reader is closed.
            Repeater1.DataSource = dr;
            Repeater1.DataBind();
            dr.Close();
        }
        catch (SqlException err)
        {
            FailureText.Text = "خطای پایگاه داده" + err.Message;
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
    protected void GetSchoolRegSetting()
    {
        string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(ConnectionString);
        try
        {
            SqlCommand cmd = new SqlCommand("GetSchoolRegSettings", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // If the school has no settings row, FreeSalary and RegPercent are not set. FillData
            // then reads RegPercent as 0 and applies no minimum.
            if (dr.Read())
            {
                ViewState["FreeSalary"] = Convert.ToBoolean(dr["FreeSalary"]); //آیا امکان تغییر شهریه وجود دارد
                ViewState["RegPercent"] = Convert.ToInt32(dr["RegPercent"].ToString());
            }
            dr.Close();
        }
        catch (SqlException err)
        {
            FailureText.Text = "خطای پایگاه داده" + err.Message;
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
        // This rejects an empty field or a literal "0". Other zero forms such as "0,000" go on to
        // the minimum check.
        if (txtPayment.Text == "" || txtPayment.Text == "0")
        {
            FailureText.Text = "لطفا مبلغ پرداختی را وارد نمائید";
            return;
        }
        decimal salary = Convert.ToInt32(ViewState["Salary"]);
        var MinSalary = Convert.ToInt32(ViewState["MinSalary"]);
        // If FillData never set MinSalary, Convert.ToInt32 of the missing entry gives 0, so any
        // positive amount passes.
        var txpayment = Convert.ToInt32(mdate.moneyToNumber(txtPayment.Text));
        if (txpayment < MinSalary)
        {
            FailureText.Text = "شما می بایست حداقل مبلغ شهریه را پرداخت نمائید";
            return;
        }

        hpPrint.Visible = true;
        string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(ConnectionString);
        try
        {
            // A SchoolID that is not a valid GUID throws here. The general catch then reports it
            // before any insert happens.
            Guid schoolId = new Guid(ViewState["SchoolID"].ToString());

            Guid webID = Guid.NewGuid();
            // This must run before the command is built. It sets PaymentCode in ViewState and
            // fills SchlCode, GroupID, stdCode and TermCode for this request. If no row matches,
            // the strings stay null and the integers stay 0.
            FillReqFlds(ViewState["NCode"].ToString(), Convert.ToInt32(ViewState["RegCode"].ToString()));
            //ورود قسط در سیستم
            SqlCommand cmd = new SqlCommand("insert_Payments", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@PaymentCode", ViewState["PaymentCode"]);
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@SchlCode", SchlCode);
            cmd.Parameters.AddWithValue("@PeymentTypeCode", int.Parse(ddlType.SelectedValue));
            cmd.Parameters.AddWithValue("@PaymentAmount", Convert.ToInt32(Convert.ToDecimal(txtPayment.Text)));
            cmd.Parameters.AddWithValue("@DocNumber", txtDocNumber.Text);
            cmd.Parameters.AddWithValue("@PaymentDate", PaymentDate);
            cmd.Parameters.AddWithValue("@Description", txtDescription.Text);
            cmd.Parameters.AddWithValue("@Sent", 3);
            cmd.Parameters.AddWithValue("@IsLone", 0);
            cmd.Parameters.AddWithValue("@GroupID", GroupID);
            cmd.Parameters.AddWithValue("@stdCode", stdCode);
            cmd.Parameters.AddWithValue("@TermCode", TermCode);
            cmd.Parameters.AddWithValue("@RegisterCode", Convert.ToInt32(ViewState["RegCode"].ToString()));
            cmd.Parameters.AddWithValue("@ReferenceBank", "");
            cmd.Parameters.AddWithValue("@ConfirmPayment", 1);
            cmd.Parameters.AddWithValue("@FromWeb", 1);
            // The account reference comes from the session customer, so the payment is tied to the
            // logged-in reseller.
            cmd.Parameters.AddWithValue("@Account_Ref", reseller.GetAccountID(Convert.ToInt32(Session["Customer_ID"])));
            cmd.Parameters.AddWithValue("@WebID", webID);
            conn.Open();
            cmd.ExecuteNonQuery();


            // These three calls run only if the insert did not throw, because an exception jumps
            // to the catch blocks. Each is given the registration code and the school GUID.
            std.OK_Registration(Convert.ToInt32(ViewState["RegCode"]), Guid.Parse(ViewState["SchoolID"].ToString()));
            std.OK_DiscountWithRegCode(Convert.ToInt32(ViewState["RegCode"]), Guid.Parse(ViewState["SchoolID"].ToString()));
            std.OK_DocumentsWithRegCode(Convert.ToInt32(ViewState["RegCode"]), Guid.Parse(ViewState["SchoolID"].ToString()));


            conn.Close();
            errBox2.Visible = true;
            errBox2.CssClass = "alert alert-success";
            lblMessage.Text = "پرداخت ثبت شد";
            // Reloading after the insert updates the payment list, the remaining balance and the
            // suggested amount to reflect the new payment.
            GetPayments();
            FillData();
             
        }
        catch (SqlException err)
        {
            FailureText.Text = "خطای پایگاه داده";
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            // The failure label is made visible after every attempt, whether the insert succeeded
            // or failed.
            FailureText.Visible = true;
            conn.Close();
        }
    }

    #region public properties
    /// <summary>
    /// This formats and parses money text, converting between grouped display strings and numbers.
    /// </summary>
    protected MyDate mdate = new MyDate();
    /// <summary>
    /// This provides the next payment id and the registration finalizing calls used after a
    /// payment.
    /// </summary>
    Students std = new Students();
    #endregion
    #region public method
    public int GetMinPaymentCode()
    {
        // The payment code is obtained from the Students helper for the WPayments table name, not
        // from the insert itself.
        return std.GetLastTableID("WPayments");
    }
    /// <summary>
    /// Both parameters are accepted, but the NCode filter is taken from ViewState and only
    /// RegisterCode is used from the arguments.
    /// </summary>
    public void FillReqFlds(string NCode, int RegisterCode)
    {
        ViewState["PaymentCode"] = GetMinPaymentCode();
        PeymentTypeCode = int.Parse(ddlType.SelectedValue);
        // Only the date part is kept, so payments recorded on the same day share the same
        // PaymentDate.
        PaymentDate = DateTime.Now.Date;

        string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(ConnectionString);

        try
        {
            SqlCommand cmd;
            cmd = new SqlCommand("Select SchlCode,GroupID,stdCode,TermCode From RegisterReportView  where (NCode=@NCode) and (RegisterCode=@RegisterCode) and (SchoolID=@SchoolID) ", conn);
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                // These typed getters throw if a column is NULL or of another type. The general
                // catch then shows the message and leaves the fields unset.
                SchlCode = dr.GetString(0) ; 
                GroupID = dr.GetInt32(1);
                stdCode = dr.GetString(2);
                TermCode = dr.GetInt32(3);
            }
            dr.Close();
        }
        catch (SqlException err)
        {
            FailureText.Text = "خطای پایگاه داده" + err.Message;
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
    /// This returns the Remain column of the first row, which has the highest ClassCode. It returns
    /// 0 when there is no row or when the query fails.
    /// </summary>
    public int GetRemain(int RegisterCode)
    {
        int RefSalary = 0;
        //جزئیات رشته ثبت نام شده
        string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(ConnectionString);
        try
        {
            SqlCommand cmd;
            // IsNull turns a NULL balance into 0, so the conversion below never receives DBNull.
            cmd = new SqlCommand("Select IsNull(Remain , 0) as Remain From RegisterReportView  where (NCode=@NCode) And (RegisterCode=@RegisterCode) and (SchoolID=@SchoolID) order by ClassCode Desc", conn);
            cmd.CommandType = CommandType.Text;
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                RefSalary = Convert.ToInt32(dr.GetValue(0).ToString());
            }
            dr.Close();
        }
        catch (SqlException err)
        {
            FailureText.Text = "خطای پایگاه داده" + err.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            conn.Close();
        }
        return RefSalary;
    }

    /// <summary>
    /// The dropdown binds to the PeymentTypeCode and PaymentTypeName columns for the current
    /// school. Any error is silently ignored and leaves the list empty.
    /// </summary>
    public int GetEPaymentTypeCode()
    {
        string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int valcode = 0;
        SqlConnection conn = new SqlConnection(ConnectionString);
        SqlCommand cmd = new SqlCommand("Select PeymentTypeCode,PaymentTypeName From PaymentTypes Where (SchoolID=@SchoolID) ", conn);
        cmd.CommandType = CommandType.Text;
        cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            conn.Open();


            SqlDataReader dr = cmd.ExecuteReader();
            ddlType.DataSource = dr;
            ddlType.DataBind();
            dr.Close();
        }
        catch
        {
        }
        finally
        {
            conn.Close();
        }
        return valcode;
    }
    #endregion
    /// <summary>
    /// This resolves the customer id in session to the account reference stored with each payment.
    /// </summary>
    Reseller reseller = new Reseller();
    #region Payment function
    private void GetPayments()
    {
        string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection conn = new SqlConnection(ConnectionString);
        SqlCommand cmd;
        // Payments are matched only by registration code and school, not by NCode.
        cmd = new SqlCommand("Select * From RecievedPayments_View Where (RegisterCode=@RegisterCode)And(SchoolID=@SchoolID) ", conn);
        cmd.CommandType = CommandType.Text;
        cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        cmd.Parameters.AddWithValue("@RegisterCode", ViewState["RegCode"]);
        try
        {
            conn.Open();

            SqlDataReader dr = cmd.ExecuteReader();
            rptr.DataSource = dr;
            rptr.DataBind();
            dr.Close();
        }
        catch
        {
        }
        finally
        {
            conn.Close();
        }
    }
    private void FillData()
    {
        if (ViewState["RegCode"] != null)
        {
            // Salary holds the remaining balance, not the full fee. Later payments are therefore
            // measured against what is still owed.
            ViewState["Salary"] = GetRemain(Convert.ToInt32(ViewState["RegCode"].ToString()));
            if (ViewState["Salary"] != null)
            {
                txtFinalSalary.Text = mdate.numberToMoney(ViewState["Salary"].ToString(), true);
                int MinSalary = 0;
                if (Convert.ToInt32(ViewState["RegPercent"]) > 0)
                {
                     // The product is taken as long so large balances don't overflow int before
                     // dividing. For example, a balance of 100,000,000 at 30 percent gives
                     // 3,000,000,000 / 100 = 30,000,000, while the intermediate product exceeds
                     // int's range. A balance of 1,500,000 at 30 percent gives 450,000.
                     MinSalary = (int)(((long)Convert.ToInt32(ViewState["Salary"]) * Convert.ToInt32(ViewState["RegPercent"])) / 100);
                    // MinSalary is stored only when the percent is positive. Otherwise, any value
                    // stored by an earlier call stays in ViewState.
                    ViewState["MinSalary"] = MinSalary;
                }
                lblminSalary.Text = Convert.ToDecimal(MinSalary).ToString("N0");
                // The payment field is prefilled with the whole remaining balance in grouped form,
                // for example 1,500,000.
                txtPayment.Text = Convert.ToDecimal(ViewState["Salary"]).ToString("N0");
            }
        }

    }

    protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
    {

        // The command argument carries the payment code of the clicked row. The school id is added
        // so only that school's payment is targeted.
        if (e.CommandName == "del")
        {
            string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection conn = new SqlConnection(ConnectionString);
            try
            {
                SqlCommand cmd = new SqlCommand("DeletePayment", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@PaymentCode", e.CommandArgument);
                cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                conn.Open();
               // The refresh happens only when the procedure reports affected rows. A delete that
               // matches nothing leaves the page as it is.
               if (cmd.ExecuteNonQuery() > 0)
               {

                    GetPayments();
                    FillData();
                }
            }
            catch (Exception ex)
            {
                FailureText.Text ="خطای پایگاه داده:"+ex.Message;
                
            }
            conn.Close();
        }
    }



    #endregion
    protected MyDate mydate1 = new MyDate();
}
