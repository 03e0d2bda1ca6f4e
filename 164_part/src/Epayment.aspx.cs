/*
 * Starts an online tuition payment for a student registration and hands the student to the payment
 * gateway the school chose. On first load, Page_Load checks the student cookie and stores the
 * national code and school in ViewState. It then reads school settings, the salary figures, the
 * registration rows, the level group and the school's gateways, and keeps them in ViewState for
 * the postback. Button1_Click checks class capacity and the minimum payment, then picks a branch
 * by the gateway type number. Every branch inserts an EPayments row, writes its order id into the
 * student cookie, and then redirects, posts a form or emits a script toward the gateway.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Web.Configuration;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Net;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Net.Security;
using Newtonsoft.Json;

/// <summary>
/// Implements IRequiresSessionState so that the type 3 gateway branch can write the authority value
/// into Session.
/// </summary>
public class Students_EPayment : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected System.Web.UI.WebControls.Literal FailureText;
    protected System.Web.UI.WebControls.Repeater Repeater1;
    protected System.Web.UI.WebControls.Label lblError;
    protected System.Web.UI.HtmlControls.HtmlGenericControl errBox;
    protected System.Web.UI.WebControls.TextBox txtAmount;
    protected System.Web.UI.WebControls.Label lblMinSalary;
    protected System.Web.UI.WebControls.TextBox txtPayment;
    protected System.Web.UI.WebControls.DropDownList ddlGetWays;
    protected System.Web.UI.WebControls.Button Button1;
    protected System.Web.UI.WebControls.Button Button2;
    protected System.Web.UI.WebControls.Literal lblmessage;
    /// <summary>
    /// Helper that records payments and rewrites the student cookie; each payment branch calls both
    /// on the same instance.
    /// </summary>
    private Students std = new Students();
    MyDate mdate = new MyDate();
    private MellatPayment mellatpayment = new MellatPayment();
    private SamanPayment samanpayment = new SamanPayment();
    private PasargadPayment pasargadpayment = new PasargadPayment();
    private MyWebSite myweb = new MyWebSite();
    private Zarin ZarinPayment = new Zarin();
    /// <summary>
    /// These static readonly settings are read from appSettings once, when the type is first used,
    /// so changing them needs an application restart to take effect.
    /// </summary>
    public static readonly string MellatActive = System.Configuration.ConfigurationManager.AppSettings["Mellat"];
    public static readonly string ParsianActive =
         System.Configuration.ConfigurationManager.AppSettings["Parsian"];
    public static readonly string PgwSite =
        System.Configuration.ConfigurationManager.AppSettings["PgwSite"];
    public static readonly string Mellat2Active = System.Configuration.ConfigurationManager.AppSettings["Mellat2"];
    public static readonly string Mellat2WebServ = System.Configuration.ConfigurationManager.AppSettings["Mellat2WebServ"];
    public static readonly string SamanActive = System.Configuration.ConfigurationManager.AppSettings["Saman"];
    public static readonly string PgwSEP = System.Configuration.ConfigurationManager.AppSettings["PgwSEP"];
    public static readonly string PgwSAD = System.Configuration.ConfigurationManager.AppSettings["PgwSAD"];
  
    /// <summary>
    /// Created only inside the type 3 gateway branch.
    /// </summary>
    private FENRERA.EShopServiceSoapClient fenrera;
    /// <summary>
    /// Id returned by Insert_EPayments for the current click. It is sent to every gateway as the
    /// order or invoice number and appended to callback URLs as OrderID.
    /// </summary>
    int PayOrderId;
    /// <summary>
    /// Shape of the JSON reply read in the type 6 branch: an OrderID of 0 means the request was
    /// refused and Messages explains why, otherwise RefID is passed to the browser script.
    /// </summary>
    public class ResultMessage
    {
        public long OrderID { get; set; }
        public string Messages { get; set; }
        public string RefID { get; set; }
    }

    /// <summary>
    /// Runs on every request, postbacks included, so NCode and SchoolID are refreshed from the
    /// cookie each time. The remaining figures are computed only on the first load and then survive
    /// in ViewState until Button1_Click reads them.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Response.Redirect(string) ends the response, so a missing cookie, a missing value or an
        // empty value never reaches the code below.
        if (Request.Cookies["StdCookie"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
        }
        else
        {
            if (Request.Cookies["StdCookie"]["NCode"] == null || Request.Cookies["StdCookie"]["SchoolID"] == null)
            {
                Response.Redirect("~/Students/Login.aspx");
            }
            else
            {
                if (Request.Cookies["StdCookie"]["NCode"].ToString() == "" || Request.Cookies["StdCookie"]["SchoolID"].ToString() == "")
                {
                    Response.Redirect("~/Students/Login.aspx");
                }
                else
                {
                    // Both keys are copied into ViewState because every query helper below reads
                    // them from there rather than from the cookie.
                    this.ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
                    this.ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();

                }
            }
        }
        // The order below matters: GetSchoolRegSetting fills FreeSalary, GetFinalSalary fills
        // MinSalary and StdPayment, and GetLevelGrpID must run before GetSchoolGetways, which
        // filters the gateways by LevelGrpID.
        if (!IsPostBack)
        {
			if (this.ViewState["SchoolID"]!=null)
			{
				GetSchoolRegSetting();
			}
			// The registration code comes from the Reg query string and must parse as an int,
			// because every later step converts it with Convert.ToInt32.
			this.ViewState["RegCode"] = Request.QueryString["Reg"];
            this.ViewState["Amount"] = 0;
            if (this.ViewState["RegCode"] != null)
            {
                this.ViewState["FinalSalary"] = GetFinalSalary(Convert.ToInt32(this.ViewState["RegCode"].ToString()));
                this.ViewState["Remain"] = GetRemain(Convert.ToInt32(this.ViewState["RegCode"].ToString()));
                // By default the amount to pay is the whole remaining balance; the text box can
                // change it only when FreeSalary is on.
                this.ViewState["Amount"] = this.ViewState["Remain"];
                int msalary = Convert.ToInt32(ViewState["MinSalary"]);
                lblMinSalary.Text = mdate.numberToMoney(msalary.ToString(),true);
                int RegPercent = 0;
                int WaitPercent = 0;
                // Both percentages come back through ref parameters and replace the RegPercent
                // that GetSchoolRegSetting stored earlier.
                myweb.GetForcePaymentPercent(this.ViewState["SchoolID"].ToString(),Convert.ToInt32(this.ViewState["FinalSalary"].ToString()),ref RegPercent,ref WaitPercent);
                this.ViewState["RegPercent"] =RegPercent ;
                this.ViewState["WaitPercent"] = WaitPercent;
            }
            // Convert.ToBoolean(null) is false, so a school with no settings row gets a read-only
            // amount equal to Remain.
            if (Convert.ToBoolean(this.ViewState["FreeSalary"]))
            {
                txtPayment.Enabled = true;
                txtPayment.Text = this.ViewState["Amount"].ToString();
            }
            else
            {
                txtPayment.Text = this.ViewState["Amount"].ToString();
            }
            // Writes the cookie with the registration code and the amount, and "0" in the slot
            // where the payment branches later put PayOrderId.
            std.SetNewCookie(this.ViewState["NCode"].ToString(), this.ViewState["SchoolID"].ToString(), "yes", "", ""
                  , this.ViewState["RegCode"].ToString(), this.ViewState["Amount"].ToString()
                  , "0", "0", "");
            txtAmount.Text = mdate.numberToMoney(this.ViewState["Amount"].ToString(),true);
            // Binds the registration rows to Repeater1; the NCode argument is not used, because
            // the query reads NCode from ViewState.
            LoadRegisterLevels(this.ViewState["NCode"].ToString(),Convert.ToInt32(this.ViewState["RegCode"].ToString()));
			GetLevelGrpID(this.ViewState["NCode"].ToString(),Convert.ToInt32(this.ViewState["RegCode"].ToString()));
            GetSchoolGetways();
        }
    }
	/// <summary>
	/// Reads the first row of the GetSchoolRegSettings procedure. If no row comes back, FreeSalary
	/// and RegPercent stay unset and the page falls back to a fixed amount.
	/// </summary>
	protected void GetSchoolRegSetting()
	{
		 string strConnection = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(strConnection);
        try
        {

            SqlCommand cmd = new SqlCommand("GetSchoolRegSettings", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            // A CommandTimeout of 0 makes ADO.NET wait without limit; every query in this page
            // uses it.
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@SchoolID", this.ViewState["SchoolID"]);
            con.Open();
			SqlDataReader rd = cmd.ExecuteReader();
			if (rd.Read())
            {
				// FreeSalary is stored as the raw column value and converted with
				// Convert.ToBoolean wherever it is read.
				this.ViewState["FreeSalary"] =rd["FreeSalary"];
				this.ViewState["RegPercent"] =Convert.ToInt32(rd["RegPercent"].ToString());
			}
            rd.Close();
        }
        catch (SqlException exp)
        {
            FailureText.Text = "خطای پایگاه داده" + exp.Message;
        }
        catch (Exception exp)
        {
            FailureText.Text = exp.Message;
        }
        finally
        {
            // Each helper opens its own connection and closes it in finally, so an error shown in
            // FailureText still releases the connection.
            con.Close();
        }
		
		
	}
    /// <summary>
    /// Binds every matching row to Repeater1, newest class first, for display. Errors are shown in
    /// FailureText and leave the repeater unbound.
    /// </summary>
    public void LoadRegisterLevels(string NCode,int RegisterCode)
    {
        string strConnection = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(strConnection);
        try
        {

            SqlCommand cmd = new SqlCommand("Select RegisterCode,ClassCode,TermName,LevelName,RegisterDate,TeacherFullName,FinalSalary"
                + ",Discount,StdPayment,Remain,Sent,isOK From RegisterReportView " +
                " where (NCode=@NCode) and (RegisterCode=@RegisterCode) and (SchoolID=@SchoolID) order by ClassCode Desc", con);
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@NCode", this.ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            cmd.Parameters.AddWithValue("@SchoolID", this.ViewState["SchoolID"]);
            con.Open();
            SqlDataReader rd = cmd.ExecuteReader();
            // The repeater consumes the live reader during DataBind, so the reader can be closed
            // only after binding.
            Repeater1.DataSource = rd;
            Repeater1.DataBind();
            rd.Close();
        }
        catch (SqlException exp)
        {
            FailureText.Text = "خطای پایگاه داده" + exp.Message;
        }
        catch (Exception exp)
        {
            FailureText.Text = exp.Message;
        }
        finally
        {
            con.Close();
        }
    }
    /// <summary>
    /// Returns the isOK flag of the first row, taken in descending ClassCode order, and records
    /// that row's ClassCode. With no row or on error it returns false and leaves ClassCode at 0.
    /// </summary>
    public bool isRegisterOK()
    {
        bool rt = false;
		// ClassCode is reset first so that HasClassCapasity always receives a value, even when the
		// query finds no row.
		ViewState["ClassCode"]=0;
        string strConnection = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(strConnection);
        try
        {

            SqlCommand cmd = new SqlCommand("Select RegisterCode,isOK,ClassCode From RegisterReportView " +
                " where (NCode=@NCode) and (RegisterCode=@RegisterCode) and (SchoolID=@SchoolID) order by ClassCode Desc", con);
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@NCode", this.ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@RegisterCode", this.ViewState["RegCode"]);
            cmd.Parameters.AddWithValue("@SchoolID", this.ViewState["SchoolID"]);
            con.Open();
            SqlDataReader rd = cmd.ExecuteReader();
            if (rd.Read())
            {
                rt = Convert.ToBoolean(rd["isOK"]);
				this.ViewState["ClassCode"]=rd["ClassCode"];
			}
            rd.Close();
        }
        catch (SqlException exp)
        {
            FailureText.Text = "خطای پایگاه داده" + exp.Message;
        }
        catch (Exception exp)
        {
            FailureText.Text = exp.Message;
        }
        finally
        {
            con.Close();
        }
		return rt;
    }
	/// <summary>
	/// Stores the LevelGrpID of the first row, taken in descending ClassCode order, or 0 when none
	/// is found, for GetSchoolGetways to filter by.
	/// </summary>
	public void GetLevelGrpID(string NCode, int RegisterCode)
    {
		this.ViewState["LevelGrpID"]=0;
        string strConnection = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(strConnection);
        try
        {

            SqlCommand cmd = new SqlCommand("Select LevelGrpID From RegisterReportView " +
                " where (NCode=@NCode) and (RegisterCode=@RegisterCode) and (SchoolID=@SchoolID) order by ClassCode Desc", con);
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@NCode", this.ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            cmd.Parameters.AddWithValue("@SchoolID", this.ViewState["SchoolID"]);
            con.Open();
            SqlDataReader rd = cmd.ExecuteReader();
            if (rd.Read())
            {
                this.ViewState["LevelGrpID"] = rd["LevelGrpID"];
            }
            rd.Close();
        }
        catch (SqlException exp)
        {
            FailureText.Text = "خطای پایگاه داده" + exp.Message;
        }
        catch (Exception exp)
        {
            FailureText.Text = exp.Message;
        }
        finally
        {
            con.Close();
        }
    }
    /// <summary>
    /// Validates the amount, then creates the payment order and starts the gateway handshake for
    /// the gateway chosen in ddlGetWays. At most one type branch below matches, because each one
    /// compares the same string.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
		errBox.Visible = false;
		// Because && short-circuits, isRegisterOK runs first and sets ViewState ClassCode before
		// HasClassCapasity reads it. An already accepted registration skips the capacity check
		// entirely.
		if (!isRegisterOK() && !HasClassCapasity(this.ViewState["ClassCode"].ToString()))
		{
			lblError.Text = "ظرفیت این کلاس تکمیل شده است و امکان پرداخت وجود ندارد" ;
			errBox.Visible = true;
			return;
		}
        // MinSalary comes from GetFinalSalary, which adds StuffPrice to it: for example 550000 +
        // 50000 = 600000.
        int msalary = Convert.ToInt32(ViewState["MinSalary"]);
        if (Convert.ToBoolean(ViewState["FreeSalary"]))
        {
            // When FreeSalary is off, this block is skipped and the amount stays at the Remain
            // value set on first load, whatever the text box holds.
            if (this.txtPayment.Text == "0" || this.txtPayment.Text == "")
            {
                this.lblError.Text = "لطفا مبلغ پرداختی را وارد نمایید";
                this.errBox.Visible = true;
                return;
            }
            this.ViewState["Amount"] = mdate.moneyToNumber(this.txtPayment.Text);
            // The new payment plus what was already paid must reach the minimum. For example,
            // 300000 + 200000 = 500000 is below 600000, so the click is rejected.
            if (Convert.ToInt32(this.ViewState["Amount"]) + Convert.ToInt32(this.ViewState["StdPayment"]) < msalary)
            {
                this.lblError.Text = "شما می بایست حداقل قابل پرداخت شهریه را پرداخت نمایید";
                this.errBox.Visible = true;
                return;
            }
        }
        ViewState["GetID"] = ddlGetWays.SelectedValue;
        string MerchantID;
		// Nothing happens unless the amount is nonzero, the PayActive setting holds the expected
		// value and a gateway is selected.
		if (this.ViewState["Amount"].ToString() != "0"  && WebConfigurationManager.AppSettings["PayActive"] == "2372" && this.ViewState["GetID"] != null)
		{
			ViewState["GetwayType"] =myweb.GetSchoolGetwayType(Convert.ToInt32(ViewState["GetID"]));
			// Gateway properties arrive as one string of name=value pairs split on '%', for
			// example "MerchantID=abc%Password=x". The text after the last '=' becomes the value.
			if (ViewState["GetwayType"].ToString() == "5")
			{
				MerchantID = "";
                string GetwayProps=myweb.GetGetwayProp(Convert.ToInt32(this.ViewState["GetID"]));
                string[] Props=GetwayProps.Split('%');
                foreach (string prop in Props)
                {
                    // IndexOf is a substring test, so any piece that contains the name matches,
                    // and a later match overwrites an earlier one.
                    if (prop.IndexOf("MerchantID")>=0)
                    {
                        MerchantID=prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                }
				try
				{
					Guid SchoolID = new Guid(this.ViewState["SchoolID"].ToString());
					// Each branch first records the payment order; the returned id becomes the
					// order number the gateway sees and the key that its callback brings back.
					this.PayOrderId = std.Insert_EPayments(SchoolID
						, "Registration"
						, this.ViewState["RegCode"].ToString()
						, ""
						, Int32.Parse(this.ViewState["Amount"].ToString())
						, DateTime.Now.Date
						, ""
						, "پرداخت اینترنتی شهریه"
						, Int32.Parse(this.ViewState["GetID"].ToString()));
					// The cookie is rewritten with the new order id so that the callback page can
					// relate the gateway's reply to this registration.
					std.SetNewCookie(this.ViewState["NCode"].ToString(), this.ViewState["SchoolID"].ToString(), "yes", "", ""
						, this.ViewState["RegCode"].ToString(), this.ViewState["Amount"].ToString()
						, this.PayOrderId.ToString(), "0", "");

					// Stops .NET from sending an Expect: 100-continue header on outgoing POSTs;
					// this is a process-wide ServicePointManager setting.
					ServicePointManager.Expect100Continue = false;
					var zp = new zarinpal.PaymentGatewayImplementationService();
					int amnt = Convert.ToInt32(this.ViewState["Amount"].ToString());
					// Integer division drops the last digit: 123456 becomes 12345.
					amnt = amnt / 10;
					string url;
					// On return, url holds the value that is then stored as the payment token and
					// appended to Zarin.ZarinGetway for the redirect.
					int status = zp.PaymentRequest(MerchantID , amnt, "پرداخت شهریه دوره", "", "", Zarin.ZarinCallbackPage + "?OrderID=" + this.PayOrderId.ToString(), out url);

					// A status of 100 is treated as success; any other code is turned into text by
					// ZarinPayment.ZarinError.
					if (status == 100)
					{   //successfull
						std.Update_EPayments_Token(this.PayOrderId, url);

                        // When the EnableZarinGate setting is "1", the "/ZarinGat" suffix is added
                        // to the gateway address.
                        if ((WebConfigurationManager.AppSettings["EnableZarinGate"] != null) && (WebConfigurationManager.AppSettings["EnableZarinGate"] == "1"))
                        {
                            Response.Redirect(Zarin.ZarinGetway + url + "/ZarinGat");
                        }
                        else
                        {
                            Response.Redirect(Zarin.ZarinGetway + url);
                        }
					}
					else //not successfull
					{
						lblmessage.Text = "خطای پرداخت : " + ZarinPayment.ZarinError(status);
						lblmessage.Visible = true;

					}
				}
				catch (Exception exc)
				{
					lblmessage.Text = "Error: " + exc.Message;
					lblmessage.Visible = true;
				}
			}
            // Type 1 reads TerminalID, Username and Password from the gateway properties and makes
            // a SOAP pay request.
            if (ViewState["GetwayType"].ToString() == "1")
            {
                string TerminalID = "";
                string UserName = "";
                string Password = "";
                string GetwayProps = myweb.GetGetwayProp(Convert.ToInt32(this.ViewState["GetID"]));
                string[] Props = GetwayProps.Split('%');
                foreach (string prop in Props)
                {
                    if (prop.IndexOf("TerminalID") >= 0)
                    {
                        TerminalID = prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                    if (prop.IndexOf("Username") >= 0)
                    {
                        UserName = prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                    if (prop.IndexOf("Password") >= 0)
                    {
                        Password = prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                }
                try
                {
                    Guid SchoolID = new Guid(this.ViewState["SchoolID"].ToString());
                    this.PayOrderId = std.Insert_EPayments(SchoolID
                        , "Registration"
                        , this.ViewState["RegCode"].ToString()
                        , ""
                        , Int32.Parse(this.ViewState["Amount"].ToString())
                        , DateTime.Now.Date
                        , ""
                        , "پرداخت اینترنتی شهریه"
                        , Int32.Parse(this.ViewState["GetID"].ToString()));
                    std.SetNewCookie(this.ViewState["NCode"].ToString(), this.ViewState["SchoolID"].ToString(), "yes", "", ""
                        , this.ViewState["RegCode"].ToString(), this.ViewState["Amount"].ToString()
                        , this.PayOrderId.ToString(), "0", "");
                    // Date and time strings are produced by the mellatpayment helper and sent as
                    // the request's local date and time.
                    string strDate = mellatpayment.SetDefaultDate();
                    string strTime = mellatpayment.SetDefaultTime();

                    this.BypassCertificateError();
                    BankMellat.PaymentGatewayClient mellatProxy = new BankMellat.PaymentGatewayClient();
                    // The amount is sent unscaled here, unlike the type 5 branch; TerminalID must
                    // parse as Int64 or the catch shows the error.
                    string RetStr= mellatProxy.bpPayRequest(Int64.Parse(TerminalID)
                        , UserName, Password, this.PayOrderId
                        , Int64.Parse(this.ViewState["Amount"].ToString())
                        , strDate
                        , strTime, "", MellatPayment.MellatcallbackPage + "?OrderID=" + this.PayOrderId.ToString()
                        , 0);
                    // The reply is a comma list such as "0,AB12CD". A first field of "0" means
                    // accepted, and the second field is passed to the page's postRefId script.
                    string[] retArr = RetStr.Split(',');
                    if (retArr[0]=="0")
                    {
                        ClientScript.RegisterStartupScript(typeof(Page),
                                  "ClientScript", "<script language='javascript' type='text/javascript'> postRefId('" + retArr[1] + "');</script> ", false);
                    }
                    else
                    {
                        lblmessage.Text = mellatpayment.RetMellatErrorMessage(retArr[0]);
                        lblmessage.Visible = true;
                    }
                }
                catch (Exception exc)
                {
                    lblmessage.Text = "Error: " + exc.Message;
                    lblmessage.Visible = true;
                }

            }
            // Type 4 needs only MerchantID; the browser-side saderatpost script does the actual
            // post using the amount, order id, merchant and callback.
            if (ViewState["GetwayType"].ToString() == "4")
            {
                MerchantID = "";
                string GetwayProps = myweb.GetGetwayProp(Convert.ToInt32(this.ViewState["GetID"]));
                string[] Props = GetwayProps.Split('%');
                foreach (string prop in Props)
                {
                    if (prop.IndexOf("MerchantID") >= 0)
                    {
                        MerchantID = prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                    if (prop.IndexOf("Password") >= 0)
                    {
                        string Toman = prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                }
                try
                {
                    Guid SchoolID = new Guid(this.ViewState["SchoolID"].ToString());
                    this.PayOrderId = std.Insert_EPayments(SchoolID
                        , "Registration"
                        , this.ViewState["RegCode"].ToString()
                        , ""
                        , Int32.Parse(this.ViewState["Amount"].ToString())
                        , DateTime.Now.Date
                        , ""
                        , "پرداخت اینترنتی شهریه"
                        , Int32.Parse(this.ViewState["GetID"].ToString()));
                    std.SetNewCookie(this.ViewState["NCode"].ToString(), this.ViewState["SchoolID"].ToString(), "yes", "", ""
                        , this.ViewState["RegCode"].ToString(), this.ViewState["Amount"].ToString()
                        , this.PayOrderId.ToString(), "0", "");

                    this.BypassCertificateError();
                    // A nonpositive order id is treated as a failed insert, and no script is
                    // emitted.
                    if (this.PayOrderId > 0)
                    {

                        // Builds an inline call that runs when the page loads;
                        // RegisterStartupScript places it after the form, so the controls already
                        // exist.
                        string frmtxt =
                            "<script language='javascript' type='text/javascript'> saderatpost('"
                            +
                            this.ViewState["Amount"] +
                            "','" + this.PayOrderId.ToString() + "','" + MerchantID + "','"
                            + SaderatPayment.SaderatcallbackPage +
                            "');</script> ";
                        ClientScript.RegisterStartupScript(typeof(Page),
                                  "ClientScript", frmtxt, false);
                    }
                    else
                    {
                        lblmessage.Text = "امکان پرداخت به علت بروز خطا وجود ندارد";
                        lblmessage.Visible = true;
                    }
                }
                catch (Exception exc)
                {
                    lblmessage.Text = "Error: " + exc.Message;
                    lblmessage.Visible = true;
                }

            }
            // Type 3 reads its account, callback page and gateway page from appSettings rather
            // than from the gateway properties.
            if (ViewState["GetwayType"].ToString() == "3")
            {
                Guid SchoolID = new Guid(this.ViewState["SchoolID"].ToString());
                this.PayOrderId = std.Insert_EPayments(SchoolID
                    , "Registration"
                    , this.ViewState["RegCode"].ToString()
                    , ""
                    , Int32.Parse(this.ViewState["Amount"].ToString())
                    , DateTime.Now.Date
                    , ""
                    , "پرداخت اینترنتی شهریه"
                    , Int32.Parse(this.ViewState["GetID"].ToString()));
                std.SetNewCookie(this.ViewState["NCode"].ToString(), this.ViewState["SchoolID"].ToString(), "yes", "", ""
                    , this.ViewState["RegCode"].ToString(), this.ViewState["Amount"].ToString()
                    , this.PayOrderId.ToString(), "0", "");

                string strConnection = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
                System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(strConnection);
                long Authority;
                byte Status;
                try
                {
                    fenrera = new FENRERA.EShopServiceSoapClient();
                    Authority = 0;
                    Status = 0;
                    int Amount = int.Parse(this.ViewState["Amount"].ToString());
                    string serverSignatureBack = WebConfigurationManager.AppSettings["callbackPage"];
                    string pgwPage = WebConfigurationManager.AppSettings["pgwPage"];
                    // Authority and Status are ref values filled by the service; both are reset to
                    // 0 first so that a call that throws leaves known values.
                    fenrera.PinPaymentRequest(WebConfigurationManager.AppSettings["loginAccount"],
                                    Amount,
                                    this.PayOrderId,
                                    serverSignatureBack,
                                    ref Authority, ref Status);
                    // Status 0 means the request was accepted: the authority is kept in Session
                    // for the return trip, and the browser goes to pgwPage?au=<authority>.
                    if (Status == 0)
                    {
                        Session["authority"] = Authority.ToString();
                        Response.Redirect(pgwPage + "?au=" + Authority.ToString(), true);
                    }
                    else
                    {
                        // A nonzero status is shown by its name in the FENRERASolmedex.PgwStatus
                        // enum.
                        lblmessage.Text = "Status : " + ((FENRERASolmedex.PgwStatus)Status).ToString();
                    }
                }
                catch (System.Data.SqlClient.SqlException)
                {
                    lblmessage.Text = "خطاي پايگاه داده";
                }
                catch (System.Exception ex)
                {
                    lblmessage.Text = "ERROR : " + ex.Message;
                }
                con.Close();
            }
            // Type 2 works like type 4 but calls the samanpost script with the SamanPayment
            // callback page.
            if (ViewState["GetwayType"].ToString() == "2")
            {
                MerchantID = "";
                string GetwayProps = myweb.GetGetwayProp(Convert.ToInt32(this.ViewState["GetID"]));
                string[] Props = GetwayProps.Split('%');
                foreach (string prop in Props)
                {
                    if (prop.IndexOf("MerchantID") >= 0)
                    {
                        MerchantID = prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                }
                try
                {
                    Guid SchoolID = new Guid(this.ViewState["SchoolID"].ToString());
                    this.PayOrderId = std.Insert_EPayments(SchoolID
                        , "Registration"
                        , this.ViewState["RegCode"].ToString()
                        , ""
                        , Int32.Parse(this.ViewState["Amount"].ToString())
                        , DateTime.Now.Date
                        , ""
                        , "پرداخت اینترنتی شهریه"
                        , Int32.Parse(this.ViewState["GetID"].ToString()));
                    std.SetNewCookie(this.ViewState["NCode"].ToString(), this.ViewState["SchoolID"].ToString(), "yes", "", ""
                        , this.ViewState["RegCode"].ToString(), this.ViewState["Amount"].ToString()
                        , this.PayOrderId.ToString(), "0", "");

                    this.BypassCertificateError();
                    if (this.PayOrderId > 0)
                    {

                        string frmtxt =
                            "<script language='javascript' type='text/javascript'> samanpost('"
                            +
                            this.ViewState["Amount"] +
                            "','" + this.PayOrderId.ToString() + "','" + MerchantID + "','"
                            + SamanPayment.SamancallbackPage +
                            "');</script> ";
                        ClientScript.RegisterStartupScript(typeof(Page),
                                  "ClientScript", frmtxt, false);
                    }
                    else
                    {
                        lblmessage.Text = "امکان پرداخت به علت بروز خطا وجود ندارد";
                        lblmessage.Visible = true;
                    }
                }
                catch (Exception exc)
                {
                    lblmessage.Text = "Error: " + exc.Message;
                    lblmessage.Visible = true;
                }

            }
			// Type 6 sends a hand-built JSON request to the Mellat2WebServ address and relies on
			// the reply for both the remote order id and the reference id.
			if(ViewState["GetwayType"].ToString()=="6")
			{
				try
				{
					Guid SchoolID = new Guid(this.ViewState["SchoolID"].ToString());
					this.PayOrderId = std.Insert_EPayments(SchoolID
						, "Registration"
						, this.ViewState["RegCode"].ToString()
						, ""
						, Int32.Parse(this.ViewState["Amount"].ToString())
						, DateTime.Now.Date
						, ""
						, "پرداخت اینترنتی شهریه"
						, Int32.Parse(this.ViewState["GetID"].ToString()));
					std.SetNewCookie(this.ViewState["NCode"].ToString(), this.ViewState["SchoolID"].ToString(), "yes", "", ""
						, this.ViewState["RegCode"].ToString(), this.ViewState["Amount"].ToString()
						, this.PayOrderId.ToString(), "0", "");
					// The order id is also kept in ViewState, unlike in the other branches.
					this.ViewState["PayOrderId"] = this.PayOrderId;
					string strDate = mellatpayment.SetDefaultDate();
					string strTime = mellatpayment.SetDefaultTime();
					// The browser name from the request's capabilities and the client's
					// REMOTE_ADDR go into the request as Agent and IP.
					HttpBrowserCapabilities browser = Request.Browser;
					string strBrowser = browser.Browser;


					long Amount = Int32.Parse(this.ViewState["Amount"].ToString()) ;
					string TerminalId = "YOUR_ASKING_CODE";
					string strIP = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
					string callback = MellatPayment.MellatcallbackPage ;

					// Amount, BankID and OrderID are written as bare JSON numbers and the other
					// values as quoted strings; PayerID and CallBackParam are sent as null.
					String strRequest = "{\"Payment\":{\"IP\": \"" + strIP + "\",\"Agent\": \"" + strBrowser + "\",\"Amount\":" + Amount +
						" ,\"BankID\": " + 1 + " ,\"AskingCode\": \"" + TerminalId + "\"}," +
						"\"BankParameter\":{\"PayRequest\":{\"AdditonalData\": \"\",\"PayerID\" : null}," +
						"\"CallBackParam\": null," +
						"\"OrderID\": " + this.PayOrderId.ToString() + ",\"Action\": \"bpPayRequest\"," +
						"\"CallBackUrl\": \"" + callback + "\"}}";
					string URL = Mellat2WebServ;
					HttpWebRequest req = (HttpWebRequest)WebRequest.Create(URL);
					req.ContentType = "application/json; charset=utf-8";
					req.Method = "POST";

					using (StreamWriter streamWriter = new StreamWriter(req.GetRequestStream()))
					{
						streamWriter.Write(strRequest);
						streamWriter.Flush();
					}

					// GetResponse throws a WebException for HTTP error statuses, which the catch
					// below turns into an error message.
					HttpWebResponse httpResponse = (HttpWebResponse)req.GetResponse();
					using (StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream()))
					{
						String resultRespond = streamReader.ReadToEnd();
						ResultMessage result = JsonConvert.DeserializeObject<ResultMessage>(resultRespond);
						long ID = result.OrderID;
						// An OrderID of 0 means the service refused the request; any other value
						// is recorded against the local order through InsertKhcai before RefID is
						// checked.
						if (ID == 0)
						{
							lblmessage.Text = result.Messages;
							lblmessage.Visible = true;
						}
						else
						{
							std.InsertKhcai(this.PayOrderId, ID);
							// Trim throws on a null RefID, and the catch below then shows that
							// exception's message.
							if (result.RefID.Trim() != "")
							{
								ClientScript.RegisterStartupScript(typeof(Page),
								"ClientScript", "<script language='javascript' type='text/javascript'> postRefId('" + result.RefID + "');</script> ", false);
							}
							else
							{
								lblmessage.Text = result.Messages;
								lblmessage.Visible = true;
							}
						}
					}
				}
				catch (Exception exc)
				{
					lblmessage.Text = "Error: " + exc.Message;
					lblmessage.Visible = true;
				}

			}
			// Type 7 signs the invoice fields with an RSA private key and posts them as a form
			// through DataPost.
			if (ViewState["GetwayType"].ToString() == "7")
			{
				#region
				string TerminalCode="";
				string MerchantCode="";
				string PrivateKey="";
                string PasargadCallBack = PasargadPayment.PasargadcallbackPage;
                string GetwayProps = myweb.GetGetwayProp(Convert.ToInt32(this.ViewState["GetID"]));
                string[] Props = GetwayProps.Split('%');
                foreach (string prop in Props)
                {
                    if (prop.IndexOf("TerminalCode") >= 0)
                    {
                        TerminalCode = prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                    if (prop.IndexOf("MerchantCode") >= 0)
                    {
                        MerchantCode = prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                    if (prop.IndexOf("PrivateKey") >= 0)
                    {
						// PrivateKey takes the text after the first '=', not the last, because the
						// value is RSA key XML whose Base64 fields can end in '=' padding.
						PrivateKey= prop.Substring(prop.IndexOf('=') + 1);
                    }
					
                }
				try
				{
					Guid SchoolID = new Guid(this.ViewState["SchoolID"].ToString());
					this.PayOrderId = std.Insert_EPayments(SchoolID
						, "Registration"
						, this.ViewState["RegCode"].ToString()
						, ""
						, Int32.Parse(this.ViewState["Amount"].ToString())
						, DateTime.Now.Date
						, ""
						, "پرداخت اینترنتی شهریه"
						, Int32.Parse(this.ViewState["GetID"].ToString()));
					std.SetNewCookie(this.ViewState["NCode"].ToString(), this.ViewState["SchoolID"].ToString(), "yes", "", ""
						, this.ViewState["RegCode"].ToString(), this.ViewState["Amount"].ToString()
						, this.PayOrderId.ToString(), "0", "");
					// Both stamps use "yyyy/MM/dd HH:mm:ss" and are sent both inside the signed
					// string and as separate form fields, so each pair must match exactly.
					String timeStamp = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
					String invoiceDate = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");


					// FromXmlString throws if PrivateKey is empty or malformed, which the catch
					// turns into an error message.
					RSACryptoServiceProvider provider = new RSACryptoServiceProvider();
					provider.FromXmlString(PrivateKey);

					// Fields are joined with '#' and enclosed by '#', in a fixed order: merchant,
					// terminal, order, invoice date, amount, callback, action, timestamp. For
					// example "#M#T#57#...#500000#cb#1003#...#".
					String strData = "#" + MerchantCode + "#" + TerminalCode + "#" + this.PayOrderId.ToString() + "#" + invoiceDate + "#" + this.ViewState["Amount"].ToString() +
						"#" + PasargadCallBack + "#1003#" + timeStamp + "#";


					// SignData hashes the UTF-8 bytes with SHA-1 and signs the digest; the Base64
					// result becomes the sign field.
					byte[] data = provider.SignData(Encoding.UTF8.GetBytes(strData), new SHA1CryptoServiceProvider());
					string sign = Convert.ToBase64String(data);
					DataPost post = new DataPost();
					post.Url = PasargadPayment.PepSite;
					post.FormName = "form1";
					post.Method = "post";
					post.AddKey("merchantCode",MerchantCode);
					post.AddKey("terminalCode", TerminalCode);
					post.AddKey("amount", this.ViewState["Amount"].ToString());
					post.AddKey("redirectAddress", PasargadCallBack);
					post.AddKey("invoiceNumber", this.PayOrderId.ToString());
					post.AddKey("invoiceDate", invoiceDate);
					// The action value must equal the one inside the signed string, or the
					// signature will not match.
					post.AddKey("action", "1003");
					post.AddKey("sign", sign);
					post.AddKey("timeStamp", timeStamp);
					post.Post();
				}
				catch (Exception exc)
				{
					 lblmessage.Text = "Error: " + exc.Message;
					lblmessage.Visible = true;
				}
				#endregion
            }
			// Type 8 asks a token service for a token, stores it on the order, and then posts the
			// token and the merchant id to TejaratSite.
			if (ViewState["GetwayType"].ToString() == "8")
			{
				#region

				MerchantID = "";
				string SHA1Key = "";
				string TejaratCallBack = TejaratPayment.TejaratcallbackPage;
				string GetwayProps = myweb.GetGetwayProp(Convert.ToInt32(this.ViewState["GetID"]));
				string[] Props = GetwayProps.Split('%');
				foreach (string prop in Props)
				{
					if (prop.IndexOf("MerchantID") >= 0)
					{
						MerchantID = prop.Substring(prop.LastIndexOf('=') + 1);
					}
					if (prop.IndexOf("SHA1") >= 0)
					{
						SHA1Key=prop.Substring(prop.LastIndexOf('=') + 1);
					}
				}

				try
				{
					Guid SchoolID = new Guid(this.ViewState["SchoolID"].ToString());
					this.PayOrderId = std.Insert_EPayments(SchoolID
						, "Registration"
						, this.ViewState["RegCode"].ToString()
						, ""
						, Int32.Parse(this.ViewState["Amount"].ToString())
						, DateTime.Now.Date
						, ""
						, "پرداخت اینترنتی شهریه"
						, Int32.Parse(this.ViewState["GetID"].ToString()));
					std.SetNewCookie(this.ViewState["NCode"].ToString(), this.ViewState["SchoolID"].ToString(), "yes", "", ""
						, this.ViewState["RegCode"].ToString(), this.ViewState["Amount"].ToString()
						, this.PayOrderId.ToString(), "0", "");
					if (this.PayOrderId > 0)
					{


						Tejarat_GetToken.TokensClient client = new Tejarat_GetToken.TokensClient();
						Tejarat_GetToken.tokenResponse response = client.MakeToken(this.ViewState["Amount"].ToString(), MerchantID,
							this.PayOrderId.ToString(), "", "",
							TejaratCallBack, "پرداخت اینترنتی شهریه");
						// The token is saved before the form is posted, so the callback can find
						// the order by its token.
						std.Update_EPayments_Token(this.PayOrderId, response.token);
						DataPost post = new DataPost();
						post.Url = TejaratPayment.TejaratSite;
						post.FormName = "form11";
						post.Method = "post";
						post.AddKey("token", response.token);
						post.AddKey("merchantId", MerchantID);
						post.Post();
					}
				}
				catch (Exception exc)
				{
					lblmessage.Text = "Error: " + exc.Message;
					lblmessage.Visible = true;
				}
				#endregion
			}
			// Type 9 sends a signed JSON request and, on success, redirects to the gateway's
			// purchase page with the returned token.
			if (ViewState["GetwayType"].ToString() == "9")
			{
				#region
				// Melli
				MelliPaymentRequest request = new MelliPaymentRequest();

				if (Request.Url != null)
				{
					request.ReturnUrl =
						string.Format(
						"{0}://{1}/{2}/MelliCallback.aspx", Request.Url.Scheme, Request.Url.Authority, "Students");
				}
				string GetwayProps = myweb.GetGetwayProp(Convert.ToInt32(this.ViewState["GetID"]));
				string[] Props = GetwayProps.Split('%');
				foreach (string prop in Props)
				{
					if (prop.IndexOf("MerchantID") >= 0)
					{
						request.MerchantId = prop.Substring(prop.LastIndexOf('=') + 1);
					}
					if (prop.IndexOf("TerminalID") >= 0)
					{
						request.TerminalId = prop.Substring(prop.LastIndexOf('=') + 1);
					}
					if (prop.IndexOf("MerchantKey") >= 0)
					{
						// MerchantKey, like PrivateKey, uses the first '=' because it is Base64
						// and can end in '=' padding.
						request.MerchantKey = prop.Substring(prop.IndexOf('=') + 1);
					}
				}


				try
				{
					Guid SchoolID = new Guid(this.ViewState["SchoolID"].ToString());
					this.PayOrderId = std.Insert_EPayments(SchoolID
						, "Registration"
						, this.ViewState["RegCode"].ToString()
						, ""
						, Int32.Parse(this.ViewState["Amount"].ToString())
						, DateTime.Now.Date
						, ""
						, "پرداخت اینترنتی شهریه"
						, Int32.Parse(this.ViewState["GetID"].ToString()));
					std.SetNewCookie(this.ViewState["NCode"].ToString(), this.ViewState["SchoolID"].ToString(), "yes", "", ""
						, this.ViewState["RegCode"].ToString(), this.ViewState["Amount"].ToString()
						, this.PayOrderId.ToString(), "0", "");

					if (this.PayOrderId > 0)
					{
						request.OrderId = this.PayOrderId.ToString();
						request.Amount = System.Convert.ToInt64(this.ViewState["Amount"]);
						request.LocalDateTime = DateTime.Now;

						// The plain signature text is "TerminalId;OrderId;Amount", for example
						// "T1;57;500000", encoded as UTF-8.
						var sign = System.Text.Encoding.UTF8.GetBytes(string.Format("{0};{1};{2}", request.TerminalId, request.OrderId, request.Amount.ToString()));
						var TripleDes = System.Security.Cryptography.SymmetricAlgorithm.Create("TripleDes");
						TripleDes.Mode = System.Security.Cryptography.CipherMode.ECB;
						TripleDes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
						// The key is the Base64-decoded MerchantKey; ECB mode uses no IV, so the
						// zero IV has no effect. The result is encrypted with PKCS7 padding and
						// Base64 encoded.
						var Encryptor = TripleDes.CreateEncryptor(System.Convert.FromBase64String(request.MerchantKey), new byte[8]);
						string signData = System.Convert.ToBase64String(Encryptor.TransformFinalBlock(sign, 0, sign.Length));
						request.SignData = signData;
						string URL = string.Format("{0}/api/v0/Request/PaymentRequest", MelliPayment.SadadSite);
						string data = JsonConvert.SerializeObject(request);

						HttpWebRequest req = (HttpWebRequest)WebRequest.Create(URL);
						req.ContentType = "application/json; charset=utf-8";
						req.Method = "POST";

						using (StreamWriter streamWriter = new StreamWriter(req.GetRequestStream()))
						{
							streamWriter.Write(data);
							streamWriter.Flush();
						}

						// A reply that deserializes to null produces neither a redirect nor a
						// message.
						HttpWebResponse httpResponse = (HttpWebResponse)req.GetResponse();
						using (StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream()))
						{
							String resultRespond = streamReader.ReadToEnd();
							PayResultData result = JsonConvert.DeserializeObject<PayResultData>(resultRespond);
							if (result != null)
							{
								// ResCode "0" is success: the token is stored on the order and the
								// browser goes to Purchase/Index?token=<token>.
								if (result.ResCode == "0")
								{
									std.Update_EPayments_Token(this.PayOrderId,result.Token);
									Response.Redirect(string.Format("{0}/Purchase/Index?token={1}", MelliPayment.SadadSite, result.Token));
								}
								else
								{
									lblmessage.Text = "Error: " + result.Description;
									lblmessage.Visible = true;
								}
							}
						}

					}
				}
				catch (Exception exc)
				{
					 lblmessage.Text = "Error: " + exc.Message;
					lblmessage.Visible = true;
				}
				#endregion
			}
		}
	}
	
	 /// <summary>
	 /// Replaces the process-wide ServicePointManager callback, so it affects every later outgoing
	 /// HTTPS call in the application, not just this page's.
	 /// </summary>
	 private void BypassCertificateError()
    {
        ServicePointManager.ServerCertificateValidationCallback =
        delegate(
            Object sender1,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors){
            
                // The server certificate is accepted only when the platform reported no SSL policy
                // errors.
                return sslPolicyErrors == SslPolicyErrors.None;

        };
    }
    /// <summary>
    /// Fills ddlGetWays with the school's gateways for the current level group, showing GetwayName
    /// and using GetID as the value that Button1_Click reads. Errors are swallowed and leave the
    /// list empty.
    /// </summary>
    public string GetSchoolGetways()
    {
        string CompRet = "";
        string strConnection = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(strConnection);
        SqlCommand cmd = new SqlCommand("GetSchoolGetways", con);
        cmd.CommandType = System.Data.CommandType.StoredProcedure;
        cmd.CommandTimeout = 0;
        cmd.Parameters.AddWithValue("@All", false);
        cmd.Parameters.AddWithValue("@SchoolID", this.ViewState["SchoolID"]);
        // LevelGrpID must already be in ViewState; Page_Load calls GetLevelGrpID first.
        cmd.Parameters.AddWithValue("@LevelGrpID", this.ViewState["LevelGrpID"]);

        try
        {
            con.Open();
            SqlDataReader rd = cmd.ExecuteReader();
			ddlGetWays.DataTextField = "GetwayName";
            ddlGetWays.DataValueField = "GetID";
            ddlGetWays.DataSource = rd;
            ddlGetWays.DataBind();
            rd.Close();
        }
        catch
        {
        }
        finally
        {
            con.Close();
        }

        return CompRet;
    }
    /// <summary>
    /// Returns the Remain of the first matching row, taken in descending ClassCode order, with null
    /// mapped to 0. It returns 0 when no row is found or on error.
    /// </summary>
    public int GetRemain(int RegisterCode)
    {
        int rt = 0;
        string strConnection = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(strConnection);
        try
        {
            SqlCommand cmd = new SqlCommand("Select IsNull(Remain , 0) as Remain From RegisterReportView " +
                " where (NCode=@NCode) And (RegisterCode=@RegisterCode) and (SchoolID=@SchoolID) order by ClassCode Desc", con);
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@NCode", this.ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@SchoolID", this.ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            con.Open();
            SqlDataReader rd = cmd.ExecuteReader();
            if (rd.Read())
            {
                rt = Convert.ToInt32(rd.GetValue(0).ToString());
            }
            rd.Close();
        }
        catch (SqlException exp)
        {
            FailureText.Text = "خطای پایگاه داده" + exp.Message;
        }
        catch (Exception exp)
        {
            FailureText.Text = exp.Message;
        }
        finally
        {
            con.Close();
        }
        return rt;
    }
    /// <summary>
    /// Returns FinalSalary and, as a side effect, stores StdPayment and MinSalary (plus StuffPrice)
    /// in ViewState for Page_Load and Button1_Click.
    /// </summary>
    public int GetFinalSalary(int RegisterCode)
    {
        int rt = 0;
        string strConnection = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(strConnection);
        try
        {
            SqlCommand cmd = new SqlCommand("Select IsNull(FinalSalary , 0) as FinalSalary,IsNull(StdPayment,0) as StdPayment"
                + ",MinSalary,IsNull(StuffPrice,0) as StuffPrice " +
                "From RegisterReportView " +
                " where (NCode=@NCode) And (RegisterCode=@RegisterCode) and (SchoolID=@SchoolID) order by ClassCode Desc", con);
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@NCode", this.ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@SchoolID", this.ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            con.Open();
            SqlDataReader rd = cmd.ExecuteReader();
            if (rd.Read())
            {
                // StuffPrice and FinalSalary are null-safe through IsNull. MinSalary is not, so a
                // null MinSalary throws, and the catch leaves the return value at 0.
                int stuffPrice = Convert.ToInt32(rd["StuffPrice"]);
                rt = Convert.ToInt32(rd.GetValue(0).ToString());
                this.ViewState["StdPayment"] = rd["StdPayment"];
                this.ViewState["MinSalary"] = Convert.ToInt32(rd["MinSalary"]) + stuffPrice;
            }
            rd.Close();
        }
        catch (SqlException exp)
        {
            FailureText.Text = "خطای پایگاه داده" + exp.Message;
        }
        catch (Exception exp)
        {
            FailureText.Text = exp.Message;
        }
        finally
        {
            con.Close();
        }
        return rt;
    }
    /// <summary>
    /// Reports whether the class has a free seat. A missing class row or any error leaves the
    /// answer true.
    /// </summary>
    private bool HasClassCapasity(string ClassCode)
	{
		bool canRegist=true;
		string strConnection = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
		System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(strConnection);
		SqlCommand cmd= new SqlCommand("Select Capacity,RegCount From ClassesView Where ClassCode=@ClassCode And SchoolID=@SchoolID", con);
		cmd.CommandType = System.Data.CommandType.Text;
		cmd.CommandTimeout = 0;
		cmd.Parameters.AddWithValue("@ClassCode", ClassCode);
		cmd.Parameters.AddWithValue("@SchoolID", this.ViewState["SchoolID"]);

		try
		{
			con.Open();
			SqlDataReader rd=cmd.ExecuteReader();
			if (rd.HasRows && rd.Read())
			{
				// The class counts as full once RegCount reaches Capacity: 29 < 30 gives true,
				// while 30 < 30 gives false.
				canRegist=Convert.ToInt32(rd["RegCount"])<Convert.ToInt32(	rd["Capacity"]);
				
			}
			rd.Close();
		
		}
		catch
		{
		}
		finally
		{
			con.Close();
		}
		return canRegist;
	}
}
