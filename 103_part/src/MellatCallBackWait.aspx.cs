/*
 * Handles the bank's return after an online pre-registration payment for a waiting-list entry.
 * Page_Load takes the order id from the query string or the posted SaleOrderId and loads the
 * order's student data into ViewState through a stored procedure. It then branches on the school's
 * gateway type. Type "1" verifies and settles through the BankMellat SOAP client, using terminal
 * credentials read from the gateway properties. Type "6" relays the callback fields as JSON to the
 * service at Mellat2WebServ. On success, both branches record the payment with
 * SetConfirmPaymentWait and mark the student and wait-list entry as OK; the helper methods read
 * ViewState, so they only work after it is filled.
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
/// <summary>
/// Code-behind page that receives the gateway's callback; every step runs inside a single Page_Load
/// call.
/// </summary>
public class Students_MellatCallBackWait : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected Literal FailureText;
    protected Label lblMessage;
    protected Label lblResult;
    protected Label lblAuthority;
    protected Label lblID;
    protected HyperLink HyperLink1;

    /// <summary>
    /// Used for order-id mapping, payment confirmation, account lookup and marking the student and
    /// wait-list entry as OK.
    /// </summary>
    Students std = new Students();
    private string Description = "پرداخت اینترنتی پیش ثبت نام";
    /// <summary>
    /// Read once from AppSettings when the type is first used; the type-6 branch posts its JSON to
    /// this address.
    /// </summary>
    public static readonly string Mellat2WebServ = System.Configuration.ConfigurationManager.AppSettings["Mellat2WebServ"];
    public static readonly string Mellat2Active = System.Configuration.ConfigurationManager.AppSettings["Mellat2"];
    /// <summary>
    /// These fields are filled from the gateway's posted parameters; SaleReferenceId becomes the
    /// bank reference and document number that are stored.
    /// </summary>
    private string RefId = "";
    private string ResCode = "";
    private string SaleOrderId = "";
    private string SaleReferenceId = "";
    private string CardHolderInfo = "";
    private string CardHolderPan = "";
    private MellatPayment mellatpayment = new MellatPayment();
    private MyWebSite myweb = new MyWebSite();
    /// <summary>
    /// These three are set immediately before SetConfirmPaymentWait and only feed its parameters.
    /// </summary>
    private int PaymentTypeCode;
    private double PaymentAmount;
    private string DocNumber;
    /// <summary>
    /// Shape of the JSON reply from the type-6 service; the reply counts as a success only when
    /// both OrderID and SaleRefrenceID are greater than zero.
    /// </summary>
    public class ResultMessage
    {
        public Int64 OrderID { get; set; }
        public Int64 SaleRefrenceID { get; set; }
        public string Messages { get; set; }
    }

    /// <summary>
    /// Typed accessor that casts the request's profile to DefaultProfile.
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }
    /// <summary>
    /// Typed accessor that casts the running application instance to the site's global class.
    /// </summary>
    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Provisional value; each branch below assigns it again.
        SaleOrderId = Request.Params["SaleOrderId"];

        // Defaults to 0 so the lookup below still runs, and finds no row, when neither source
        // supplies an order.
        this.ViewState["PayOrderId"] = 0;
        // A query-string OrderID takes priority and is used as the pay order as it stands.
        // Otherwise the posted SaleOrderId is mapped through GetKhcaiOrderID, and Convert.ToInt64
        // throws there if that value is not numeric.
        if (Request.QueryString["OrderID"] != null && Request.QueryString["OrderID"] != "")
        {
            this.ViewState["PayOrderId"] = Request.QueryString["OrderID"];
            SaleOrderId = Request.QueryString["OrderID"];
        }
        else
        {
            SaleOrderId = Request.Params["SaleOrderId"];
            if (SaleOrderId != "" && SaleOrderId != null)
            {
                this.ViewState["PayOrderId"] = std.GetKhcaiOrderID(System.Convert.ToInt64(SaleOrderId));
            }
        }

        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        System.Data.SqlClient.SqlConnection Conn = new System.Data.SqlClient.SqlConnection(connectionString);

        try
        {
            // Loads the student and order data for PayOrderId; all later steps read these values
            // from ViewState.
            System.Data.SqlClient.SqlCommand cmd2 = new System.Data.SqlClient.SqlCommand("GetStdInfoByOrderID", Conn);
            cmd2.CommandType = CommandType.StoredProcedure;
            cmd2.Parameters.AddWithValue("@OrderID", this.ViewState["PayOrderId"]);


            Conn.Open();
            System.Data.SqlClient.SqlDataReader dr2 = cmd2.ExecuteReader();
            // Only the first row is used; if there is none, the page reports incomplete order data
            // and stops.
            if (dr2.Read()) //ok
            {
                this.ViewState["NCode"] = dr2["NCode"];
                this.ViewState["SchoolID"] = dr2["SchoolID"];
                this.ViewState["WaitID"] = dr2["RegisterCode"];
                this.ViewState["Amount"] = dr2["Amount"];
                this.ViewState["GetID"] = dr2["GetID"];
                dr2.Close();
            }
            else
            {
                lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
                lblMessage.Visible = true;
                Conn.Close();
                return;
            }
            Conn.Close();
        }
        catch (System.Data.SqlClient.SqlException sqex)
        {
            lblMessage.Text = "خطاي پايگاه داده: " + sqex.Message;
        }
        catch (Exception ex)
        {
            lblMessage.Text = ex.Message;
        }

        lblMessage.Visible = true;
        Conn.Close();

        // All five values are required, because later steps convert or parse each of them.
        if (this.ViewState["NCode"] == null || this.ViewState["SchoolID"] == null || this.ViewState["WaitID"] == null || this.ViewState["Amount"] == null || this.ViewState["GetID"] == null)
        {
            lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
            lblMessage.Visible = true;
            return;
        }

        if (this.ViewState["GetID"] != null)
        {
            // The gateway type chooses between the two branches below; neither branch runs for any
            // other value.
            this.ViewState["GetwayType"] = myweb.GetSchoolGetwayType(System.Convert.ToInt32(this.ViewState["GetID"]));
        }

        // Gateway properties arrive as one string of name=value pairs separated by '%'. For
        // example, "TerminalID=123%Username=u%Password=p" yields terminalId "123". Keys are
        // matched anywhere within an entry, and the value is whatever follows the last '=' in that
        // entry.
        if (this.ViewState["GetwayType"].ToString() == "1") // ملت
        {
            string terminalId = "";
            string kcUsername = "";
            string kcPassword = "";
            string[] Props = myweb.GetGetwayProp(System.Convert.ToInt32(this.ViewState["GetID"])).Split('%');
            foreach (string prop in Props)
            {

                if (prop.IndexOf("TerminalID") >= 0)
                {
                    terminalId = prop.Substring(prop.LastIndexOf('=') + 1);

                }
                if (prop.IndexOf("Username") >= 0)
                {
                    kcUsername = prop.Substring(prop.LastIndexOf('=') + 1);

                }
                if (prop.IndexOf("Password") >= 0)
                {
                    kcPassword = prop.Substring(prop.LastIndexOf('=') + 1);

                }
            }
            // The gateway posts these fields back; SaleReferenceId must parse as a long for
            // verification and settlement.
            RefId = Request.Params["RefId"];
            ResCode = Request.Params["ResCode"];
            SaleOrderId = Request.Params["SaleOrderId"];
            SaleReferenceId = Request.Params["SaleReferenceId"];

            // The value "0" means the bank verified the transaction. Any other code, including the
            // "Error: ..." text from VerifyRequest, is turned into a message.
            string Result = VerifyRequest(terminalId, kcUsername, kcPassword);
            if (Result == "0")
            {

                // The payment is confirmed locally before the wait-list record is written; nothing
                // below runs unless Confirm_EPayments returns true.
                if (std.Confirm_EPayments(System.Convert.ToInt32(this.ViewState["PayOrderId"]), SaleReferenceId))
                {
                    connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
                    Conn = new System.Data.SqlClient.SqlConnection(connectionString);

                    try
                    {
                        // A SchoolID that is not a valid Guid throws here and is reported by the
                        // general catch.
                        Guid SchoolID = new Guid(this.ViewState["SchoolID"].ToString());
                        // The account is looked up per school and gateway, and the payment type
                        // comes from the school's first EPayment row, or 0.
                        int Account_ref = std.GetAccountIDForGetway(SchoolID, System.Convert.ToInt32(this.ViewState["GetID"]));
                        PaymentTypeCode = GetEPaymentTypeCode();
                        DocNumber = SaleReferenceId;
                        // The amount is parsed from its string form as it came from the database.
                        PaymentAmount = System.Convert.ToDouble(this.ViewState["Amount"].ToString());

                        // Records the confirmed payment for the waiting-list entry, using the bank
                        // reference as both ReferenceBank and DocNumber.
                        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("SetConfirmPaymentWait", Conn);
                        cmd.CommandType = CommandType.StoredProcedure;

                        cmd.Parameters.AddWithValue("@WaitID", this.ViewState["WaitID"]);
                        cmd.Parameters.AddWithValue("@SchoolID", this.ViewState["SchoolID"]);
                        cmd.Parameters.AddWithValue("@ReferenceBank", SaleReferenceId);
                        cmd.Parameters.AddWithValue("@ConfirmPayment", 1);
                        cmd.Parameters.AddWithValue("@PaymentTypeCode", PaymentTypeCode);
                        cmd.Parameters.AddWithValue("@DocNumber", DocNumber);
                        cmd.Parameters.AddWithValue("@Description", Description);
                        cmd.Parameters.AddWithValue("@PaymentAmount", PaymentAmount);
                        cmd.Parameters.AddWithValue("@Account_Ref", Account_ref);


                        Conn.Open();
                        cmd.ExecuteNonQuery();
                        Conn.Close();

                        lblAuthority.Text = "كد مرجع تراكنش: " + SaleReferenceId;
                        lblResult.Text = "پرداخت شما با موفقيت انجام شد.";
                        // The student and wait-list entry are marked OK before settlement.
                        std.OK_StudentsWithNCode(this.ViewState["NCode"].ToString(), Guid.Parse(this.ViewState["SchoolID"].ToString()));
                        std.OK_WaitList(System.Convert.ToInt32(this.ViewState["WaitID"]), Guid.Parse(this.ViewState["SchoolID"].ToString()));
                        // Settlement runs last. A result other than "0" replaces the success text
                        // with the mapped error, while the records written above stay confirmed.
                        Result = SettleRequest(terminalId, kcUsername, kcPassword);
                        if (Result != "0")
                            lblResult.Text = mellatpayment.RetMellatErrorMessage(Result);
                        Conn.Close();
                    }
                    catch (System.Data.SqlClient.SqlException)
                    {
                        lblMessage.Text = "خطاي پايگاه داده";
                    }
                    catch (Exception ex)
                    {
                        lblMessage.Text = ex.Message;
                    }
                    lblMessage.Visible = true;
                    Conn.Close();
                }
                else
                {
                    lblMessage.Text = mellatpayment.RetMellatErrorMessage(Result);
                    lblMessage.Visible = true;
                }
            }
            else
            {
                lblMessage.Text = mellatpayment.RetMellatErrorMessage(Result);
                lblMessage.Visible = true;
            }
        }


        // Type 6 makes no SOAP call here; verification is left to the service at Mellat2WebServ.
        if (this.ViewState["GetwayType"].ToString() == "6") //بانک ملت 
        {
            RefId = Request.Params["RefId"];
            ResCode = Request.Params["ResCode"];
            SaleOrderId = Request.Params["SaleOrderId"];
            SaleReferenceId = Request.Params["SaleReferenceId"];
            CardHolderInfo = Request.Params["CardHolderInfo"];
            CardHolderPan = Request.Params["CardHolderPan"];
            // Stops unless the posted SaleOrderId refers to the same order whose data was loaded
            // into ViewState.
            if (!IsOrderOfSale(SaleOrderId))
            {
                lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
                lblMessage.Visible = true;
                return;
            }

            string AskingCode = "YOUR_ASKING_CODE";
            // Every string value goes through JsonConvert.ToString, so it is quoted and escaped,
            // and posted quotes or backslashes cannot change the JSON's structure. OrderID is
            // written as a bare number in invariant culture; its parse cannot fail because
            // IsOrderOfSale already accepted it as a long.
            string param = "{\"Payment\":{\"BankID\": 1 ,\"AskingCode\": " + Newtonsoft.Json.JsonConvert.ToString(AskingCode) + "},\"BankParameter\":{\"PayRequest\": null,\"CallBackParam\": {\"RefID\":" + Newtonsoft.Json.JsonConvert.ToString(RefId) + ",\"ResCode\":" + Newtonsoft.Json.JsonConvert.ToString(ResCode) + ",\"SaleOrderID\":" + Newtonsoft.Json.JsonConvert.ToString(SaleOrderId) + ",\"SaleRefrenceID\":" + Newtonsoft.Json.JsonConvert.ToString(SaleReferenceId) + ",\"CardHolderInfo\":" + Newtonsoft.Json.JsonConvert.ToString(CardHolderInfo) + ",\"CardHolderPan\":" + Newtonsoft.Json.JsonConvert.ToString(CardHolderPan) + "},\"OrderID\": " + System.Convert.ToInt64(SaleOrderId).ToString(System.Globalization.CultureInfo.InvariantCulture) + ",\"Action\": \"bpVerifyRequest\"}}";

            try
            {
                System.Net.HttpWebRequest req;
                req = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(Mellat2WebServ);
                req.ContentType = "application/json; charset=utf-8";
                req.Method = "POST";

                // Disposing the writer closes the request stream, which must happen before
                // GetResponse sends the request.
                using (var streamWriter = new System.IO.StreamWriter(req.GetRequestStream()))
                {
                    streamWriter.Write(param);
                    streamWriter.Flush();
                }

                // A non-success HTTP status throws WebException, which is handled by the catch at
                // the end of this branch.
                System.Net.HttpWebResponse httpResponse = (System.Net.HttpWebResponse)req.GetResponse();
                using (var streamReader = new System.IO.StreamReader(httpResponse.GetResponseStream()))
                {

                    var result = streamReader.ReadToEnd();
                    Students_MellatCallBackWait.ResultMessage MyResult = Newtonsoft.Json.JsonConvert.DeserializeObject<Students_MellatCallBackWait.ResultMessage>(result);

                    // Both ids must be positive; otherwise only the service's message is shown.
                    if (MyResult.OrderID > 0 && MyResult.SaleRefrenceID > 0)
                    {
                        if (this.ViewState["PayOrderId"] != null)
                        {
                            // Same local confirmation and recording as type 1, but no settlement
                            // call is made in this branch.
                            if (std.Confirm_EPayments(System.Convert.ToInt32(this.ViewState["PayOrderId"]), SaleReferenceId))
                            {
                                connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
                                Conn = new System.Data.SqlClient.SqlConnection(connectionString);

                                try
                                {
                                    Guid SchoolID = new Guid(this.ViewState["SchoolID"].ToString());
                                    int Account_ref = std.GetAccountIDForGetway(SchoolID, System.Convert.ToInt32(this.ViewState["GetID"]));
                                    PaymentTypeCode = GetEPaymentTypeCode();
                                    DocNumber = SaleReferenceId;
                                    PaymentAmount = System.Convert.ToDouble(this.ViewState["Amount"].ToString());

                                    System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("SetConfirmPaymentWait", Conn);
                                    cmd.CommandType = CommandType.StoredProcedure;

                                    cmd.Parameters.AddWithValue("@WaitID", this.ViewState["WaitID"]);
                                    cmd.Parameters.AddWithValue("@SchoolID", this.ViewState["SchoolID"]);
                                    cmd.Parameters.AddWithValue("@ReferenceBank", SaleReferenceId);
                                    cmd.Parameters.AddWithValue("@ConfirmPayment", 1);
                                    cmd.Parameters.AddWithValue("@PaymentTypeCode", PaymentTypeCode);
                                    cmd.Parameters.AddWithValue("@DocNumber", DocNumber);
                                    cmd.Parameters.AddWithValue("@Description", Description);
                                    cmd.Parameters.AddWithValue("@PaymentAmount", PaymentAmount);
                                    cmd.Parameters.AddWithValue("@Account_Ref", Account_ref);


                                    Conn.Open();
                                    cmd.ExecuteNonQuery();
                                    Conn.Close();

                                    // Shows the bank reference to the payer, then marks the
                                    // student and wait-list entry OK for this school.
                                    lblAuthority.Text = "كد مرجع تراكنش: " + SaleReferenceId;
                                    lblResult.Text = "پرداخت شما با موفقيت انجام شد.";
                                    std.OK_StudentsWithNCode(this.ViewState["NCode"].ToString(), Guid.Parse(this.ViewState["SchoolID"].ToString()));
                                    std.OK_WaitList(System.Convert.ToInt32(this.ViewState["WaitID"]), Guid.Parse(this.ViewState["SchoolID"].ToString()));
                                    Conn.Close();
                                }
                                catch (System.Data.SqlClient.SqlException)
                                {
                                    lblMessage.Text = "خطاي پايگاه داده";
                                }
                                catch (Exception ex)
                                {
                                    lblMessage.Text = ex.Message;
                                }
                                lblMessage.Visible = true;
                                Conn.Close();
                            }
                            else
                            {
                                // Local confirmation failed, so the service's message is shown
                                // together with the bank's transaction reference.
                                lblMessage.Text = MyResult.Messages + @"<br />کد تراکنش: " + MyResult.SaleRefrenceID.ToString();
                                lblMessage.Visible = true;
                            }
                        }
                        else
                        {
                            lblMessage.Text = MyResult.Messages + @"<br />کد تراکنش: " + MyResult.SaleRefrenceID.ToString();
                            lblMessage.Visible = true;
                        }
                    }
                    else
                    {
                        // The service reported failure; its message is shown as returned.
                        lblMessage.Text = MyResult.Messages;
                        lblMessage.Visible = true;
                    }
                }
            }

            catch (System.Net.WebException exc)
            {
                // When the server returned an error body, that raw body is shown; otherwise the
                // exception message is shown.
                if (exc.Response != null)
                {
                    var result = new System.IO.StreamReader(exc.Response.GetResponseStream()).ReadToEnd();
                    lblMessage.Text = result;
                }
                else
                {
                    lblMessage.Text = exc.Message;
                }
                lblMessage.Visible = true;
            }
        }
    }

    // سفارشی که در بانک بررسی می شود باید همان سفارشی باشد که پرداخت آن ثبت می شود
    private bool IsOrderOfSale(string saleOrderId)
    {
        // Accepts the order when the posted id equals PayOrderId directly, as on the query-string
        // path, or maps to it through GetKhcaiOrderID. For example, a posted 5001 with PayOrderId
        // "5001" returns true without a lookup, because || short-circuits. Non-numeric, empty or
        // null input returns false.
        long saleOrder;
        if (!long.TryParse(saleOrderId, out saleOrder))
            return false;
        string payOrder = System.Convert.ToString(this.ViewState["PayOrderId"]);
        return saleOrder.ToString() == payOrder || std.GetKhcaiOrderID(saleOrder).ToString() == payOrder;
    }

    /// <summary>
    /// Returns the payment type code of the first EPayment = 1 row for the school held in
    /// ViewState. The empty catch makes the method return 0 on no row and also on any database
    /// error. GetInt32 requires the column to be an int.
    /// </summary>
    public int GetEPaymentTypeCode()
    {
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int paymentTypeCode = 0;
        System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection(connectionString);
        System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand("Select PeymentTypeCode From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) ", myConnection);
        myCommand.CommandType = CommandType.Text;
        myCommand.Parameters.AddWithValue("@SchoolID", this.ViewState["SchoolID"]);
        try
        {

            myConnection.Open();
            System.Data.SqlClient.SqlDataReader myDataReader = myCommand.ExecuteReader();
            if (myDataReader.Read())
            {
                paymentTypeCode = myDataReader.GetInt32(0);
            }
            myDataReader.Close();

        }

        catch
        {
        }
        finally
        {
            //  Close Connection
            myConnection.Close();
        }
        return paymentTypeCode;

    }


    /// <summary>
    /// Calls bpVerifyRequest, passing PayOrderId as both the order id and the sale order id. Parse
    /// failures, such as an empty terminal id or a missing SaleReferenceId, are caught and returned
    /// as "Error: ...". That text is never "0", so the caller treats it as a failed verification.
    /// </summary>
    protected string VerifyRequest(string terminalID, string user, string pass)
    {
        string result;
        try
        {

            BypassCertificateError();
            BankMellat.PaymentGatewayClient proxy = new BankMellat.PaymentGatewayClient();
            //وریفای یک تراکنش
            result = proxy.bpVerifyRequest(long.Parse(terminalID), user, pass, long.Parse(this.ViewState["PayOrderId"].ToString()), long.Parse(this.ViewState["PayOrderId"].ToString()), long.Parse(SaleReferenceId));
        }
        catch (Exception ee)
        {
            result = "Error: " + ee.Message;
        }

        return result;

    }


    /// <summary>
    /// Calls bpSettleRequest with the same arguments as verification. On an exception it writes to
    /// lblMessage and returns "", which is not "0", so the caller also replaces the success text.
    /// </summary>
    protected string SettleRequest(string terminalID, string user, string pass)
    {
        string result = "";
        try
        {
            BypassCertificateError();
            BankMellat.PaymentGatewayClient proxy = new BankMellat.PaymentGatewayClient();
            result = proxy.bpSettleRequest(long.Parse(terminalID), user, pass, long.Parse(this.ViewState["PayOrderId"].ToString()), long.Parse(this.ViewState["PayOrderId"].ToString()), long.Parse(SaleReferenceId));
        }
        catch (Exception ex)
        {
            lblMessage.Text = "Settle Error: " + ex.Message;
        }
        return result;

    }
    /// <summary>
    /// Sets the process-wide ServicePointManager callback, which affects every later HTTPS call in
    /// the application domain. The delegate accepts a server certificate only when there are no SSL
    /// policy errors; it is set again before each proxy is created.
    /// </summary>
    private void BypassCertificateError()
    {

        System.Net.ServicePointManager.ServerCertificateValidationCallback = delegate (object sender1, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        };
    }
}
