/*
 * Handles the browser's return from the bank gateway after a tuition payment. It works out which
 * internal order the callback belongs to, loads the student, school, registration, amount and
 * gateway id for that order, and then verifies the transaction with the bank. The school's gateway
 * type picks one of two paths: type "6" posts a JSON verify request to the service at
 * Mellat2WebServ, and type "1" calls bpVerifyRequest and then bpSettleRequest through
 * PaymentGatewayClient. On a verified and confirmed payment, both paths call FillReqFlds, insert
 * the row through insert_Payments, mark the student and registration as paid and notify the
 * school. Values pass between these steps through ViewState and the private fields, so FillReqFlds
 * must run before the insert parameters are built.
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
using System.Security.Cryptography.X509Certificates;
using BankMellat;
using Newtonsoft.Json;
using System.Net;
using System.IO;

public partial class Guest_MellatCallbackReg : System.Web.UI.Page
{
    /// <summary>
    /// Page controls. lblMessage carries errors and status, lblResult the success text, and
    /// lblAuthority the bank reference code.
    /// </summary>
    protected Literal FailureText;
    protected Label lblMessage;
    protected Label lblResult;
    protected Label lblAuthority;
    protected Label lblID;
    protected HyperLink HyperLink1;

    /// <summary>
    /// The field conn is used only by GetEPaymentTypeCode. Page_Load declares a local conn that
    /// hides it, so the two never share a connection.
    /// </summary>
    private SqlConnection conn;
    private SqlCommand Cmd;
    /// <summary>
    /// SchlCode, GroupID, stdCode and TermCode are filled by FillReqFlds from RegisterReportView.
    /// They keep null or 0 when no registration row matches, and in that case those defaults are
    /// what insert_Payments receives.
    /// </summary>
    private string SchlCode;
    /// <summary>
    /// Set by FillReqFlds through GetEPaymentTypeCode, which gives 0 when the school has no online
    /// payment type.
    /// </summary>
    private int PeymentTypeCode;
    /// <summary>
    /// Only the date part of the server's local time is kept, so every payment row gets a midnight
    /// timestamp.
    /// </summary>
    private DateTime PaymentDate;
    private int GroupID;
    private string stdCode;
    private int TermCode;

    private string Description = "پرداخت اینترنتی شهریه";
    Students std = new Students();

    /// <summary>
    /// Raw callback values taken from Request.Params, which searches the query string, form,
    /// cookies and server variables in that order.
    /// </summary>
    string RefId = "";
    string ResCode = "";
    string SaleOrderId = "";
    string SaleReferenceId = "";
    string CardHolderInfo = "";
    string CardHolderPan = "";

    /// <summary>
    /// Used only to turn a non-"0" bank return code into display text.
    /// </summary>
    MellatPayment mellatpayment = new MellatPayment();
    MyWebSite myweb = new MyWebSite();

    // اگر از وب سرویس ملت نسخه 2 استفاده می شود
    public static readonly string Mellat2WebServ = ConfigurationManager.AppSettings["Mellat2WebServ"];
    /// <summary>
    /// When set to "1", the bank's SaleOrderId is mapped to the stored order through
    /// std.GetKhcaiOrderID. Any other value, including a missing setting, uses SaleOrderId directly
    /// as the order id.
    /// </summary>
    public static readonly string Mellat2Active = ConfigurationManager.AppSettings["Mellat2"];

    /// <summary>
    /// Shape of the JSON reply from the type "6" verify service. Json.NET matches property names
    /// without regard to case, and a missing key leaves 0 or null, which then fails the
    /// greater-than-zero success test.
    /// </summary>
    public class ResultMessage
    {
        public long OrderID { get; set; }
        public long SaleRefrenceID { get; set; }
        public string Messages { get; set; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // RegCode and PayOrderId start at 0, so a request with neither OrderID nor SaleOrderId
        // looks up order 0 and falls into the "order incomplete" branch.
        ViewState["RegCode"] = 0; ;
        ViewState["PayOrderId"] = 0;
        // اگر از طریق جف شماره سفارش از شماره سفارش اینترنتی استفاده می شود
        if((Request.QueryString["OrderID"] != null) && (Request.QueryString["OrderID"] != ""))
        {
            // An explicit OrderID query value wins over anything posted by the bank, but
            // IsOrderOfSale later still requires the bank's SaleOrderId to map to this same order.
            ViewState["PayOrderId"] = Request.QueryString["OrderID"];
            SaleOrderId = Request.QueryString["OrderID"];
        }
        else
        {
            // اگر سفارش به صورت کالبک بانک از سمت بانک ارائه شده باشد 
            // این سفارش برابر با اخرین شماره سفارش اینترنتی که در تاریخچه پیمانت نشان داده شده است می باشد
            SaleOrderId = Request.Params["SaleOrderId"];
            // This checks null and empty only; whether the text parses as a number is first tested
            // in IsOrderOfSale. With Mellat2 active, a non-numeric value makes Convert.ToInt64
            // throw here.
            if ((SaleOrderId != "") && (SaleOrderId != null))
            {
                if (Mellat2Active == "1")
                {
                    // در سال های بعدی برای هر دانش آموز فقط از یک سفارش استفاده می شود که مشخصات آن در جدول اینترنتی ذخیره می شود
                    ViewState["PayOrderId"] = std.GetKhcaiOrderID(Convert.ToInt64(SaleOrderId));
                }
                else
                {
                    // کل پرداخت های بانک با همان شماره سفارش ووب که به بانک ارائه شده ، در جدول پرداخت ها ذخیره می شود
                    // و در اینجا با همان شماره مقادیر جدول پرداخت ها مجدد خوانده می شود
                    ViewState["PayOrderId"] = SaleOrderId;
                }
            }
        }

        // Every stored procedure and query in this page runs against the SolmedexConnection
        // connection string.
        String ConnectionString = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(ConnectionString);
        SqlCommand myCommand;

        SqlDataReader myReader;
        try
        {
            myCommand = new SqlCommand("GetStdInfoByOrderID", conn);
            myCommand.CommandType = CommandType.StoredProcedure;
            // PayOrderId may hold the query string text, the value returned by GetKhcaiOrderID,
            // the posted SaleOrderId or the integer 0; AddWithValue infers the SQL type from
            // whichever it is.
            myCommand.Parameters.AddWithValue("@OrderID", ViewState["PayOrderId"]);
            conn.Open();
            myReader = myCommand.ExecuteReader();
            // Only the first row is used. The five columns copied into ViewState feed every later
            // step: NCode and RegisterCode select the registration, SchoolID the school, Amount
            // the payment sum and GetID the gateway settings.
            if (myReader.Read())
            {
                ViewState["NCode"] = myReader["NCode"];
                ViewState["SchoolID"] = myReader["SchoolID"];
                ViewState["RegCode"] = myReader["RegisterCode"];
                ViewState["Amount"] = myReader["Amount"];
                ViewState["GetID"] = myReader["GetID"];
                myReader.Close();
            }
            else
            {
                lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
                lblMessage.Visible = true;
                conn.Close();
                // When no row exists, the page stops before any bank call, so an unknown order is
                // never verified or recorded.
                return;
            }
            conn.Close();
        }
        catch (SqlException sqlEx)
        {
            // Database and other errors are only shown, not rethrown, so execution goes on to the
            // DBNull check below with whatever ViewState holds.
            lblMessage.Text = "خطاي پايگاه داده: " + sqlEx.Message;
        }
        catch (Exception ex)
        {
            lblMessage.Text = ex.Message;
        }
        lblMessage.Visible = true;
        conn.Close();


        RefId = Request.Params["RefId"];
        ResCode = Request.Params["ResCode"];
        // A row can exist and still have null columns. Any DBNull here stops processing, because
        // the insert and the status updates below would convert these values.
        if ((ViewState["NCode"] == DBNull.Value) || (ViewState["SchoolID"] == DBNull.Value) || (((ViewState["RegCode"] == DBNull.Value))
            || (ViewState["Amount"] == DBNull.Value) || (ViewState["GetID"] == DBNull.Value)))
        {
            // RefId, ResCode and the order id are HTML-encoded because they come from the request
            // and the label renders its text as markup.
            lblMessage.Text = "اطلاعات این سفارش ناقص می باشد   ref=" + HttpUtility.HtmlEncode(RefId) + " -- res=" + HttpUtility.HtmlEncode(ResCode) + " -- OrderID=" + HttpUtility.HtmlEncode(ViewState["PayOrderId"].ToString());
            lblMessage.Visible = true;
            return;
        }


        try
        {
            if (ViewState["GetID"] != null)
            {
                // The gateway type chosen for the GetID row decides which branch runs below: "6"
                // for the JSON service and "1" for the SOAP client. Any other value leaves the
                // page with only the messages set so far.
                ViewState["GetwayType"] = myweb.GetSchoolGetwayType(Convert.ToInt32(ViewState["GetID"]));
            }
        }
        catch (Exception ex)
        {
            lblMessage.Text = "خطایی رخ داده است: " + ex.Message + "--" + ViewState["GetID"].ToString() + "--" + ViewState["PayOrderId"].ToString();
            lblMessage.Visible = true;
            return;
        }

        if (ViewState["GetwayType"].ToString() == "6")
        {
            // The type "6" path needs the card holder fields as well, because the JSON verify
            // request forwards them to the service.
            RefId = Request.Params["RefId"];
            ResCode = Request.Params["ResCode"];
            SaleOrderId = Request.Params["SaleOrderId"];
            SaleReferenceId = Request.Params["SaleReferenceId"];
            CardHolderInfo = Request.Params["CardHolderInfo"];
            CardHolderPan = Request.Params["CardHolderPan"];

            // The bank-supplied order must resolve to the order loaded above. Otherwise a callback
            // for one order could record payment on another.
            if (!IsOrderOfSale(SaleOrderId))
            {
                lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
                lblMessage.Visible = true;
                return;
            }

            string AskingCode = "YOUR_ASKING_CODE"; //کد دلخواه حد اکثر 32 کاراکتر

            // Callback text goes through JsonText so quotes and backslashes cannot break the JSON.
            // SaleOrderId is inserted as is, having already parsed as a long in IsOrderOfSale, and
            // it appears both as a string and as the numeric OrderID.
            string data = "{\"Payment\":{\"BankID\": 1 ,\"AskingCode\": \"" + AskingCode + "\"},\"BankParameter\":{\"PayRequest\": null,\"CallBackParam\": {\"RefID\":\"" + JsonText(RefId) + "\",\"ResCode\":\"" + JsonText(ResCode) + "\",\"SaleOrderID\":\"" + SaleOrderId +
            "\",\"SaleRefrenceID\":\"" + JsonText(SaleReferenceId) + "\",\"CardHolderInfo\":\"" + JsonText(CardHolderInfo) + "\",\"CardHolderPan\":\"" + JsonText(CardHolderPan) +
            "\"},\"OrderID\": " + SaleOrderId + ",\"Action\": \"bpVerifyRequest\"}}";
            try
            {
                // The request body is UTF-8 JSON sent by POST. The writer is disposed before
                // GetResponse, which completes the request body.
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(Mellat2WebServ);
                httpWebRequest.ContentType = "application/json; charset=utf-8";
                httpWebRequest.Method = "POST";

                using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    streamWriter.Write(data);
                    streamWriter.Flush();
                }

                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var result = streamReader.ReadToEnd();
                    ResultMessage resultmessage = JsonConvert.DeserializeObject<ResultMessage>(result);
                    // Verification counts as successful only when the service returns a positive
                    // OrderID and a positive SaleRefrenceID. Any other reply shows the generic
                    // payment error.
                    if ((resultmessage.OrderID > 0) && (resultmessage.SaleRefrenceID > 0))
                    {
                        if (ViewState["PayOrderId"] != null)
                        {
                            // The payment row is written only when Confirm_EPayments returns true
                            // for this order and bank reference. When it returns false, the
                            // service's message is shown instead.
                            if (std.Confirm_EPayments(Convert.ToInt32(ViewState["PayOrderId"]), SaleReferenceId))
                            {
                                // ثبت پرداخت در جدول پرداخت ها
                                //فهمیدن کد صندوق
                                conn = new SqlConnection(ConnectionString);
                                try
                                {
                                    // SchoolID must be GUID text. A format error here is caught by
                                    // the general catch below, and then nothing is inserted.
                                    Guid sid = new Guid(ViewState["SchoolID"].ToString());
                                    // A new GUID per insert is passed as @WebID to identify this
                                    // web-created payment row.
                                    Guid reqGuid = Guid.NewGuid();

                                    // FillReqFlds must run before the parameters are added,
                                    // because it sets PaymentCode in ViewState and
                                    // PeymentTypeCode, PaymentDate, GroupID, stdCode and TermCode
                                    // in the fields.
                                    FillReqFlds(ViewState["NCode"].ToString(), Convert.ToInt32(ViewState["RegCode"].ToString()));
                                    myCommand = new SqlCommand("insert_Payments", conn);
                                    myCommand.CommandType = CommandType.StoredProcedure;

                                    myCommand.Parameters.AddWithValue("@PaymentCode", ViewState["PaymentCode"]);
                                    myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                                    // This path looks up the school code from the school GUID,
                                    // while the type "1" path uses the SchlCode field filled by
                                    // FillReqFlds.
                                    myCommand.Parameters.AddWithValue("@SchlCode", std.GetSchlCodeBySchoolID(sid));
                                    myCommand.Parameters.AddWithValue("@PeymentTypeCode", PeymentTypeCode);
                                    myCommand.Parameters.AddWithValue("@PaymentAmount", ViewState["Amount"]);
                                    myCommand.Parameters.AddWithValue("@DocNumber", SaleReferenceId);
                                    myCommand.Parameters.AddWithValue("@PaymentDate", PaymentDate);
                                    myCommand.Parameters.AddWithValue("@Description", Description);
                                    // Sent, IsLone, ConfirmPayment and FromWeb are fixed values
                                    // for every online payment this page records.
                                    myCommand.Parameters.AddWithValue("@Sent", 3);
                                    myCommand.Parameters.AddWithValue("@IsLone", 0);
                                    myCommand.Parameters.AddWithValue("@GroupID", GroupID);
                                    myCommand.Parameters.AddWithValue("@stdCode", stdCode);
                                    myCommand.Parameters.AddWithValue("@TermCode", TermCode);
                                    myCommand.Parameters.AddWithValue("@RegisterCode", Convert.ToInt32(ViewState["RegCode"].ToString()));
                                    myCommand.Parameters.AddWithValue("@ReferenceBank", SaleReferenceId);
                                    myCommand.Parameters.AddWithValue("@ConfirmPayment", 1);
                                    myCommand.Parameters.AddWithValue("@FromWeb", 1);
                                    // The account comes from the school and the gateway id pair,
                                    // so each gateway can post to its own account.
                                    myCommand.Parameters.AddWithValue("@Account_Ref", std.GetAccountIDForGetway(sid, Convert.ToInt32(ViewState["GetID"])));
                                    myCommand.Parameters.AddWithValue("@WebID", reqGuid);
                                    conn.Open();
                                    myCommand.ExecuteNonQuery();
                                    conn.Close();

                                    lblAuthority.Text = "كد مرجع تراكنش: " + SaleReferenceId;
                                    // GuestMsg is optional session text set elsewhere; when
                                    // present, it is shown between the success line and the
                                    // transaction code.
                                    if (Session["GuestMsg"] != null)
                                    {
                                        lblResult.Text = "پرداخت شما با موفقيت انجام شد.<br />" + Session["GuestMsg"].ToString() + "<br />کد تراکنش: " + resultmessage.SaleRefrenceID.ToString();
                                    }
                                    else
                                    {
                                        lblResult.Text = "پرداخت شما با موفقيت انجام شد.<br />کد تراکنش: " + resultmessage.SaleRefrenceID.ToString();
                                    }

                                    // بروزرساني پرداخت در جدول دانش آموزان ثبت نام دانش آموزان
                                    std.OK_StudentsWithNCode(ViewState["NCode"].ToString(), Guid.Parse(ViewState["SchoolID"].ToString()));
                                    // The student and the registration are marked only after the
                                    // payment insert has succeeded; an exception in the insert
                                    // skips both updates and the notice.
                                    std.OK_Registration(Convert.ToInt32(ViewState["RegCode"]), Guid.Parse(ViewState["SchoolID"].ToString()));

                                    // ارسال پیامک به میز خدمت مدرسه
                                    std.SendRegNotifyToAdmin(ViewState["SchoolID"].ToString(), ViewState["RegCode"].ToString(), SaleReferenceId, ViewState["Amount"].ToString());

                                    conn.Close();
                                }
                                catch (SqlException sqlEx)
                                {
                                    lblMessage.Text = "خطاي پايگاه داده";
                                }
                                catch (Exception ex)
                                {
                                    lblMessage.Text = ex.Message;
                                }
                                lblMessage.Visible = true;
                                conn.Close();
                            }
                            else
                            {
                                lblMessage.Text = resultmessage.Messages + "<br />کد تراکنش: " + resultmessage.SaleRefrenceID.ToString();
                                lblMessage.Visible = true;
                            }
                        }
                        else
                        {
                            lblMessage.Text = resultmessage.Messages + "<br />کد تراکنش: " + resultmessage.SaleRefrenceID.ToString();
                            lblMessage.Visible = true;
                        }
                    }
                    else
                    {
                        lblMessage.Text = "خطای پرداخت";
                        lblMessage.Visible = true;
                    }
                }

            }
            catch (WebException ex)
            {
                // A failed HTTP status still carries the service's reply in ex.Response, and that
                // body is shown as is. Without a response, the exception message is shown instead.
                string joResponse = null;
                if (ex.Response != null)
                {
                    joResponse = new StreamReader(ex.Response.GetResponseStream()).ReadToEnd();
                }
                else
                {
                    joResponse = ex.Message;
                }
                lblMessage.Text = joResponse;
                lblMessage.Visible = true;
            }
        }


        // The type "1" path calls the SOAP gateway with the school's own terminal credentials, and
        // it must both verify and then settle the transaction.
        if (ViewState["GetwayType"].ToString() == "1")
        {
            string terminalCode = "";
            string user = "";
            string password = "";
            //در اینجا باید کد ترمینال یوزر و پسورد از جدول استخراج شود
            string[] props = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"])).Split('%');
            foreach (string prop in props)
            {
                if (prop.IndexOf("TerminalID") >= 0)
                {
                    terminalCode = prop.Substring(prop.LastIndexOf('=') + 1);
                }
                if (prop.IndexOf("Username") >= 0)
                {
                    user = prop.Substring(prop.LastIndexOf('=') + 1);
                }
                if (prop.IndexOf("Password") >= 0)
                {
                    password = prop.Substring(prop.LastIndexOf('=') + 1);
                }
            }
            RefId = Request.Params["RefId"];
            ResCode = Request.Params["ResCode"];
            // SaleOrderId and SaleReferenceId are stored in fields because VerifyRequest and
            // SettleRequest read them from there rather than taking them as parameters.
            SaleOrderId = Request.Params["SaleOrderId"];
            SaleReferenceId = Request.Params["SaleReferenceId"];
            if (!IsOrderOfSale(SaleOrderId))
            {
                lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
                lblMessage.Visible = true;
                return;
            }
            string VerifyReturn = VerifyRequest(terminalCode, user, password);
            // The gateway returns "0" for a verified transaction. Any other code, including the
            // "Error: ..." text from VerifyRequest, goes to RetMellatErrorMessage.
            if (VerifyReturn == "0")
            {
                // Same confirmation gate as the type "6" path. Only a true result lets the payment
                // be recorded and settled.
                if (std.Confirm_EPayments(Convert.ToInt32(ViewState["PayOrderId"]), SaleReferenceId))
                {
                    // ثبت پرداخت در جدول پرداخت ها
                    //فهمیدن کد صندوق
                    conn = new SqlConnection(ConnectionString);
                    try
                    {
                        Guid sid = new Guid(ViewState["SchoolID"].ToString());
                        Guid reqGuid = Guid.NewGuid();

                        FillReqFlds(ViewState["NCode"].ToString(), Convert.ToInt32(ViewState["RegCode"].ToString()));
                        myCommand = new SqlCommand("insert_Payments", conn);
                        myCommand.CommandType = CommandType.StoredProcedure;

                        myCommand.Parameters.AddWithValue("@PaymentCode", ViewState["PaymentCode"]);
                        myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                        // Taken from the SchlCode field that FillReqFlds just filled, so it is
                        // null if no registration row matched.
                        myCommand.Parameters.AddWithValue("@SchlCode", SchlCode);
                        myCommand.Parameters.AddWithValue("@PeymentTypeCode", PeymentTypeCode);
                        myCommand.Parameters.AddWithValue("@PaymentAmount", ViewState["Amount"]);
                        myCommand.Parameters.AddWithValue("@DocNumber", SaleReferenceId);
                        myCommand.Parameters.AddWithValue("@PaymentDate", PaymentDate);
                        myCommand.Parameters.AddWithValue("@Description", Description);
                        myCommand.Parameters.AddWithValue("@Sent", 3);
                        myCommand.Parameters.AddWithValue("@IsLone", 0);
                        myCommand.Parameters.AddWithValue("@GroupID", GroupID);
                        myCommand.Parameters.AddWithValue("@stdCode", stdCode);
                        myCommand.Parameters.AddWithValue("@TermCode", TermCode);
                        myCommand.Parameters.AddWithValue("@RegisterCode", Convert.ToInt32(ViewState["RegCode"].ToString()));
                        myCommand.Parameters.AddWithValue("@ReferenceBank", SaleReferenceId);
                        myCommand.Parameters.AddWithValue("@ConfirmPayment", 1);
                        myCommand.Parameters.AddWithValue("@FromWeb", 1);
                        myCommand.Parameters.AddWithValue("@Account_Ref", std.GetAccountIDForGetway(sid, Convert.ToInt32(ViewState["GetID"])));
                        myCommand.Parameters.AddWithValue("@WebID", reqGuid);
                        conn.Open();
                        myCommand.ExecuteNonQuery();

                        lblAuthority.Text = "كد مرجع تراكنش: " + SaleReferenceId;
                        if (Session["GuestMsg"] != null)
                        {
                            lblResult.Text = "پرداخت شما با موفقيت انجام شد.<br />کد تراکنش:" + SaleReferenceId + "<br />" + Session["GuestMsg"].ToString();
                        }
                        else
                        {
                            lblResult.Text = "پرداخت شما با موفقيت انجام شد.<br />کد تراکنش:" + SaleReferenceId;
                        }

                        // بروزرساني پرداخت در جدول دانش آموزان ثبت نام دانش آموزان
                        std.OK_StudentsWithNCode(ViewState["NCode"].ToString(), Guid.Parse(ViewState["SchoolID"].ToString()));
                        std.OK_Registration(Convert.ToInt32(ViewState["RegCode"]), Guid.Parse(ViewState["SchoolID"].ToString()));
                        // Only this path also calls OK_DiscountWithRegCode for the registration.
                        std.OK_DiscountWithRegCode(Convert.ToInt32(ViewState["RegCode"]), Guid.Parse(ViewState["SchoolID"].ToString()));

                        // ارسال پیامک به میز خدمت مدرسه
                        std.SendRegNotifyToAdmin(ViewState["SchoolID"].ToString(), ViewState["RegCode"].ToString(), SaleReferenceId.ToString(), ViewState["Amount"].ToString());

                        conn.Close();
                        // Settlement runs after the row is inserted and the status updates are
                        // done. A non-"0" settle code replaces the success text with the bank's
                        // error message, but it does not undo the database changes.
                        string SettleReturn = SettleRequest(terminalCode, user, password);
                        if (SettleReturn != "0")
                            lblResult.Text = mellatpayment.RetMellatErrorMessage(SettleReturn);
                    }
                    catch (SqlException sqlEx)
                    {
                        lblMessage.Text = "خطاي پايگاه داده" + sqlEx.Message;
                    }
                    catch (Exception ex)
                    {
                        lblMessage.Text = ex.Message;
                    }
                    lblMessage.Visible = true;
                    conn.Close();
                }
                else
                {
                    lblMessage.Text = mellatpayment.RetMellatErrorMessage(VerifyReturn);
                }
            }
            else
            {
                lblMessage.Text = mellatpayment.RetMellatErrorMessage(VerifyReturn);
                lblMessage.Visible = true;
            }
        }
    }


    // سفارشی که در بانک بررسی می شود باید همان سفارشی باشد که پرداخت آن ثبت می شود
    private bool IsOrderOfSale(string saleOrderId)
    {
        long saleOrder;
        long payOrder;
        if (!long.TryParse(saleOrderId, out saleOrder))
            return false;
        if (!long.TryParse(Convert.ToString(ViewState["PayOrderId"]), out payOrder))
            return false;
        // With Mellat2 active, the posted order is first mapped through GetKhcaiOrderID; otherwise
        // it must equal PayOrderId directly. Example: SaleOrderId "1005" and PayOrderId "1005"
        // give true, and a posted "1006" gives false. Non-numeric text on either side also gives
        // false.
        object expected = (Mellat2Active == "1") ? (object)std.GetKhcaiOrderID(saleOrder) : (object)saleOrder;
        return Convert.ToInt64(expected) == payOrder;
    }

    private static string JsonText(string value)
    {
        // JsonConvert.ToString returns a complete JSON string literal with its surrounding quotes.
        // Dropping the first and last characters leaves only the escaped body, for example a"b
        // becomes a\"b. Null is treated as an empty string.
        string quoted = JsonConvert.ToString(value ?? "");
        return quoted.Substring(1, quoted.Length - 2);
    }

    public int GetMinPaymentCode()
    {
        // The value becomes @PaymentCode through ViewState["PaymentCode"] in FillReqFlds.
        return std.GetLastTableID("WPayments");
    }

    // پر کردن مقادیر دیگر جدول پرداخت ها از روی کد ملی و سال تحصیلی از روی جدول ثبت نام دانش آموزان
    public void FillReqFlds(string NCode, int RegisterCode)
    {
        // The payment code, payment type and date are set first, so the insert has them even when
        // the registration query below fails or finds no row.
        ViewState["PaymentCode"] = GetMinPaymentCode();
        PeymentTypeCode = GetEPaymentTypeCode();
        PaymentDate = System.DateTime.Now.Date;

        String ConnectionString = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(ConnectionString);
        SqlCommand myCommand;

        SqlDataReader myReader;
        try
        {
            // The query filters on NCode, SchoolID and RegisterCode together, and only the first
            // matching row is read. With no match, the four fields keep their earlier values.
            myCommand = new SqlCommand("Select SchlCode,GroupID,stdCode,TermCode From RegisterReportView  where (NCode=@NCode) and (RegisterCode=@RegisterCode) and (SchoolID=@SchoolID) ", conn);
            myCommand.CommandType = CommandType.Text;
            myCommand.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            myCommand.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            conn.Open();
            myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                // GetString and GetInt32 throw on a NULL column or a different column type; that
                // exception is only written to lblMessage, and the caller goes on to insert.
                SchlCode = myReader.GetString(0);
                GroupID = myReader.GetInt32(1);
                stdCode = myReader.GetString(2);
                TermCode = myReader.GetInt32(3);
            }
            // The connection is closed in finally, so it is released even when the query throws.
            myReader.Close();
        }
        catch (SqlException sqlEx)
        {
            lblMessage.Text = "خطای پایگاه داده" + sqlEx.Message;
        }
        catch (Exception ex)
        {
            lblMessage.Text = ex.Message;
        }
        finally
        {
            conn.Close();
        }
    }

    public int GetEPaymentTypeCode()
    {
        String ConnectionString = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int ret = 0;
        // Any error, including a missing row, leaves ret at 0, which is then sent as
        // @PeymentTypeCode. Only the first row found with EPayment = 1 for the school is used.
        conn = new SqlConnection(ConnectionString);
        SqlCommand myCommand = new SqlCommand("Select PeymentTypeCode" +
           " From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) ", conn);
        myCommand.CommandType = CommandType.Text;
        myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            conn.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                ret = myReader.GetInt32(0);
            }
            myReader.Close();
        }
        catch(Exception)
        {

        }
        finally
	    {
            conn.Close();
	    }
        return ret;
    }

    /// <summary>
    /// Returns the gateway's code as text. Exceptions, such as an empty or non-numeric terminal id
    /// or reference, become "Error: ..." text, which the caller treats as not verified.
    /// </summary>
    protected string VerifyRequest(string terminalID, string user, string pass)
    {
        try
        {
            BypassCertificateError();
            PaymentGatewayClient pg = new PaymentGatewayClient();
            // SaleOrderId is passed twice, once as the order id of this request and once as the
            // sale order being verified, because both refer to the same bank order.
            return pg.bpVerifyRequest(long.Parse(terminalID), user, pass, long.Parse(SaleOrderId), long.Parse(SaleOrderId),
                long.Parse(SaleReferenceId));
        }
        catch (Exception e)
        {
            return "Error: " + e.Message;
        }
    }

    /// <summary>
    /// Returns an empty string on an exception and writes the error to lblMessage. An empty string
    /// is not "0", so the caller then takes the failed-settlement branch.
    /// </summary>
    protected string SettleRequest(string terminalID, string user, string pass)
    {
        string returnValue = "";
        try
        {
            BypassCertificateError();
            PaymentGatewayClient pg = new PaymentGatewayClient();
            returnValue = pg.bpSettleRequest(long.Parse(terminalID), user, pass, long.Parse(SaleOrderId), long.Parse(SaleOrderId),
                long.Parse(SaleReferenceId));
        }
        catch (Exception e)
        {
            lblMessage.Text = "Serrle Error: " + e.Message;
        }
        return returnValue;
    }

    /// <summary>
    /// Replaces the process-wide ServicePointManager callback before each gateway call, so every
    /// HTTPS request in the application uses it afterwards.
    /// </summary>
    private void BypassCertificateError()
    {
        ServicePointManager.ServerCertificateValidationCallback = delegate(object sender1,
                               X509Certificate certificate,
                               X509Chain chain,
                               System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // A server certificate is accepted only when the platform reports no policy errors at
            // all.
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        };
    }
}
