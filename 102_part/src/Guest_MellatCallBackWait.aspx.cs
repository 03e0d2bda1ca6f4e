/*
 * Handles the return from a bank payment gateway for a guest pre-registration payment. It works
 * out which internal order the callback refers to and loads that order's student, school,
 * wait-list code, amount and gateway id into ViewState. It then picks a verification path by the
 * school's gateway type: type "6" posts the callback fields as JSON to a configured web service,
 * and type "1" calls the gateway's SOAP verify and settle operations. When the payment is
 * verified, it confirms the e-payment, records the payment with the school's account and e-payment
 * type, and marks the student and wait-list entry as accepted. Everything runs inside Page_Load,
 * and the helpers read the ViewState keys and request-derived fields that Page_Load has already
 * filled.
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
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.IO;
using Newtonsoft.Json;

public class Guest_MellatCallBackWait : System.Web.UI.Page
{
    /// <summary>
    /// Shape of the JSON reply from the web service. A missing numeric property deserializes to 0,
    /// which the caller treats as not verified.
    /// </summary>
    public class ResultMessage
    {
        public Int64 OrderID { get; set; }
        public Int64 SaleRefrenceID { get; set; }
        public string Messages { get; set; }
    }

    protected Literal FailureText;
    protected Label lblMessage;
    protected Label lblResult;
    protected Label lblAuthority;
    protected Label lblID;
    protected HyperLink HyperLink1;

    /// <summary>
    /// Read once when the type is initialized; it is null if the appSettings key is absent.
    /// </summary>
    public static readonly string Mellat2WebServ = System.Configuration.ConfigurationManager.AppSettings["Mellat2WebServ"];
    public static readonly string Mellat2Active = System.Configuration.ConfigurationManager.AppSettings["Mellat2"];

    private string Description = "پرداخت اینترنتی پیش ثبت نام";
    private Students std = new Students();
    /// <summary>
    /// These fields are filled from the gateway's posted parameters inside Page_Load. VerifyRequest
    /// and SettleRequest read SaleOrderId and SaleReferenceId from them, so those fields must be
    /// set before either is called.
    /// </summary>
    private string RefId = "";
    private string ResCode = "";
    private string SaleOrderId = "";
    private string SaleReferenceId = "";
    private string CardHolderInfo = "";
    private string CardHolderPan = "";

    MellatPayment mellatpayment = new MellatPayment();
    private MyWebSite myweb = new MyWebSite();

    protected void Page_Load(object sender, EventArgs e)
    {

        // Request.Params searches the query string, form fields, cookies and server variables, so
        // this works for both GET and POST callbacks.
        SaleOrderId = Request.Params["SaleOrderId"];

        // Defaults to 0 so the stored-procedure parameter below always has a value, even when
        // neither order parameter arrives.
        ViewState["PayOrderId"] = 0;
        if (Request.QueryString["OrderID"] != null && Request.QueryString["OrderID"] != "")
        {
            // An explicit OrderID in the query string is taken as the internal order id as it
            // stands. Otherwise the bank's SaleOrderId must be numeric and is mapped to the
            // internal id through GetKhcaiOrderID.
            ViewState["PayOrderId"] = Request.QueryString["OrderID"];
            SaleOrderId = Request.QueryString["OrderID"];
        }
        else
        {
            SaleOrderId = Request.Params["SaleOrderId"];
            if (SaleOrderId != "" && SaleOrderId != null)
            {
                ViewState["PayOrderId"] = std.GetKhcaiOrderID(Convert.ToInt64(SaleOrderId));
            }
        }

        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection cnn = new SqlConnection(connectionString);
        SqlCommand cmd;
        SqlDataReader drd;
        try
        {
            // Loads everything later steps need for the order into ViewState, so each step reads
            // from one place instead of querying again.
            cmd = new SqlCommand("GetStdInfoByOrderID", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@OrderID", ViewState["PayOrderId"]);
            cnn.Open();
            drd = cmd.ExecuteReader();
            // Only the first returned row is used.
            if (drd.Read())
            {
                ViewState["NCode"] = drd["NCode"];
                ViewState["SchoolID"] = drd["SchoolID"];
                ViewState["WaitID"] = drd["RegisterCode"];
                ViewState["Amount"] = drd["Amount"];
                ViewState["GetID"] = drd["GetID"];
                drd.Close();
            }
            else
            {
                lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
                lblMessage.Visible = true;
                cnn.Close();
                return;
            }

            cnn.Close();
        }
        catch (SqlException SQLexp)
        {
            lblMessage.Text = "خطاي پايگاه داده: " + SQLexp.Message;
        }
        catch (Exception exp)
        {
            lblMessage.Text = exp.Message;
        }

        lblMessage.Visible = true;
        cnn.Close();

        // Any of the five keys missing means the order lookup failed or returned nothing. A DBNull
        // column value is not null and passes this check.
        if (ViewState["NCode"] == null || ViewState["SchoolID"] == null || ViewState["WaitID"] == null || ViewState["Amount"] == null || ViewState["GetID"] == null)
        {
            lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
            lblMessage.Visible = true;
            return;
        }

        // Mellat2
        if (ViewState["GetID"] != null)
            ViewState["GetwayType"] = myweb.GetSchoolGetwayType(Convert.ToInt32(ViewState["GetID"]));

        // The gateway type decides the verification protocol. A value other than "6" or "1" runs
        // neither branch and leaves only the message label.
        if (ViewState["GetwayType"].ToString() == "6")
        {
            RefId = Request.Params["RefId"];
            ResCode = Request.Params["ResCode"];
            SaleOrderId = Request.Params["SaleOrderId"];
            SaleReferenceId = Request.Params["SaleReferenceId"];
            CardHolderInfo = Request.Params["CardHolderInfo"];
            CardHolderPan = Request.Params["CardHolderPan"];
            // Stops before any call to the gateway if the posted bank order does not resolve to
            // the order loaded above.
            if (!IsOrderOfSale(SaleOrderId))
            {
                lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
                lblMessage.Visible = true;
                return;
            }

            string AskingCode = "YOUR_ASKING_CODE";
            long orderNo;
            // IsOrderOfSale has already proven that SaleOrderId parses, so orderNo holds the
            // parsed value rather than the TryParse fallback of 0.
            long.TryParse(SaleOrderId, out orderNo);
            // The JSON is built by string concatenation. Every text value goes through JsonEscape
            // so a quote or backslash in posted data cannot break the document. OrderID is written
            // as a bare number and PayRequest as null.
            string RequestData = @"{""Payment"":{""BankID"": 1 ,""AskingCode"": """ + JsonEscape(AskingCode) + @"""},""BankParameter"":{""PayRequest"": null," + @"""CallBackParam"": {""RefID"":""" + JsonEscape(RefId) + @""",""ResCode"":""" + JsonEscape(ResCode) +
                        @""",""SaleOrderID"":""" + JsonEscape(SaleOrderId) + @""",""SaleRefrenceID"":""" + JsonEscape(SaleReferenceId) + @""",""CardHolderInfo"":""" + JsonEscape(CardHolderInfo) +
                        @""",""CardHolderPan"":""" + JsonEscape(CardHolderPan) + @"""}," + @"""OrderID"": " + orderNo + @",""Action"": ""bpVerifyRequest""}}";

            try
            {
                var request = (HttpWebRequest)WebRequest.Create(Mellat2WebServ);
                request.ContentType = "application/json; charset=utf-8";
                request.Method = "POST";
                using (var sw = new StreamWriter(request.GetRequestStream()))
                {
                    sw.Write(RequestData);
                    sw.Flush();
                }

                // GetResponse throws WebException for a non-success HTTP status, so error replies
                // are handled in the catch below and not here.
                var response = (HttpWebResponse)request.GetResponse();
                using (var sr = new StreamReader(response.GetResponseStream()))
                {
                    var responseString = sr.ReadToEnd();
                    var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultMessage>(responseString);

                    // Both ids must be positive. For example, a reply carrying only Messages
                    // yields 0 and 0 and is shown as an error.
                    if (result.OrderID > 0 && result.SaleRefrenceID > 0)
                    {
                        // Confirm_EPayments decides whether the payment is recorded at all. If it
                        // returns false, the service's message and reference are shown and nothing
                        // is written.
                        if (std.Confirm_EPayments(Convert.ToInt32(ViewState["PayOrderId"]), SaleReferenceId))
                        {
                            // تایید موفقیت آمیز پرداخت
                            string connectionString2 = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
                            // A fresh connection replaces the earlier one, which is already closed
                            // at this point.
                            cnn = new SqlConnection(connectionString2);

                            try
                            {
                                int Account_Ref = std.GetAccountIDForGetway(Guid.Parse(ViewState["SchoolID"].ToString()), Convert.ToInt32(ViewState["GetID"]));
                                // GetEPaymentTypeCode returns 0 when the school has no e-payment
                                // type, so the row is then written with code 0.
                                PaymentTypeCode = GetEPaymentTypeCode();
                                DocNumber = SaleReferenceId;
                                // The amount is converted to int in this branch, while the type
                                // "1" branch passes the raw ViewState value.
                                PaymentAmount = Convert.ToInt32(ViewState["Amount"]);
                                SqlCommand cmd2 = new SqlCommand("SetConfirmPaymentWait", cnn);
                                cmd2.CommandType = CommandType.StoredProcedure;

                                cmd2.Parameters.AddWithValue("@WaitID", ViewState["WaitID"]);
                                cmd2.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                                cmd2.Parameters.AddWithValue("@ReferenceBank", SaleReferenceId);
                                cmd2.Parameters.AddWithValue("@ConfirmPayment", 1);
                                cmd2.Parameters.AddWithValue("@PaymentTypeCode", PaymentTypeCode);
                                cmd2.Parameters.AddWithValue("@DocNumber", DocNumber);
                                cmd2.Parameters.AddWithValue("@Description", Description);
                                cmd2.Parameters.AddWithValue("@PaymentAmount", PaymentAmount);
                                cmd2.Parameters.AddWithValue("@Account_Ref", Account_Ref);

                                cnn.Open();
                                cmd2.ExecuteNonQuery();
                                cnn.Close();

                                lblAuthority.Text = "كد مرجع تراكنش: " + SaleReferenceId;
                                // An optional guest message from the session is appended to the
                                // success text when one is present.
                                if (Session["GuestMsg"] != null)
                                {
                                    lblResult.Text = "پرداخت شما با موفقيت انجام شد." + "<br />" + Session["GuestMsg"].ToString() + "<br />کد تراکنش: " + result.SaleRefrenceID.ToString();
                                }
                                else
                                {
                                    lblResult.Text = "پرداخت شما با موفقيت انجام شد." + "<br />" + "کد تراکنش: " + result.SaleRefrenceID.ToString();
                                }

                                // These calls run after SetConfirmPaymentWait has already
                                // executed. If they throw, the payment row stays written and the
                                // exception text is shown in lblMessage.
                                std.OK_StudentsWithNCode(ViewState["NCode"].ToString(), Guid.Parse(ViewState["SchoolID"].ToString()));
                                std.OK_WaitList(Convert.ToInt32(ViewState["WaitID"]), Guid.Parse(ViewState["SchoolID"].ToString()));

                                cnn.Close();
                            }
                            catch (SqlException)
                            {
                                lblMessage.Text = "خطاي پايگاه داده";
                            }
                            catch (Exception exp)
                            {
                                lblMessage.Text = exp.Message;
                            }

                            lblMessage.Visible = true;
                            cnn.Close();
                        }
                        else
                        {
                            lblMessage.Text = result.Messages + "<br />کد تراکنش: " + result.SaleRefrenceID.ToString();
                            lblMessage.Visible = true;
                        }
                    }
                    else
                    {
                        lblMessage.Text = result.Messages + ": خطا ";
                        lblMessage.Visible = true;
                    }
                }
            }
            catch (WebException ex)
            {
                // When the server replied with an error status, the reply body is shown. Without a
                // response, for example on a connection failure, the exception message is shown
                // instead.
                var resp = ex.Response != null ? new StreamReader(ex.Response.GetResponseStream()).ReadToEnd() : ex.Message;
                lblMessage.Text = resp.ToString();
                lblMessage.Visible = true;
            }
        }


        // Mellat
        if (ViewState["GetwayType"].ToString() == "1")
        {
            string terminalID = "";
            string username = "";
            string password = "";
            // The gateway properties arrive as '%'-separated key=value segments. Each segment is
            // matched by whether it contains the key name, and the value is taken after the last
            // '='. For example, "TerminalID=123%Username=u%Password=p" yields "123", "u" and "p".
            string[] Props = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"])).Split('%');
            foreach (string prop in Props)
            {
                if (prop.IndexOf("TerminalID") >= 0)
                {
                    terminalID = prop.Substring(prop.LastIndexOf('=') + 1);
                }

                if (prop.IndexOf("Username") >= 0)
                {
                    username = prop.Substring(prop.LastIndexOf('=') + 1);
                }

                if (prop.IndexOf("Password") >= 0)
                {
                    password = prop.Substring(prop.LastIndexOf('=') + 1);
                }
            }

            RefId = Request.Params["RefId"];
            ResCode = Request.Params["ResCode"];
            SaleOrderId = Request.Params["SaleOrderId"];
            SaleReferenceId = Request.Params["SaleReferenceId"];
            if (!IsOrderOfSale(SaleOrderId))
            {
                lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
                lblMessage.Visible = true;
                return;
            }

            // A result of "0" means verified. Any other code, including the "Error: ..." text
            // VerifyRequest produces on an exception, is turned into a message by
            // RetMellatErrorMessage.
            string verifyResult = VerifyRequest(terminalID, username, password);
            if (verifyResult == "0")
            {
                if (std.Confirm_EPayments(Convert.ToInt32(ViewState["PayOrderId"]), SaleReferenceId))
                {
                    // تایید موفقیت آمیز پرداخت
                    string connectionString2 = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
                    cnn = new SqlConnection(connectionString2);

                    try
                    {
                        int Account_Ref = std.GetAccountIDForGetway(Guid.Parse(ViewState["SchoolID"].ToString()), Convert.ToInt32(ViewState["GetID"]));
                        PaymentTypeCode = GetEPaymentTypeCode();
                        DocNumber = SaleReferenceId;
                        SqlCommand cmd2 = new SqlCommand("SetConfirmPaymentWait", cnn);
                        cmd2.CommandType = CommandType.StoredProcedure;

                        cmd2.Parameters.AddWithValue("@WaitID", ViewState["WaitID"]);
                        cmd2.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                        cmd2.Parameters.AddWithValue("@ReferenceBank", SaleReferenceId);
                        cmd2.Parameters.AddWithValue("@ConfirmPayment", 1);
                        cmd2.Parameters.AddWithValue("@PaymentTypeCode", PaymentTypeCode);
                        cmd2.Parameters.AddWithValue("@DocNumber", DocNumber);
                        cmd2.Parameters.AddWithValue("@Description", Description);
                        // Passed unconverted, so the parameter takes whatever type the reader
                        // returned for Amount.
                        cmd2.Parameters.AddWithValue("@PaymentAmount", ViewState["Amount"]);
                        cmd2.Parameters.AddWithValue("@Account_Ref", Account_Ref);

                        cnn.Open();
                        cmd2.ExecuteNonQuery();
                        cnn.Close();

                        lblAuthority.Text = "كد مرجع تراكنش: " + SaleReferenceId;
                        if (Session["GuestMsg"] != null)
                        {
                            lblResult.Text = "پرداخت شما با موفقيت انجام شد." + "<br />" + "کد تراکنش:" + SaleReferenceId + "<br />" + Session["GuestMsg"].ToString();
                        }
                        else
                        {
                            lblResult.Text = "پرداخت شما با موفقيت انجام شد." + "<br />" + "کد تراکنش:" + SaleReferenceId;
                        }

                        std.OK_StudentsWithNCode(ViewState["NCode"].ToString(), Guid.Parse(ViewState["SchoolID"].ToString()));
                        std.OK_WaitList(Convert.ToInt32(ViewState["WaitID"]), Guid.Parse(ViewState["SchoolID"].ToString()));

                        cnn.Close();
                        // Settlement runs only after the payment row and acceptance flags are
                        // written. A non-"0" result replaces the success text with the gateway's
                        // error message. An exception inside SettleRequest returns "" and
                        // therefore also takes this path.
                        string settleResult = SettleRequest(terminalID, username, password);
                        if (settleResult != "0")
                            lblResult.Text = mellatpayment.RetMellatErrorMessage(settleResult);
                    }
                    catch (SqlException)
                    {
                        lblMessage.Text = "خطاي پايگاه داده";
                    }
                    catch (Exception exp)
                    {
                        lblMessage.Text = exp.Message;
                    }

                    lblMessage.Visible = true;
                    cnn.Close();
                }
                else
                {
                    // Verification succeeded, but Confirm_EPayments returned false. The verify
                    // code, here "0", is still what gets passed to RetMellatErrorMessage.
                    lblMessage.Text = mellatpayment.RetMellatErrorMessage(verifyResult);
                    lblMessage.Visible = true;
                }
            }
            else
            {
                lblMessage.Text = mellatpayment.RetMellatErrorMessage(verifyResult);
                lblMessage.Visible = true;
            }
        }
    }

    // سفارشی که در بانک بررسی می شود باید همان سفارشی باشد که پرداخت آن ثبت می شود
    private bool IsOrderOfSale(string saleOrderId)
    {
        // Null or non-numeric input fails at TryParse. Otherwise the order matches either directly
        // or through the mapping. For example, with PayOrderId "500", the input "500" matches at
        // once, and "9001" matches only if GetKhcaiOrderID(9001) returns 500.
        long saleOrder;
        if (!long.TryParse(saleOrderId, out saleOrder))
            return false;
        // The comparison is done as text, because PayOrderId holds either the raw query-string
        // text or the mapped value.
        string payOrder = Convert.ToString(ViewState["PayOrderId"]);
        return saleOrder.ToString() == payOrder || std.GetKhcaiOrderID(saleOrder).ToString() == payOrder;
    }

    private static string JsonEscape(string value)
    {
        // JsonConvert.ToString returns a quoted JSON string literal, and the outer quotes are
        // stripped so the result fits between quotes in the hand-built JSON. For example, say "hi"
        // becomes say \"hi\". Null is treated as empty.
        string quoted = JsonConvert.ToString(value ?? "");
        return quoted.Substring(1, quoted.Length - 2);
    }

    /// <summary>
    /// These are set in the verified branches just before the SetConfirmPaymentWait parameters are
    /// added.
    /// </summary>
    private int PaymentTypeCode = 0;
    private int PaymentAmount = 0;
    private string DocNumber = "";

    /// <summary>
    /// Returns the code from the first e-payment row for the school. It returns 0 when SchoolID is
    /// not loaded, when no row exists, or when any error occurs, because the empty catch swallows
    /// it.
    /// </summary>
    public int GetEPaymentTypeCode()
    {
        if (ViewState["SchoolID"] == null)
        { return 0; }
        else
        {
            string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            int Code = 0;
            SqlConnection cnn = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand("Select PeymentTypeCode From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) ", cnn);
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            try
            {
                cnn.Open();
                SqlDataReader drd = cmd.ExecuteReader();
                if (drd.Read())
                {
                    // GetInt32 requires an int column. Any other type throws and is swallowed, so
                    // the method returns 0.
                    Code = drd.GetInt32(0);
                }
                drd.Close();
            }
            catch { }
            finally
            {
                cnn.Close();
            }

            return Code;
        }
    }

    /// <summary>
    /// SaleOrderId is passed both as the order id and as the sale order id. A parse failure or a
    /// service fault becomes "Error: ..." text, which never equals "0".
    /// </summary>
    protected string VerifyRequest(string terminalID, string user, string pass)
    {
        string status;
        try
        {
            BypassCertificateError();
            BankMellat.PaymentGatewayClient PaymentClient = new BankMellat.PaymentGatewayClient();

            status = PaymentClient.bpVerifyRequest(long.Parse(terminalID), user, pass, long.Parse(SaleOrderId), long.Parse(SaleOrderId), long.Parse(SaleReferenceId));
        }
        catch (Exception ex)
        {
            status = "Error: " + ex.Message;
        }
        return status;
    }

    /// <summary>
    /// Returns "" on an exception and puts the exception text in lblMessage. The caller treats ""
    /// as a settle failure.
    /// </summary>
    protected string SettleRequest(string terminalID, string user, string pass)
    {
        string status = "";
        try
        {
            BypassCertificateError();
            BankMellat.PaymentGatewayClient PaymentClient = new BankMellat.PaymentGatewayClient();

            status = PaymentClient.bpSettleRequest(long.Parse(terminalID), user, pass, long.Parse(SaleOrderId), long.Parse(SaleOrderId), long.Parse(SaleReferenceId));
        }
        catch (Exception ex)
        {
            lblMessage.Text = "Serrle Error: " + ex.Message;
        }
        return status;
    }

    /// <summary>
    /// Replaces the process-wide ServicePointManager callback, so it affects every later HTTPS call
    /// in the application domain. The delegate accepts a certificate only when there are no SSL
    /// policy errors.
    /// </summary>
    private void BypassCertificateError()
    {
        ServicePointManager.ServerCertificateValidationCallback =
        delegate
        (
            object sender1,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors
        )
        { return sslPolicyErrors == SslPolicyErrors.None; };
    }
}
