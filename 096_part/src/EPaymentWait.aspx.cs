/*
 * Lets a logged-in student pay all or part of a wait-list fee online, through one of the bank
 * gateways the school allows. On first load, Page_Load reads the student's national code and
 * school from the StdCookie cookie. It then loads the student's wait-list rows, the fee, the
 * latest wait id, that entry's level group and the gateways for that group, and shows a minimum
 * payable amount derived from a wait percent. Button1_Click checks the entered amount against that
 * minimum and the fee, records a pending e-payment order and writes the order id into the student
 * cookie. It then starts the gateway-specific request by redirecting, posting a form or
 * registering a client script. ViewState carries NCode, SchoolID, WebID, Amount, WaitID and
 * LevelGrpID from the load stage to the click, so the first-load steps must have run before a
 * click can work.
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
using System.IO; 
using System.Net; 
using System.Data.SqlClient; 
using Newtonsoft.Json; 

/// <summary> 
/// Summary description for EPayment 
/// </summary> 
public partial class Students_EPaymentWait : System.Web.UI.Page 
{
    /// <summary>
    /// Shape of the JSON reply from the type-6 payment service; Json.NET fills these properties by
    /// matching names case-insensitively, and any property missing from the reply keeps its
    /// default, 0 for OrderID and null for the strings.
    /// </summary>
    public class ResultMessage
    {
        /// <summary>
        /// Zero means the remote service created no order; the click handler then shows Messages
        /// and goes no further.
        /// </summary>
        public long OrderID { get; set; }
        public string Messages { get; set; }
        /// <summary>
        /// Reference handed to the client-side postRefId function when it is not blank.
        /// </summary>
        public string RefID { get; set; }
    }

    /// <summary>
    /// Helper objects created with each page instance; ASP.NET builds a new page per request, so
    /// they carry nothing from one request to the next.
    /// </summary>
    private MyDate mdate = new MyDate();
    private MellatPayment mellatpayment = new MellatPayment();
    private Students std = new Students();
    private MyWebSite myweb = new MyWebSite();
    private Zarin ZarinPayment = new Zarin();
    /// <summary>
    /// Read once from appSettings when the class is first used and then shared by all requests; a
    /// missing key gives null. Mellat2WebServ is the endpoint URL for type-6 requests in the click
    /// handler.
    /// </summary>
    public static readonly string MellatActive = ConfigurationManager.AppSettings["Mellat"];
    public static readonly string ParsianActive = ConfigurationManager.AppSettings["Parsian"];
    public static readonly string PgwSite = ConfigurationManager.AppSettings["PgwSite"];
    public static readonly string SamanActive = ConfigurationManager.AppSettings["Saman"];
    public static readonly string PgwSEP = ConfigurationManager.AppSettings["PgwSEP"];
    public static readonly string Mellat2WebServ = ConfigurationManager.AppSettings["Mellat2WebServ"];
    public static readonly string PgwSAD = ConfigurationManager.AppSettings["PgwSAD"];

    /// <summary>
    /// Order id returned by Insert_EPayments in the click handler; it is sent to the gateway and
    /// put into callback URLs, so each branch sets it before contacting the bank.
    /// </summary>
    private int PayOrderId;
    /// <summary>
    /// SOAP client created only in the type-3 branch of the click handler.
    /// </summary>
    private FENRERA.EShopServiceSoapClient fenrera;

    /// <summary>
    /// Guards the page with the student cookie, then on the first request only gathers everything
    /// the payment form needs; postbacks only refresh NCode and SchoolID.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e) 
    {
        // The checks run in this order because the sub-key indexer gives null for a missing value,
        // and calling ToString on that null in the empty-string test would throw; any failed check
        // sends the user to the login page.
        if (Request.Cookies["StdCookie"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }

        if (Request.Cookies["StdCookie"]["NCode"] == null ||
            Request.Cookies["StdCookie"]["SchoolID"] == null)
        {
            Response.Redirect("~/Students/Login.aspx"); return;
        }

        if (Request.Cookies["StdCookie"]["NCode"].ToString() == "" ||
            Request.Cookies["StdCookie"]["SchoolID"].ToString() == "")
        {
            Response.Redirect("~/Students/Login.aspx"); return;
        }

        // These two values are refreshed from the cookie on every request, postbacks included, and
        // every database method below reads SchoolID from ViewState rather than from a parameter.
        ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();

        ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();

        if (!IsPostBack)
        {
            // Order matters here: WebID must be in ViewState before GetSalary, LoadWaitLevels and
            // GetLastWaitID, which pass ViewState["WebID"] to the procedure, not their WebID
            // argument. WaitID must exist before GetLevelGrpID, whose LevelGrpID then filters
            // GetSchoolGetways.
            GetSchoolRegSetting();
            ViewState["WebID"] = Request.QueryString["WebID"];
            // Guid.Parse throws when the WebID query value is missing or is not a GUID, and
            // nothing here catches it. The fee is the Salary of the first wait-list row, or 0 when
            // there is none or the query fails.
            ViewState["Amount"] = GetSalary(ViewState["NCode"].ToString(), Guid.Parse(ViewState["WebID"].ToString()));
            txtAmount.Text = ViewState["Amount"].ToString();
            // Stores the fee in the student cookie with the order-id slot set to "0", since no
            // payment order exists yet on first load.
            std.SetNewCookie(ViewState["NCode"].ToString(),
                            ViewState["SchoolID"].ToString(),
                            "yes", "", "", "0", ViewState["Amount"].ToString(), "0", "0", ViewState["WebID"].ToString());
            LoadWaitLevels(ViewState["NCode"].ToString(), new Guid((String)ViewState["WebID"]));
            ViewState["WaitID"] = GetLastWaitID(ViewState["NCode"].ToString(), new Guid((String)ViewState["WebID"]));
            GetLevelGrpID(Convert.ToInt32(ViewState["WaitID"]));
            GetSchoolGetways();

            int RegPercent = 0;
            int WaitPercent = 0;
            // GetForcePaymentPercent fills both percents through its ref parameters; the
            // WaitPercent it returns replaces the one GetSchoolRegSetting stored moments earlier.
            myweb.GetForcePaymentPercent(ViewState["SchoolID"].ToString(),
                 Convert.ToInt32(ViewState["Amount"]),
                 ref RegPercent,
                 ref WaitPercent);
            ViewState["RegPercent"] = RegPercent;
            ViewState["WaitPercent"] = WaitPercent;

            int MinSalary = 0;
            // MinSalary stays 0 unless a positive wait percent is set. The fee is widened to long
            // before multiplying so large fees do not overflow int: 2,000,000 × 30 / 100 =
            // 600,000. Integer division drops any fraction, so 1,000,005 × 30 / 100 gives 300,001.
            if ((ViewState["WaitPercent"] != null) &&
                 (Convert.ToInt32(ViewState["WaitPercent"]) > 0))
            {
                MinSalary = (int)(Convert.ToInt64(ViewState["Amount"]) *
                             Convert.ToInt32(ViewState["WaitPercent"]) / 100);
            }
            // Button1_Click parses this formatted text back with moneyToNumber for its minimum
            // check, so that check depends on the two helpers reading each other's format.
            lblMinSalary.Text = mdate.numberToMoney(MinSalary.ToString(), true);
        }
    }


    /// <summary>
    /// Looks up the level group of one wait entry within the current school and stores it in
    /// ViewState. It starts at 0, so a missing row or a database error still leaves a value for
    /// GetSchoolGetways to send. Errors go to FailureText instead of being thrown.
    /// </summary>
    public void GetLevelGrpID(int WaitID)
    {
        ViewState["LevelGrpID"] = 0;
        string strConnection =
               System.Web.Configuration.WebConfigurationManager.ConnectionStrings
               ["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(strConnection);
        try
        {
            SqlCommand myCommand = new SqlCommand
                ("Select LevelGrpID From WaitListView " +
                 " where (WaitID=@WaitID) and " +
                 "(SchoolID=@SchoolID) ", myConnection);
            myCommand.CommandType = CommandType.Text;
            // A CommandTimeout of 0 lets the query wait without any time limit; the other commands
            // in this page that set it do the same.
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@WaitID", WaitID);
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

            myConnection.Open();
            SqlDataReader reader = myCommand.ExecuteReader();
            // Only the first matching row is used; if GetLastWaitID returned 0 and no entry has
            // that id, LevelGrpID keeps its 0.
            if (reader.Read())
            {
                ViewState["LevelGrpID"] = reader["LevelGrpID"];
            }

            reader.Close();
        }
        catch (SqlException myerror)
        {
            this.FailureText.Text = "خطای پایگاه داده" + myerror.Message;
        }
        catch (Exception myerr)
        {
            this.FailureText.Text = myerr.Message;
        }
        finally
        {
            // Closing in finally releases the connection even when the query throws; the reader is
            // closed only on the success path.
            myConnection.Close();
        }
    }

    /// <summary>
    /// Reads the school's registration settings through the GetSchoolRegSettings procedure and
    /// keeps only WaitPercent from the first row.
    /// </summary>
    protected void GetSchoolRegSetting()
    {
        string strConnection =
               System.Web.Configuration.WebConfigurationManager.ConnectionStrings
               ["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(strConnection);
        try
        {
            SqlCommand myCommand = new SqlCommand(
                "GetSchoolRegSettings", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@SchoolID",
                                              ViewState["SchoolID"]);

            myConnection.Open();
            SqlDataReader reader = myCommand.ExecuteReader();
            if (reader.Read())
            {
                // A DBNull value turns into an empty string here, which Convert.ToInt32 rejects
                // with a FormatException, handled by the generic catch below.
                ViewState["WaitPercent"] =
                    Convert.ToInt32(reader["WaitPercent"].ToString());
            }
            reader.Close();
        }
        catch (SqlException myerror)
        {
            this.FailureText.Text = "خطای پایگاه داده" + myerror.Message;
        }
        catch (Exception myerr)
        {
            this.FailureText.Text = myerr.Message;
        }
        finally
        {
            myConnection.Close();
        }
    }

    /// <summary>
    /// Binds every row of the student's wait list to Repeater1. The procedure receives
    /// ViewState["WebID"], so the WebID argument does not change the result.
    /// </summary>
    public void LoadWaitLevels(String NCode, Guid WebID)
    {
        string strConnection =
            System.Web.Configuration.WebConfigurationManager.ConnectionStrings
            ["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(strConnection);
        try
        {
            SqlCommand myCommand = new SqlCommand("GetStudentWaitList", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@NCode", NCode);
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            myCommand.Parameters.AddWithValue("@WebID", ViewState["WebID"]);

            myConnection.Open();
            SqlDataReader reader = myCommand.ExecuteReader();
            // The repeater reads straight from the open reader, so DataBind must finish before the
            // reader is closed; a data reader is forward-only and can be read just once.
            Repeater1.DataSource = reader;
            Repeater1.DataBind();
            reader.Close();
        }
        catch (SqlException myerror)
        {
            this.FailureText.Text = "خطای پایگاه داده: " + myerror.Message;
        }
        catch (Exception myerr)
        {
            this.FailureText.Text = myerr.Message;
        }
        finally
        {
            myConnection.Close();
        }
    }

    /// <summary>
    /// Runs the same GetStudentWaitList procedure and returns Salary from the first row only. With
    /// no rows or on any error it returns 0, which Page_Load then shows as the fee and uses as the
    /// upper bound for payments.
    /// </summary>
    public int GetSalary(String NCode, Guid WebID)
    {
        int salary = 0;
        string strConnection =
                       System.Web.Configuration.WebConfigurationManager.ConnectionStrings
                       ["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(strConnection);
        try
        {
            SqlCommand myCommand = new SqlCommand("GetStudentWaitList", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@NCode", NCode);
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            myCommand.Parameters.AddWithValue("@WebID", ViewState["WebID"]);

            myConnection.Open();
            SqlDataReader reader = myCommand.ExecuteReader();
            if (reader.Read())
            {
                // Convert.ToInt32 throws InvalidCastException for a DBNull Salary; the generic
                // catch reports it and 0 is returned.
                salary = Convert.ToInt32(reader["Salary"]);
            }
            reader.Close();
        }
        catch (SqlException myerror)
        {
            this.FailureText.Text = "خطای پایگاه داده: " + myerror.Message;
        }
        catch (Exception myerr)
        {
            this.FailureText.Text = myerr.Message;
        }
        finally
        {
            myConnection.Close();
        }
        return salary;
    }


    /// <summary>
    /// Returns WaitID from the first row of GetStudentWaitList, or 0 when the list is empty or the
    /// query fails; which row comes first is decided by the procedure's ordering.
    /// </summary>
    public int GetLastWaitID(String NCode, Guid WebID)
    {
        int WaitID = 0;
        string strConnection =
                       System.Web.Configuration.WebConfigurationManager.ConnectionStrings
                       ["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(strConnection);
        try
        {
            SqlCommand myCommand = new SqlCommand("GetStudentWaitList", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@NCode", NCode);
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            myCommand.Parameters.AddWithValue("@WebID", ViewState["WebID"]);

            myConnection.Open();
            SqlDataReader reader = myCommand.ExecuteReader();
            if (reader.Read())
            {
                WaitID = Convert.ToInt32(reader["WaitID"].ToString());
            }
            reader.Close();
        }
        catch (SqlException myerror)
        {
            this.FailureText.Text = "خطای پایگاه داده: " + myerror.Message;
        }
        catch (Exception myerr)
        {
            this.FailureText.Text = myerr.Message;
        }
        finally
        {
            myConnection.Close();
        }
        return WaitID;
    }

    /// <summary>
    /// Returns the smallest WaitID in the whole WaitList table, with no school or student filter.
    /// IsNull turns an empty table into -1, and any failure is swallowed and yields 0. GetInt32
    /// requires the result column to be a SQL int.
    /// </summary>
    public int GetMinWaitID()
    {
        String strConnection =
            System.Web.Configuration.WebConfigurationManager.ConnectionStrings
            ["SolmedexConnection"].ConnectionString;
        int ret = 0;
        SqlConnection myConnection = new SqlConnection(strConnection);
        SqlCommand myCommand = new SqlCommand
            ("Select IsNull(Min(WaitID),-1) as MaxWaitID From WaitList ",
                 myConnection);
        myCommand.CommandType = CommandType.Text;
        try
        {
            myConnection.Open();
            SqlDataReader reader = myCommand.ExecuteReader();
            if (reader.Read())
            {
                ret = reader.GetInt32(0);
            }
            reader.Close();
        }
        catch
        {
        }
        finally
        {
            myConnection.Close();
        }
        return ret;
    }

    /// <summary>
    /// Returns Account_ID from the first row of GetBankAccounts for this school, or 0 when there is
    /// none or an error is swallowed; the type-3 branch adds it to its gateway redirect as Acc_Ref.
    /// </summary>
    public int GetAccountID()
    {
        String strConnection =
            System.Web.Configuration.WebConfigurationManager.ConnectionStrings
            ["SolmedexConnection"].ConnectionString;
        int ret = 0;
        SqlConnection myConnection = new SqlConnection(strConnection);
        SqlCommand myCommand = new SqlCommand
            ("GetBankAccounts", myConnection);
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            myConnection.Open();
            SqlDataReader reader = myCommand.ExecuteReader();
            if (reader.Read())
            {
                ret = Convert.ToInt32(reader["Account_ID"]);
            }
            reader.Close();
        }
        catch
        {
        }
        finally
        {
            myConnection.Close();
        }
        return ret;
    }

    /// <summary>
    /// Validates the entered amount, then handles the selected gateway. Each gateway branch reads
    /// its credentials from the gateway property string, inserts a pending order, writes the order
    /// id to the student cookie and then starts the bank request. The branches are separate if
    /// statements keyed on one gateway type string, so at most one of them matches.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
        int am;
        int min;
        int _amount;

        // Blank texts become "0" so the money parsing below always has a number to read; after
        // this, the blank test further down can only be met by "0".
        if (lblMinSalary.Text == "")
        {
            lblMinSalary.Text = "0";
        }

        if (txtAmount.Text == "")
        {
            txtAmount.Text = "0";
        }

        // am is the amount kept in ViewState, min the displayed minimum and _amount the user's
        // entry; min and _amount are read back through moneyToNumber.
        am = Convert.ToInt32(ViewState["Amount"].ToString());
        min = Convert.ToInt32(mdate.moneyToNumber(lblMinSalary.Text));
        _amount = Convert.ToInt32(mdate.moneyToNumber(txtAmount.Text));

        if (txtAmount.Text == "" || txtAmount.Text == "0")
        {
            lblmessage.Text = "لطفا مبلغ را وارد نمائید";
            lblmessage.ForeColor = System.Drawing.Color.Red;
            lblmessage.Visible = true;
            return;
        }

        // With a fee of 2,000,000 and a minimum of 600,000, an entry of 500,000 stops here and
        // 2,500,000 stops at the next check; anything from 600,000 to 2,000,000 goes on.
        if (_amount < min)
        {
            lblmessage.Text = "شما می بایست حداقل مبلغ تعیین شده را پرداخت نمائید";
            lblmessage.ForeColor = System.Drawing.Color.Red;
            lblmessage.Visible = true;
            return;
        }

        if (_amount > am)
        {
            lblmessage.Text = "مبلغ وارد شده بیشتر از شهریه دوره می باشد";
            lblmessage.ForeColor = System.Drawing.Color.Red;
            lblmessage.Visible = true;
            return;
        }

        // The gateway id picked from the list that GetSchoolGetways bound on first load.
        ViewState["GetID"] = ddlGetWays.SelectedValue;

        // Payments run only when the PayActive app setting equals this exact string; otherwise the
        // click does nothing after validation.
        if (ConfigurationManager.AppSettings
                 ["PayActive"] == "2372" &&
                 ViewState["GetID"] != null)
        {

            // The gateway type is compared as a string against each branch's code and decides
            // which bank protocol follows.
            ViewState["GetwayType"] =
                myweb.GetSchoolGetwayType(Convert.ToInt32(ViewState["GetID"]));

            if (ViewState["GetwayType"].ToString() == "5")
            {
                string MerchantID = "";

                // The gateway's properties arrive as one string of %-separated key=value pieces. A
                // piece matches when it contains the key name anywhere, the value is whatever
                // follows its last '=', and a later matching piece overwrites an earlier one. With
                // "MerchantID=ABC%Other=1", MerchantID becomes ABC.
                string[] Props =
                myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"])).
                Split('%');

                foreach (string prop in Props)
                {
                    if (prop.IndexOf("MerchantID") >= 0)
                    {
                        MerchantID = prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                }

                try
                {

                    // From here on ViewState["Amount"] holds the entered text instead of the fee,
                    // so on a later postback the upper bound checked at the top of this handler is
                    // the last amount submitted.
                    ViewState["Amount"] = txtAmount.Text;
                    Guid RequestSchoolID =
                        new Guid(ViewState["SchoolID"].ToString());

                    // The order is created before the gateway is contacted because its id goes
                    // into the request and the callback URL. int.Parse reads the raw text box,
                    // unlike the moneyToNumber check above, so text it cannot read throws and
                    // lands in the catch below.
                    PayOrderId = std.Insert_EPayments(RequestSchoolID,
                                                      "WaitList",
                                                      ViewState["WaitID"].ToString(),
                                                      "",
                                                      int.Parse(txtAmount.Text),
                                                      DateTime.Now.Date,
                                                      "",
                                                      "پرداخت اینترنتی پیش ثبت نام",
                                                      int.Parse(ViewState["GetID"].ToString()));

                    // Writes the new order id and the amount into the student cookie, in place of
                    // the "0" set on first load.
                    std.SetNewCookie(ViewState["NCode"].ToString(),
                                     ViewState["SchoolID"].ToString(),
                                     "yes",
                                     "",
                                     "",
                                     "0",
                                     txtAmount.Text,
                                     PayOrderId.ToString(),
                                     "0",
                                     ViewState["WebID"].ToString());

                    // Turning off Expect: 100-continue, a setting shared by the whole process,
                    // makes the SOAP POST send its body at once instead of waiting for an interim
                    // server reply.
                    System.Net.ServicePointManager.Expect100Continue = false;
                    var zp = new zarinpal.PaymentGatewayImplementationService();
                    int Amount = Convert.ToInt32(ViewState["Amount"].ToString());
                    // Integer division sends a tenth of the stored amount: 125,005 becomes 12,500
                    // and the remainder is dropped.
                    Amount = Amount / 10;
                    int Status = zp.PaymentRequest(
                                    MerchantID,
                                    Amount,
                                    "پرداخت شهریه دوره",
                                    "",
                                    "",
                                    Zarin.ZarinCallbackPageWait +
                                    "?OrderID=" + PayOrderId.ToString(),
                                    out string authority);

                    // On status 100 the authority returned by the gateway is saved on the order
                    // before redirecting. An EnableZarinGate setting of "1" adds /ZarinGat to the
                    // redirect URL; any other value, or no key, uses the plain URL. Any other
                    // status is turned into a message by ZarinError and the user stays on the
                    // page.
                    if (Status == 100)
                    {
                        std.Update_EPayments_Token(PayOrderId, authority);
                        // سرويس قوي تر فعال است يا نه
                        if (ConfigurationManager.AppSettings["EnableZarinGate"] != null && ConfigurationManager.AppSettings["EnableZarinGate"] == "1")
                        {
                            // آدرس سرويس جديد براي انتقال
                            Response.Redirect(Zarin.ZarinGetway + authority + "/ZarinGat");
                        }
                        else
                        {
                            // آدرس سرويس معمولي
                            Response.Redirect(Zarin.ZarinGetway + authority);
                        }
                    }
                    else
                    {
                        lblmessage.Text = "خطای پرداخت : " + ZarinPayment.ZarinError(Status);
                        lblmessage.ForeColor = System.Drawing.Color.Red;
                        lblmessage.Visible = true;
                    }
                }
                catch (Exception myerr)
                {
                    lblmessage.Text = "Error: " + myerr.Message;
                    lblmessage.ForeColor = System.Drawing.Color.Red;
                    lblmessage.Visible = true;
                }

            }

            // Reads terminal id, user name and password for this gateway; the TerminalID value is
            // kept in the variable named MerchantID.
            if (ViewState["GetwayType"].ToString() == "1")
            {
                string MerchantID = "";
                string lpMerchantID = "";
                string Password = "";

                string[] Props =
                myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"])).
                Split('%');

                foreach (string prop in Props)
                {
                    if (prop.IndexOf("TerminalID") >= 0)
                    {
                        MerchantID = prop.Substring(prop.LastIndexOf('=') + 1);

                    }
                    if (prop.IndexOf("Username") >= 0)
                    {
                        lpMerchantID = prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                    if (prop.IndexOf("Password") >= 0)
                    {
                        Password = prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                }

                try
                {

                    ViewState["Amount"] = txtAmount.Text;
                    Guid RequestSchoolID =
                        new Guid(ViewState["SchoolID"].ToString());

                    PayOrderId = std.Insert_EPayments(RequestSchoolID,
                                                      "WaitList",
                                                      ViewState["WaitID"].ToString(),
                                                      "",
                                                      int.Parse(txtAmount.Text),
                                                      DateTime.Now.Date,
                                                      "",
                                                      "پرداخت اینترنتی پیش ثبت نام",
                                                      int.Parse(ViewState["GetID"].ToString()));

                    std.SetNewCookie(ViewState["NCode"].ToString(),
                                     ViewState["SchoolID"].ToString(),
                                     "yes",
                                     "",
                                     "",
                                     "0",
                                     txtAmount.Text,
                                     PayOrderId.ToString(),
                                     "0",
                                     ViewState["WebID"].ToString());

                    // The request date and time strings come from MellatPayment helpers.
                    // BypassCertificateError installs a process-wide callback that accepts a
                    // server certificate only when there are no SSL policy errors.
                    string RequestDate = mellatpayment.SetDefaultDate();
                    string RequestTime = mellatpayment.SetDefaultTime();
                    BypassCertificateError();

                    BankMellat.PaymentGatewayClient request = new BankMellat.PaymentGatewayClient();

                    // long.Parse throws when no TerminalID piece was found and MerchantID is still
                    // empty; the catch below then shows the exception message.
                    string retval =
                        request.bpPayRequest(
                                long.Parse(MerchantID),   /*ترمينال آي دي*/
                                lpMerchantID,		/*شماره کاربری*/
                                Password,		/*كلمه عبور*/
                                PayOrderId, /*OrderID*/
                                long.Parse(txtAmount.Text), /*total amount*/
                                RequestDate, /*Date*/
                                RequestTime, /*Time*/
                                "",		/*Additon Data*/
                                MellatPayment.MellatcallbackPageWait +
                                "?OrderID=" + PayOrderId.ToString(),		/*CallBackUrl*/
                                0			/*PayerID*/
                                   );

                    // The reply is comma-separated. A first field of "0" means the request was
                    // accepted and the second field is the reference id passed to postRefId, so
                    // "0,XYZ" runs postRefId('XYZ'). Any other first field is turned into text by
                    // RetMellatErrorMessage. A "0" reply with no second field makes resulttable[1]
                    // throw IndexOutOfRangeException, caught below.
                    string[] resulttable = retval.Split(',');

                    if (resulttable[0] == "0")
                    {
                        ClientScript.RegisterStartupScript(
                            typeof(System.Web.UI.Page),
                            "ClientScript",
                            "<script language='javascript'" +
                            " type='text/javascript'> " +
                            "postRefId('" + resulttable[1] +
                            "');</script> ", false);
                    }
                    else
                    {
                        lblmessage.Text = mellatpayment.RetMellatErrorMessage(resulttable[0]);
                        lblmessage.Visible = true;
                    }
                }
                catch (Exception myerr)
                {
                    lblmessage.Text = "Error: " + myerr.Message;
                    lblmessage.Visible = true;
                }
            }

            // Reads terminal code, merchant code and an RSA private key in XML form. The key is
            // cut at the first '=' because the base64 values inside the XML can end in '=' signs,
            // and cutting at the last one would lose most of the key.
            if (ViewState["GetwayType"].ToString() == "7")
            {
                string TerminalCode = "";
                string MerchantCode = "";
                string privateKey = "";
                string callbackUrl = PasargadPayment.PasargadcallbackPageWait;

                string[] Props =
                myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"])).
                Split('%');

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
                        privateKey = prop.Substring(prop.IndexOf('=') + 1);
                    }
                }

                try
                {
                    Guid RequestSchoolID =
                        new Guid(ViewState["SchoolID"].ToString());

                    ViewState["Amount"] = txtAmount.Text;

                    PayOrderId = std.Insert_EPayments(RequestSchoolID,
                                                      "WaitList",
                                                      ViewState["WaitID"].ToString(),
                                                      "",
                                                      int.Parse(txtAmount.Text),
                                                      DateTime.Now.Date,
                                                      "",
                                                      "پرداخت اینترنتی پیش ثبت نام",
                                                      int.Parse(ViewState["GetID"].ToString()));

                    std.SetNewCookie(ViewState["NCode"].ToString(),
                                     ViewState["SchoolID"].ToString(),
                                     "yes",
                                     "",
                                     "",
                                     "0",
                                     txtAmount.Text,
                                     PayOrderId.ToString(),
                                     "0",
                                     ViewState["WebID"].ToString());

                    // Date and timestamp are formatted as separate strings, and exactly these
                    // strings go into both the signed text and the posted fields, which must match
                    // for the signature to verify.
                    string _timeStamp = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                    string _date = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");

                    System.Security.Cryptography.RSACryptoServiceProvider rsa =
                        new System.Security.Cryptography.RSACryptoServiceProvider();

                    rsa.FromXmlString(privateKey);
                    // The signed text joins merchant, terminal, order id, date, amount, callback
                    // URL, action code and timestamp, each after a '#', with a closing '#'. The
                    // action value here has to equal the "action" field posted below.
                    string _dataStr =
                        "#" + MerchantCode +
                        "#" + TerminalCode +
                        "#" + PayOrderId.ToString() +
                        "#" + _date +
                        "#" + ViewState["Amount"].ToString() +
                        "#" + callbackUrl +
                        "#1003#" +
                        _timeStamp +
                        "#";

                    // Signs the UTF-8 bytes of that text with the RSA key over a SHA-1 digest; the
                    // signature is sent base64-encoded.
                    byte[] signByte = rsa.SignData
                        (System.Text.Encoding.UTF8.GetBytes(_dataStr),
                         new System.Security.Cryptography.SHA1CryptoServiceProvider());

                    string signData = Convert.ToBase64String(signByte);

					// DataPost builds a form from these keys and posts it to the gateway site;
					// every value must be the exact one used in _dataStr.
					DataPost assets = new DataPost();

                    assets.Url = PasargadPayment.PepSite;
                    assets.FormName = "form1";
                    assets.Method = "post";

                    assets.AddKey("merchantCode", MerchantCode);
                    assets.AddKey("terminalCode", TerminalCode);
                    assets.AddKey("amount", ViewState["Amount"].ToString());
                    assets.AddKey("redirectAddress", callbackUrl);
                    assets.AddKey("invoiceNumber", PayOrderId.ToString());
                    assets.AddKey("invoiceDate", _date);
                    assets.AddKey("action", "1003");
                    assets.AddKey("sign", signData);
                    assets.AddKey("timeStamp", _timeStamp);
					
					assets.Post();
                }
                catch (Exception myerr)
                {
                    lblmessage.Text = "Error: " + myerr.Message;
                    lblmessage.Visible = true;
                }
            }
            // Here the order insert and cookie write come before the try, and WebID, not WaitID,
            // is passed as the order's reference.
            if (ViewState["GetwayType"].ToString() == "3")
            {
                Guid RequestSchoolID =
                    new Guid(ViewState["SchoolID"].ToString());

                PayOrderId = std.Insert_EPayments(RequestSchoolID,
                                                  "WaitList",
                                                  ViewState["WebID"].ToString(),
                                                  "",
                                                  int.Parse(txtAmount.Text),
                                                  DateTime.Now.Date,
                                                  "",
                                                  "پرداخت اینترنتی پیش ثبت نام",
                                                  int.Parse(ViewState["GetID"].ToString()));

                std.SetNewCookie(ViewState["NCode"].ToString(),
                                 ViewState["SchoolID"].ToString(),
                                 "yes",
                                 "",
                                 "",
                                 "0",
                                 txtAmount.Text,
                                 PayOrderId.ToString(),
                                 "0",
                                 ViewState["WebID"].ToString());


                string strConnection =
                           System.Web.Configuration.WebConfigurationManager.ConnectionStrings
                           ["SolmedexConnection"].ConnectionString;

                SqlConnection myConnection = new SqlConnection(strConnection);
                try
                {

                    ViewState["Amount"] = txtAmount.Text;

                    fenrera = new FENRERA.EShopServiceSoapClient();
                    long refnumber = 0;
                    byte status = 0;
                    int iAmount = int.Parse(txtAmount.Text);
                    int FirstWaitID = GetMinWaitID();
                    string retUrl = System.Web.Configuration.WebConfigurationManager.AppSettings["callbackPageWait"];
                    string pgwPage = System.Web.Configuration.WebConfigurationManager.AppSettings["pgwPage"];
                    // PinPaymentRequest returns the bank reference number and a status through ref
                    // parameters; the login account, return URL and gateway page URL all come from
                    // appSettings.
                    fenrera.PinPaymentRequest(System.Web.Configuration.WebConfigurationManager.AppSettings["loginAccount"],
                                                          iAmount, PayOrderId, retUrl, ref refnumber, ref status);

                    // On status 0 the reference is stored in session and on the wait record
                    // through SetWaitRefBank, then the user is redirected. Redirect with true ends
                    // the response, so the status message below is reached only for a non-zero
                    // status.
                    if (status == 0)
                    {
                        Session["authority"] = refnumber.ToString();

                        SqlCommand myCommand = new SqlCommand("SetWaitRefBank", myConnection);
                        myCommand.CommandType = CommandType.StoredProcedure;
                        myCommand.Parameters.AddWithValue("@WebID", Session["WebID"]);
                        myCommand.Parameters.AddWithValue("@ReferenceBank", refnumber.ToString());
                        myCommand.Parameters.AddWithValue("ConfirmPayment", false);
                        myConnection.Open();
                        myCommand.ExecuteNonQuery();
                        myConnection.Close();


                        Response.Redirect(pgwPage + "?au=" + refnumber.ToString() +
                            "&Acc_Ref=" + GetAccountID().ToString(), true);
                    }

                    // The numeric status is shown as the name of the matching PgwStatus member, or
                    // as the bare number when no member has that value.
                    lblmessage.Text =
                        "Status : " + ((FENRERASolmedex.PgwStatus)status).ToString();

                }
                catch (SqlException)
                {
                    lblmessage.Text = "خطاي پايگاه داده";
                }
                catch (Exception ex)
                {
                    lblmessage.Text = "ERROR : " + ex.Message;
                }
                // Closes the connection on both the success and error paths; calling Close on a
                // connection that never opened does nothing.
                myConnection.Close();
            }

            // No server-side bank call here. Once an order exists, the page registers a samanpost
            // call with amount, order id, merchant id and callback URL, and the browser posts it.
            // An order id of 0 or less shows a message instead.
            if (ViewState["GetwayType"].ToString() == "2")
            {
                string MerchantID = "";

                string[] Props =
                myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"])).
                Split('%');

                foreach (string prop in Props)
                {
                    if (prop.IndexOf("MerchantID") >= 0)
                    {
                        MerchantID = prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                }

                try
                {
                    ViewState["Amount"] = txtAmount.Text;
                    Guid RequestSchoolID =
                        new Guid(ViewState["SchoolID"].ToString());

                    PayOrderId = std.Insert_EPayments(RequestSchoolID,
                                                      "WaitList",
                                                      ViewState["WaitID"].ToString(),
                                                      "",
                                                      int.Parse(txtAmount.Text),
                                                      DateTime.Now.Date,
                                                      "",
                                                      "پرداخت اینترنتی پیش ثبت نام",
                                                      int.Parse(ViewState["GetID"].ToString()));

                    std.SetNewCookie(ViewState["NCode"].ToString(),
                                     ViewState["SchoolID"].ToString(),
                                     "yes",
                                     "",
                                     "",
                                     "0",
                                     txtAmount.Text,
                                     PayOrderId.ToString(),
                                     "0",
                                     ViewState["WebID"].ToString());

                    // PayOrderId greater than 0 is the only condition for handing off to the
                    // browser script; it runs when the page loads in the client.
                    if (PayOrderId > 0)
                    {
                        ClientScript.RegisterStartupScript(typeof(System.Web.UI.Page),
                                                    "ClientScript",
                                                    "<script language='javascript'" +
                                                    " type='text/javascript'> " +
                                                    "samanpost('" + txtAmount.Text + "','" + PayOrderId.ToString() + "','"
                                                    + MerchantID +
                                                    "','" + SamanPayment.SamancallbackPageWait + "');</script> "
                                                    , false);

                    }
                    else
                    {

                        lblmessage.Text = "امکان پرداخت به علت بروز خطا وجود ندارد";
                        lblmessage.Visible = true;

                    }
                }
                catch (Exception myerr)
                {
                    lblmessage.Text = "Error: " + myerr.Message;
                    lblmessage.Visible = true;
                }
            }

            // Same hand-off as the type-2 branch, but through saderatpost. The amount comes from
            // ViewState, which at this point holds the text box value, and the password read here
            // is not part of the script call.
            if (ViewState["GetwayType"].ToString() == "4")
            {
                string MerchantID = "";
                string Password = "";

                string[] Props =
                myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"])).
                Split('%');

                foreach (string prop in Props)
                {
                    if (prop.IndexOf("MerchantID") >= 0)
                    {
                        MerchantID = prop.Substring(prop.LastIndexOf('=') + 1);

                    }
                    if (prop.IndexOf("Password") >= 0)
                    {
                        Password = prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                }

                try
                {

                    ViewState["Amount"] = txtAmount.Text;
                    Guid RequestSchoolID =
                        new Guid(ViewState["SchoolID"].ToString());

                    PayOrderId = std.Insert_EPayments(RequestSchoolID,
                                                      "WaitList",
                                                      ViewState["WaitID"].ToString(),
                                                      "",
                                                      int.Parse(txtAmount.Text),
                                                      DateTime.Now.Date,
                                                      "",
                                                      "پرداخت اینترنتی پیش ثبت نام",
                                                      int.Parse(ViewState["GetID"].ToString()));

                    std.SetNewCookie(ViewState["NCode"].ToString(),
                                     ViewState["SchoolID"].ToString(),
                                     "yes",
                                     "",
                                     "",
                                     "0",
                                     txtAmount.Text,
                                     PayOrderId.ToString(),
                                     "0",
                                     ViewState["WebID"].ToString());

                    BypassCertificateError();

                    // Only a positive order id leads to the saderatpost script; otherwise the user
                    // sees the same error text as in the type-2 branch.
                    if (PayOrderId > 0)
                    {
                        ClientScript.RegisterStartupScript(typeof(System.Web.UI.Page),
                                                          "ClientScript",
                                                          "<script language='javascript'" +
                                                          " type='text/javascript'> " +
                                                          "saderatpost('" + ViewState["Amount"].ToString() + "','" + PayOrderId.ToString() + "','"
                                                          + MerchantID +
                                                          "','" + SaderatPayment.SaderatcallbackPageWait + "');</script> "
                                                          , false);

                    }
                    else
                    {

                        lblmessage.Text = "امکان پرداخت به علت بروز خطا وجود ندارد";
                        lblmessage.Visible = true;

                    }
                }
                catch (Exception myerr)
                {
                    lblmessage.Text = "Error: " + myerr.Message;
                    lblmessage.Visible = true;
                }
            }

            // Requests a payment from the service at Mellat2WebServ with a hand-built JSON body
            // carrying client IP, browser name, amount, bank id, asking code, order id and
            // callback URL, then reads back a ResultMessage.
            if (ViewState["GetwayType"].ToString() == "6")
            {
                try
                {
                    ViewState["Amount"] = txtAmount.Text;
                    Guid RequestSchoolID =
                        new Guid(ViewState["SchoolID"].ToString());

                    PayOrderId = std.Insert_EPayments(RequestSchoolID,
                                                      "WaitList",
                                                      ViewState["WaitID"].ToString(),
                                                      "",
                                                      int.Parse(txtAmount.Text),
                                                      DateTime.Now.Date,
                                                      "",
                                                      "پرداخت اینترنتی پیش ثبت نام",
                                                      int.Parse(ViewState["GetID"].ToString()));

                    std.SetNewCookie(ViewState["NCode"].ToString(),
                                     ViewState["SchoolID"].ToString(),
                                     "yes",
                                     "",
                                     "",
                                     "0",
                                     txtAmount.Text,
                                     PayOrderId.ToString(),
                                     "0",
                                     ViewState["WebID"].ToString());

                    // Only this branch also keeps the order id in ViewState, so it survives into
                    // the next postback of the page.
                    ViewState["PayOrderId"] = PayOrderId;


                    string RequestDate = mellatpayment.SetDefaultDate();
                    string RequestTime = mellatpayment.SetDefaultTime();
                    System.Web.HttpBrowserCapabilities browser = Request.Browser;
                    string AskingCode = browser.Browser;
                    // The amount text is parsed and written into the JSON as a bare number, so
                    // 500000 appears unquoted and the date, time and browser values are read from
                    // the request.
                    long Amount = int.Parse(ViewState["Amount"].ToString());
                    string Key = "YOUR_ASKING_CODE";
                    string AgentString = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
                    string CallBackUrl = MellatPayment.MellatcallbackPageWait;
                    string sPaymentParams = "{\"Payment\":" +

                                            "{\"IP\": \"" + AgentString + "\"" +
                                            ",\"Agent\": \"" + AskingCode + "\"" +
                                            ",\"Amount\":" + Amount +
                                            " ,\"BankID\": 1 " +
                                            ",\"AskingCode\": \"" + Key + "\"" +
                                            "},\"BankParameter\":{\"PayRequest\":{\"AdditonalData\": \"\"" +
                                            ",\"PayerID\" : null},\"CallBackParam\": null" +
                                            ",\"OrderID\": " + PayOrderId.ToString() + ",\"Action\": \"bpPayRequest\"" +
                                            ",\"CallBackUrl\": \"" + CallBackUrl + "\"" +
                                            "}}";

                    HttpWebRequest request =
                        (HttpWebRequest)
                        WebRequest.Create(Mellat2WebServ);
                    request.ContentType = "application/json; charset=utf-8";
                    request.Method = "POST";

                    using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                    {
                        streamWriter.Write(sPaymentParams);
                        streamWriter.Flush();
                    }

                    // GetResponse throws WebException for HTTP error statuses, so those end in the
                    // catch below with the exception message shown.
                    var httpResponse = (HttpWebResponse)request.GetResponse();
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var result = streamReader.ReadToEnd();
                        ResultMessage _message = JsonConvert.DeserializeObject<ResultMessage>(result);
                        long OrderID = _message.OrderID;

                        // An OrderID of 0 in the reply, including when the field is absent, means
                        // no remote order was made. Otherwise the remote id is linked to the local
                        // order through InsertKhcai before the reference id is used.
                        if (OrderID == 0)
                        {
                            lblmessage.Text = _message.Messages;
                            lblmessage.Visible = true;
                        }
                        else
                        {
                            std.InsertKhcai(PayOrderId, OrderID);

                            // A non-blank RefID starts the client-side postRefId hand-off; a blank
                            // one shows the service's Messages text instead.
                            if (_message.RefID.Trim() != "")
                            {
                                ClientScript.RegisterStartupScript(typeof(System.Web.UI.Page), "ClientScript", "<script language='javascript'" +
                                                                                   " type='text/javascript'> " + "postRefId('" + _message.RefID + "');</script> ", false);
                            }
                            else
                            {
                                lblmessage.Text = _message.Messages;
                                lblmessage.Visible = true;
                            }
                        }
                    }

                }
                catch (Exception myerr)
                {
                    lblmessage.Text = "Error: " + myerr.Message;
                    lblmessage.Visible = true;
                }
            }
            // Gets a token for the amount, merchant and order from the token service, then posts
            // the token and merchant id as form form11 to the gateway site. Nothing is sent unless
            // the order id is above 0.
            if (ViewState["GetwayType"].ToString() == "8")
            {
                string MerchantID = "";
                string CallbackURL = TejaratPayment.TejaratcallbackPageWait;
                string[] Props =
                myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"])).
                Split('%');

                foreach (string prop in Props)
                {
                    if (prop.IndexOf("MerchantID") >= 0)
                    {
                        MerchantID = prop.Substring(prop.LastIndexOf('=') + 1);
                    }

                    if (prop.IndexOf("SHA1") >= 0)
                    {
                        string SHA1 = prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                }

                try
                {
                    ViewState["Amount"] = txtAmount.Text;
                    Guid RequestSchoolID =
                        new Guid(ViewState["SchoolID"].ToString());

                    PayOrderId = std.Insert_EPayments(RequestSchoolID,
                                                      "WaitList",
                                                      ViewState["WaitID"].ToString(),
                                                      "",
                                                      int.Parse(txtAmount.Text),
                                                      DateTime.Now.Date,
                                                      "",
                                                      "پرداخت اینترنتی پیش ثبت نام",
                                                      int.Parse(ViewState["GetID"].ToString()));

                    std.SetNewCookie(ViewState["NCode"].ToString(),
                                        ViewState["SchoolID"].ToString(),
                                        "yes",
                                        "",
                                        "",
                                        "0",
                                        txtAmount.Text,
                                        PayOrderId.ToString(),
                                        "0",
                                        ViewState["WebID"].ToString());

                    if (PayOrderId > 0)
                    {
                        Tejarat_GetToken.TokensClient _tokenF = new Tejarat_GetToken.TokensClient();
                        Tejarat_GetToken.tokenResponse _token =
                            _tokenF.MakeToken(ViewState["Amount"].ToString(), MerchantID, PayOrderId.ToString(),
                            "", "", CallbackURL, "پرداخت اینترنتی پیش ثبت نام");
                        DataPost assets = new DataPost();
                        assets.Url = TejaratPayment.TejaratSite;
                        assets.FormName = "form11";
                        assets.Method = "post";
                        // Only the token and merchant id are posted; amount and order id reach the
                        // gateway through the MakeToken call above.
                        assets.AddKey("token", _token.token);
                        assets.AddKey("merchantId", MerchantID);
                        assets.Post();

                    }
                }
                catch (Exception myerr)
                {
                    lblmessage.Text = "Error: " + myerr.Message;
                    lblmessage.Visible = true;
                }
            }
            // Builds a payment request, signs it, posts it as JSON to the gateway's PaymentRequest
            // API and redirects to the gateway's purchase page with the returned token.
            if (ViewState["GetwayType"].ToString() == "9")
            {
                MelliPaymentRequest request =
                    new MelliPaymentRequest();

                if (Request.Url != null)
                {
                    // The return URL uses the scheme and host of the current request followed by
                    // /Students/MelliCallbackWait.aspx, so it follows whatever address the site
                    // was reached at.
                    request.ReturnUrl = string.Format("{0}://{1}/{2}/MelliCallbackWait.aspx",
                        Request.Url.Scheme,
                        Request.Url.Authority,
                        "Students");
                }

                string[] Props =
                    myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"])).
                    Split('%');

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
                        // MerchantKey is base64, which can end in '=', so it is cut at the first
                        // '=' instead of the last: "MerchantKey=abc==" gives "abc==", where
                        // LastIndexOf would give an empty string.
                        request.MerchantKey = prop.Substring(prop.IndexOf('=') + 1);
                    }
                }


                try
                {

                    ViewState["Amount"] = txtAmount.Text;
                    Guid RequestSchoolID =
                        new Guid(ViewState["SchoolID"].ToString());

                    PayOrderId = std.Insert_EPayments(RequestSchoolID,
                                                      "WaitList",
                                                      ViewState["WaitID"].ToString(),
                                                      "",
                                                      int.Parse(txtAmount.Text),
                                                      DateTime.Now.Date,
                                                      "",
                                                      "پرداخت اینترنتی پیش ثبت نام",
                                                      int.Parse(ViewState["GetID"].ToString()));

                    std.SetNewCookie(ViewState["NCode"].ToString(),
                                        ViewState["SchoolID"].ToString(),
                                        "yes",
                                        "",
                                        "",
                                        "0",
                                        txtAmount.Text,
                                        PayOrderId.ToString(),
                                        "0",
                                        ViewState["WebID"].ToString());

                    if (PayOrderId > 0)
                    {
                        request.OrderId = PayOrderId.ToString();
                        // Convert.ToInt64 reads the amount text stored in ViewState just above.
                        request.Amount = Convert.ToInt64(ViewState["Amount"]);
                        request.LocalDateTime = DateTime.Now;

                        // The signed text is terminal id, order id and amount joined by ';';
                        // terminal T1, order 42 and amount 50000 give "T1;42;50000".
                        var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(
                            $"{request.TerminalId};{request.OrderId};{request.Amount}");

                        // Triple DES in ECB mode with PKCS7 padding, keyed by the decoded
                        // MerchantKey. ECB takes no IV, so the 8-byte array only fills the
                        // CreateEncryptor parameter. A key that is not 16 or 24 bytes long throws,
                        // which lands in the catch below. The base64 ciphertext becomes SignData.
                        var sa = System.Security.Cryptography.SymmetricAlgorithm.Create("TripleDes");
                        sa.Mode = System.Security.Cryptography.CipherMode.ECB;
                        sa.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
                        System.Security.Cryptography.ICryptoTransform ct =
                            sa.CreateEncryptor(Convert.FromBase64String(request.MerchantKey), new byte[8]);

                        var encryptedBytes = ct.TransformFinalBlock(plainTextBytes, 0, plainTextBytes.Length);
                        var encrypted = Convert.ToBase64String(encryptedBytes);
                        request.SignData = encrypted;

                        var url = $"{MelliPayment.SadadSite}/api/v0/Request/PaymentRequest";
                        var requestData = JsonConvert.SerializeObject(request);

                        HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(url);
                        myRequest.ContentType = "application/json; charset=utf-8";
                        myRequest.Method = "POST";

                        using (var streamWriter = new StreamWriter(myRequest.GetRequestStream()))
                        {
                            streamWriter.Write(requestData);
                            streamWriter.Flush();
                        }

                        var httpResponse = (HttpWebResponse)myRequest.GetResponse();
                        using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                        {
                            var result = streamReader.ReadToEnd();
                            PayResultData resultData =
                                JsonConvert.DeserializeObject<PayResultData>(result);

                            // A ResCode of "0" saves the token on the order and redirects to the
                            // purchase page; any other code shows the reply's Description, and a
                            // null reply shows nothing.
                            if (resultData != null)
                            {
                                if (resultData.ResCode == "0")
                                {
                                    std.Update_EPayments_Token(PayOrderId, resultData.Token);
                                    Response.Redirect($"{MelliPayment.SadadSite}/Purchase/Index?token={resultData.Token}");
                                }
                                else
                                {
                                    lblmessage.Text = "Error: " + resultData.Description;
                                    lblmessage.Visible = true;
                                }
                            }
                        }
                    }
                }
                catch (Exception myerr)
                {
                    lblmessage.Text = "Error: " + myerr.Message;
                    lblmessage.Visible = true;
                }
            }
        }
    }

    /// <summary>
    /// Replaces the process-wide server certificate validation callback with one that accepts a
    /// certificate only when SslPolicyErrors is None; because ServicePointManager is global, this
    /// applies to every later HTTPS call in the application.
    /// </summary>
    private void BypassCertificateError()
    {
        ServicePointManager.ServerCertificateValidationCallback =
        delegate(
            Object sender1,
            System.Security.Cryptography.X509Certificates.X509Certificate certificate,
            System.Security.Cryptography.X509Certificates.X509Chain chain,
            System.Net.Security.SslPolicyErrors sslPolicyErrors)
            {
                return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
            };
    }

    /// <summary>
    /// Binds the gateways allowed for this school and level group to ddlGetWays, showing GetwayName
    /// and using GetID as the value Button1_Click reads. Errors are swallowed and leave the list
    /// empty, and the returned string is always empty.
    /// </summary>
    public string GetSchoolGetways()
    {
        String ret = "";

        String strConnection =
            System.Web.Configuration.WebConfigurationManager.ConnectionStrings
            ["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(strConnection);
        SqlCommand myCommand = new SqlCommand
            ("GetSchoolGetways", myConnection);
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.CommandTimeout = 0;
        // @All set to false together with the LevelGrpID from GetLevelGrpID narrows the list, so
        // GetLevelGrpID must run first on page load.
        myCommand.Parameters.AddWithValue("@All", false);
        myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        myCommand.Parameters.AddWithValue("@LevelGrpID", ViewState["LevelGrpID"]);
        try
        {
            myConnection.Open();
            SqlDataReader reader = myCommand.ExecuteReader();

            ddlGetWays.DataTextField = "GetwayName";
            ddlGetWays.DataValueField = "GetID";
            ddlGetWays.DataSource = reader;
            ddlGetWays.DataBind();

            reader.Close();
        }
        catch
        {
        }
        finally
        {
            myConnection.Close();
        }
        return ret;
    }
}
