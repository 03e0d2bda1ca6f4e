/*
 * Handles the return from the Melli card gateway once a pre-registration payment is made. It reads
 * the token, result code and order id from the request, then loads the order's student, school,
 * wait-list entry, amount and gateway id through a stored procedure into ViewState. For gateway
 * type 9, it signs the token with the merchant key using TripleDES and posts it to the verify
 * endpoint. On a zero result code it confirms the e-payment, records the payment against the
 * school's account and activates the student and wait-list entry. Every failure ends with a
 * message on lblMessage rather than an exception.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Web.Configuration;
using System.Web.UI.WebControls;
using Newtonsoft.Json;


public class Students_MelliCallbackWait : System.Web.UI.Page
{
    protected Literal FailureText;
    protected Label lblMessage;
    protected Label lblResult;
    protected Label lblAuthority;
    protected Label lblID;
    protected HyperLink HyperLink1;

    /// <summary>
    /// Connection and command are reused by the order lookup and, later, by the payment insert.
    /// Each step assigns a fresh connection before use.
    /// </summary>
    private SqlConnection conn;
    private SqlCommand Cmd;

    private string Description = "پرداخت اینترنتی پیش ثبت نام";
    Students std=new Students();
    MyWebSite myweb=new MyWebSite();
    /// <summary>
    /// These three are filled just before the SetConfirmPaymentWait call and exist only to carry
    /// values into its parameters.
    /// </summary>
    private int PaymentTypeCode;
    private double PaymentAmount;
    private string DocNumber;
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // Starts at 0 so the entry exists even when the callback is rejected before the order
            // lookup runs.
            this.ViewState["WaitID"] = 0;
            // All three gateway values are required, because the order lookup needs OrderId and
            // the signature needs the token.
            if (Request.Params["token"] == null || Request.Params["ResCode"] == null ||
                Request.Params["OrderId"] == null)
            {

                lblMessage.Text = "خطایی رخ داده است و عملیات برگشت وجه رخ خواهد داد.";
                lblMessage.Visible = true;
                return;

            }

            var result = new PurchaseResult();
            result.OrderId = Request.Params["OrderId"];
            result.ResCode = Request.Params["ResCode"];
            result.Token = Request.Params["token"];

            // The UTF-8 bytes of the token are the plaintext that gets encrypted into the
            // signature sent to the verify call.
            var data = System.Text.Encoding.UTF8.GetBytes(result.Token);
            this.ViewState["RegCode"] = 0;
            // The order id stays a string here. It goes to GetStdInfoByOrderID as is and is
            // converted to int only for Confirm_EPayments.
            this.ViewState["PayOrderId"] = result.OrderId;


            string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].
                ConnectionString;
            conn = new SqlConnection(connectionString);
            SqlDataReader dr;
            try
            {

                Cmd = new SqlCommand("GetStdInfoByOrderID", conn);
                Cmd.CommandType = CommandType.StoredProcedure;

                Cmd.Parameters.AddWithValue("@OrderID", this.ViewState["PayOrderId"]);

                conn.Open();
                dr = Cmd.ExecuteReader();
                
                // Only the first row is used. Values are stored raw, so database NULLs arrive as
                // DBNull and are checked further down.
                if (dr.Read())
                {
                    this.ViewState["NCode"] = dr["NCode"];
                    this.ViewState["SchoolID"] = dr["SchoolID"];
                    this.ViewState["WaitID"] = dr["RegisterCode"];
                    this.ViewState["Amount"] = dr["Amount"];
                    this.ViewState["GetID"] = dr["GetID"];
                    dr.Close();
                }
                else
                {
                    lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
                    lblMessage.Visible = true;
                    conn.Close();
                    return;
                }

                conn.Close();

            }
            catch (SqlException dbex)
            {
                lblMessage.Text = "خطاي پايگاه داده: " + dbex.Message;
            }
            catch (Exception ex)
            {
                lblMessage.Text = ex.Message;
               
            }

            // The message label is made visible whether or not a message was set, so an empty
            // label can show on success.
            lblMessage.Visible = true;
            conn.Close();
            // Only DBNull from a row that was read is caught here. If the lookup threw, these
            // entries are null, not DBNull, and flow continues.
            if (this.ViewState["NCode"]==DBNull.Value ||
                this.ViewState["SchoolID"] == DBNull.Value ||
                this.ViewState["WaitID"] == DBNull.Value ||
                this.ViewState["Amount"] == DBNull.Value ||
                this.ViewState["GetID"] == DBNull.Value)
            {
                lblMessage.Text = "اطلاعات این سفارش ناقص می باشد" + this.ViewState["PayOrderId"].ToString();
                lblMessage.Visible = true;
                return;
            }

            try
            {
                // The gateway type is looked up only when a gateway id exists. Otherwise
                // GetwayType stays unset and reading it below ends in the outer catch.
                if (this.ViewState["GetID"] != null)
                {
                    this.ViewState["GetwayType"] = myweb.GetSchoolGetwayType(Convert.ToInt32(this.ViewState["GetID"]));
                }
            }
            catch(Exception ex)
            {
                lblMessage.Text = "خطایی رخ داده است: "+ex.Message+ "--" + 
                    this.ViewState["GetID"].ToString()+"--"+ this.ViewState["PayOrderId"].ToString();
                lblMessage.Visible = true;
                return;
            }
                
            // Only gateway type 9 is handled. Any other type ends the request with no verify call
            // and no payment recorded.
            if(this.ViewState["GetwayType"].ToString()=="9")
            {
                MelliPaymentRequest paymentRequest = new MelliPaymentRequest();
                string getprop=myweb.GetGetwayProp(Convert.ToInt32(this.ViewState["GetID"]));
                // Gateway properties are '%'-separated name=value pairs. For example,
                // "MerchantID=12%TerminalID=34%MerchantKey=ab==" gives "12", "34" and "ab==".
                string[] arr=getprop.Split('%');
                foreach(string str in arr)
                {
                    if (str.IndexOf("MerchantID") >= 0)
                        paymentRequest.MerchantId = str.Substring(str.LastIndexOf('=') + 1);
                    if (str.IndexOf("TerminalID") >= 0)
                        paymentRequest.TerminalId = str.Substring(str.LastIndexOf('=') + 1);
                    // The key takes everything after the first '=', because a Base64 key can end
                    // in '=' padding, which LastIndexOf would cut off. The ids take text after the
                    // last '='.
                    if (str.IndexOf("MerchantKey") >= 0)
                        paymentRequest.MerchantKey = str.Substring(str.IndexOf('=') + 1);
                }
            // Sign 
            var alg = SymmetricAlgorithm.Create("TripleDES");
            // Set the mode and padding used for the algorithm
            alg.Mode = CipherMode.ECB;
            alg.Padding = PaddingMode.PKCS7;
            // The merchant key must be valid Base64 of a TripleDES key size. ECB mode uses no IV,
            // so the zero block passed here does not affect the output.
            var encryptor = alg.CreateEncryptor(Convert.FromBase64String(paymentRequest.MerchantKey), new byte[8]);
            var sign = Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));

            var beforeVerify = new MelliBeforeVerify();
            beforeVerify.Token = result.Token;
            beforeVerify.SignData = sign;

            // The verify call sends the original token plus its signature as JSON.
            string url = String.Format("{0}/api/v0/Advice/Verify", MelliPayment.SadadSite);
            var xbody = JsonConvert.SerializeObject(beforeVerify);

            var httpRequest = (HttpWebRequest)WebRequest.Create(url);
            httpRequest.ContentType = "application/json; charset=utf-8";
            httpRequest.Method = "POST";
            using (var streamWriter = new StreamWriter(httpRequest.GetRequestStream()))
            {
                streamWriter.Write(xbody);
                streamWriter.Flush();
            }

            // GetResponse throws on HTTP error statuses. That exception is not caught locally, so
            // the outer handler shows the generic message.
            var httpResponse = (HttpWebResponse)httpRequest.GetResponse();

            using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
            {
                string responseJson = streamReader.ReadToEnd();
                VerifyResultData paymentResponse = JsonConvert.DeserializeObject<VerifyResultData>(responseJson);

                if (paymentResponse != null)
                {
                    // A ResCode of "0" means the payment was verified. Any other code shows the
                    // gateway's own Description text.
                    if (paymentResponse.ResCode == "0")
                    {
                        // Verify previous operation
                        if (std.Confirm_EPayments(Convert.ToInt32(this.ViewState["PayOrderId"]), paymentResponse.RetrivalRefNo))
                        {
                            // A new connection is needed because the one from the lookup was
                            // already closed.
                            conn = new SqlConnection(connectionString);
                            try
                            {

                                Guid schoolId = new Guid(this.ViewState["SchoolID"].ToString());
                                int AccID = std.GetAccountIDForGetway(schoolId, Convert.ToInt32(this.ViewState["GetID"]));

                                // This has to run after the lookup, since it reads SchoolID from
                                // ViewState. It yields 0 when the school has no e-payment type.
                                PaymentTypeCode = GetEPaymentTypeCode();
                                // The retrieval reference is stored both as the bank reference and
                                // as the document number.
                                DocNumber = paymentResponse.RetrivalRefNo;
                                PaymentAmount = Convert.ToDouble(this.ViewState["Amount"].ToString());

                                Cmd = new SqlCommand("SetConfirmPaymentWait", conn);
                                Cmd.CommandType = CommandType.StoredProcedure;
                                Cmd.Parameters.AddWithValue("@WaitID",this.ViewState["WaitID"]);
                                Cmd.Parameters.AddWithValue("@SchoolID", this.ViewState["SchoolID"]);
                                Cmd.Parameters.AddWithValue("@ReferenceBank", paymentResponse.RetrivalRefNo);
                                Cmd.Parameters.AddWithValue("@ConfirmPayment",1);
                                Cmd.Parameters.AddWithValue("@PaymentTypeCode", PaymentTypeCode);
                                Cmd.Parameters.AddWithValue("@DocNumber", DocNumber);
                                Cmd.Parameters.AddWithValue("@Description", Description);
                                Cmd.Parameters.AddWithValue("@PaymentAmount", PaymentAmount);
                                Cmd.Parameters.AddWithValue("@Account_Ref", AccID);
                                conn.Open();
                                Cmd.ExecuteNonQuery();
                                conn.Close();
                                    
                                // The retrieval reference and system trace number are shown to the
                                // payer as the transaction and tracking codes.
                                lblAuthority.Text = "كد مرجع تراكنش: " + paymentResponse.RetrivalRefNo + "<br />کد پیگیری:" + paymentResponse.SystemTraceNo;
                                lblResult.Text = "پرداخت شما با موفقيت انجام شد.";

                                //فعال سازی حساب دانش آموز

                                    std.OK_StudentsWithNCode (this.ViewState["NCode"].ToString (), Guid.Parse(this.ViewState["SchoolID"].ToString()));
                                    std.OK_WaitList(Convert.ToInt32(this.ViewState["WaitID"]),Guid.Parse(this.ViewState["SchoolID"].ToString()));

                                conn.Close();
                            }
                            catch (SqlException)
                            {
                                lblMessage.Text=    "خطاي پايگاه داده رخ داده است و عملیات برگشت وجه انجام خواهد شد";
                            }
                            catch (Exception ex)
                            {
                                lblMessage.Text = "خطایی رخ داده است و عملیات برگشت وجه انجام خواهد شد"+ex.Message;
                            }
                            lblMessage.Visible = true;
                            conn.Close();
                        }
                        else
                        {
                            lblMessage.Text="خطایی رخ داده است و عملیات برگشت وجه رخ خواهد داد.";
                            lblMessage.Visible = true;
                        }
                    }

                    else
                    {
                        lblMessage.Text = paymentResponse.Description;
                        lblMessage.Visible = true;
                    }
                }
            }
        }
        
        }
        catch (Exception)
        {
            lblMessage.Text = "خطایی رخ داده است و عملیات برگشت وجه رخ خواهد داد.";
            lblMessage.Visible = true;
        }
    }

    /// <summary>
    /// Returns the code of the first payment type flagged EPayment for the school in ViewState. It
    /// gives 0 when there is no matching row or when any error is swallowed by the empty catch.
    /// </summary>
    public int GetEPaymentTypeCode()
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].
                ConnectionString;
        int code = 0;
        SqlConnection connection = new SqlConnection(connectionString);
        // This local command shadows the page's Cmd field, so the shared command used by Page_Load
        // is left alone.
        SqlCommand Cmd = new SqlCommand("Select PeymentTypeCode From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) ", connection);
        Cmd.CommandType = CommandType.Text;
        Cmd.Parameters.AddWithValue("@SchoolID", this.ViewState["SchoolID"]);

        try
        {
            connection.Open();
            SqlDataReader dr = Cmd.ExecuteReader();

            if (dr.Read())
                code = dr.GetInt32(0);

            dr.Close();
        }
        catch { }
        finally
        {
            // The connection is closed in finally on every path. The reader is closed only when
            // ExecuteReader and Read succeed.
            connection.Close();
        }

        return code;
    }
}
