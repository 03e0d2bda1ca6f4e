/*
 * Shows one tuition instalment to a signed-in student and starts its online payment through the
 * gateway the student picks. Page_Load checks the student cookie and copies its values into
 * ViewState. On the first GET it reads the due ID and amount from the query string, looks up the
 * due's level group, fills the gateway list for that group and binds the due's details.
 * Button1_Click looks up the chosen gateway's type code and its '%'-separated settings, records a
 * payment row whose ID becomes the order number, and hands the student to that gateway by
 * redirect, form post or client script.
 */
using System;
using System.Web.UI;
using System.Data.SqlClient;
using System.Data;
using System.Web.Configuration;
using System.Net;
using System.Net.Security;

using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.IO;

using System.Text;
using System.Configuration;

using System.Security.Authentication;
using System.Web;
using Newtonsoft.Json;

public partial class Students_EPaymentDue : System.Web.UI.Page
{
    /// <summary>
    /// Static readonly settings are read from appSettings once, when the class is first used, and
    /// every request then shares the same values.
    /// </summary>
    public static readonly string MellatActive = ConfigurationManager.AppSettings["Mellat"];
    public static readonly string ParsianActive = ConfigurationManager.AppSettings["Parsian"];
    public static readonly string PgwSite = ConfigurationManager.AppSettings["PgwSite"];
    public static readonly string PgwSEP = ConfigurationManager.AppSettings["PgwSEP"];
    public static readonly string Mellat2Active = ConfigurationManager.AppSettings["Mellat2"];
    public static readonly string Mellat2WebServ = ConfigurationManager.AppSettings["Mellat2WebServ"];
    public static readonly string PgwSAD = ConfigurationManager.AppSettings["PgwSAD"];

    /// <summary>
    /// Helper objects are created for each request; their behaviour lives in the classes
    /// themselves, and this page only calls their methods.
    /// </summary>
    Students std = new Students();
    MyDate mdate = new MyDate();
    MellatPayment mellatpayment = new MellatPayment();
    MyWebSite myweb = new MyWebSite();
    Zarin ZarinPayment = new Zarin();
    /// <summary>
    /// Only the type 3 branch of Button1_Click assigns this client, just before calling
    /// PinPaymentRequest.
    /// </summary>
    FENRERA.EShopServiceSoapClient fenrera;

    /// <summary>
    /// Holds the ID returned by std.Insert_EPayments for this click. Each gateway branch sets it
    /// before using it as the order or invoice number and in the callback query string.
    /// </summary>
    int PayOrderId;


    /// <summary>
    /// A request without a usable student cookie is sent to the login page before anything else
    /// runs. The due ID and amount are read only on the first GET and then carried in ViewState, so
    /// every postback pays for the same due.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // The cookie is checked in three steps: whether it exists, whether the NCode and SchoolID
        // keys exist, and whether they are empty. Any failure redirects to Login.aspx, and the
        // return stops the rest of the handler.
        if (Request.Cookies["StdCookie"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }
        else
        {
            if (Request.Cookies["StdCookie"]["NCode"] == null || Request.Cookies["StdCookie"]["SchoolID"] == null)
            {
                Response.Redirect("~/Students/Login.aspx");
                return;
            }
            else
            {
                if (Request.Cookies["StdCookie"]["NCode"].ToString() == "" || Request.Cookies["StdCookie"]["SchoolID"].ToString() == "")
                {
                    Response.Redirect("~/Students/Login.aspx");
                    return;
                }
            }
        }
        // NCode and SchoolID are copied on every request, postbacks included, so the queries and
        // Button1_Click always use the cookie's current values.
        ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
        ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();

        // Everything below runs only on the first GET. On a postback the DueID, Amount, RegCode
        // and LevelGrpID values come back from ViewState instead.
        if (IsPostBack == true) return;


        // Both values come from the query string as given. Amount is the exact value that
        // Button1_Click later charges.
        ViewState["DueID"] = Request.QueryString["DueID"];
        ViewState["Amount"] = Request.QueryString["Amount"];
        ViewState["RegCode"] = Request.Cookies["StdCookie"]["RegCode"];

        // Writes the student cookie again with the order ID "0". Each gateway branch makes the
        // same call later with the real order ID from Insert_EPayments.
        std.SetNewCookie(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), "yes"
                                    , "", "", ViewState["RegCode"].ToString(), ViewState["Amount"].ToString(), "0", ViewState["DueID"].ToString(), "");




        // This call must come before GetSchoolGetways, because that method passes
        // ViewState["LevelGrpID"] to its stored procedure.
        GetLevelGrpID(Convert.ToInt32(ViewState["DueID"]));
        GetSchoolGetways();


        // The textbox only shows the amount. Button1_Click charges ViewState["Amount"], so an edit
        // to txtAmount does not change the charged amount.
        txtAmount.Text = Request.QueryString["Amount"];
        GetPaymentDue(Convert.ToInt32(ViewState["DueID"]));


    }


    /// <summary>
    /// Binds the one due row matching the student's NCode, the due ID and the school to Repeater5.
    /// Because NCode is in the filter, a due ID that belongs to another student returns no rows and
    /// the repeater shows nothing.
    /// </summary>
    public void GetPaymentDue(int DueID)
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection conn = new SqlConnection(connectionString);

        try
        {
            // All three values are sent as parameters, not concatenated into the SQL, so cookie
            // and query-string text stays data.
            SqlCommand cmd = new SqlCommand("Select paymentDueDatesID,TermName,LevelName,amount,dueDate,PayAmount,payoffDate,Dirkard,PenaltyAmount"
                                        + " from PaymentDueDatesView Where (NCode=@NCode) And (paymentDueDatesID=@paymentDueDatesID) And (SchoolID=@SchoolID) "

                                        , conn);

            cmd.CommandType = CommandType.Text;
            cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@paymentDueDatesID", DueID);
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);



            conn.Open();

            SqlDataReader cmdread = cmd.ExecuteReader();


            // The repeater reads straight from the open SqlDataReader, so DataBind must finish
            // before the reader is closed and the finally block closes the connection.
            Repeater5.DataSource = cmdread;
            Repeater5.DataBind();
            cmdread.Close();


        }
        catch (SqlException error)
        {
            // SQL errors show their message with a localized prefix in FailureText. Any other
            // exception shows its bare message, and the page still renders.
            FailureText.Text = "خطای پایگاه داده:" + error.Message;
        }
        catch (Exception ee)
        {
            FailureText.Text = ee.Message;
        }
        finally
        {
            conn.Close();
        }
    }

    /// <summary>
    /// Reads the level group of a due for the current school into ViewState["LevelGrpID"]. This
    /// query filters only by due ID and school, not by student.
    /// </summary>
    public void GetLevelGrpID(int DueID)
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        // A default of 0 is set first, so a missing row or a failed query still leaves a value for
        // GetSchoolGetways to pass to its stored procedure.
        ViewState["LevelGrpID"] = 0;
        SqlConnection conn = new SqlConnection(connectionString);

        try
        {
            SqlCommand cmd = new SqlCommand("Select LevelGrpID From PaymentDueDatesView "
                                             + " where (paymentDueDatesID=@paymentDueDatesID) and (SchoolID=@SchoolID)", conn);


            cmd.CommandType = CommandType.Text;
            // A CommandTimeout of 0 lets ADO.NET wait with no time limit.
            cmd.CommandTimeout = 0;

            cmd.Parameters.AddWithValue("@paymentDueDatesID", DueID);
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);


            conn.Open();

            SqlDataReader cmdread = cmd.ExecuteReader();
            // Only the first row is read; if the view returned several rows for the same due and
            // school, the rest would be ignored.
            if (cmdread.Read())
            {

                ViewState["LevelGrpID"] = cmdread["LevelGrpID"];
            }

            cmdread.Close();


        }
        catch (SqlException error)
        {
            FailureText.Text = "خطای پایگاه داده" + error.Message;
        }
        catch (Exception ee)
        {
            FailureText.Text = ee.Message;
        }
        finally
        {
            conn.Close();
        }
    }


    /// <summary>
    /// Starts payment with the gateway chosen in ddlGetWays. Each type code gets its own if block,
    /// and since GetwayType holds one value, at most one block runs. Every block records a payment
    /// with Insert_EPayments and rewrites the cookie with the new order ID before contacting the
    /// gateway.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
        // SelectedValue is the GetID value bound in GetSchoolGetways; it identifies one gateway
        // configuration for this school.
        ViewState["GetID"] = ddlGetWays.SelectedValue;
        // The Amount check is a plain string comparison, so only the exact text "0" blocks
        // payment. The PayActive setting must equal the fixed value in this condition, or the
        // click does nothing at all.
        if (ViewState["Amount"].ToString() != "0"
            && ConfigurationManager.AppSettings["PayActive"] == "2372"
            && ViewState["GetID"] != null)
        {
            // myweb maps the gateway ID to a type code; the branches below compare its string form
            // with "1" to "9".
            ViewState["GetwayType"] = myweb.GetSchoolGetwayType(Convert.ToInt32(ViewState["GetID"]));


            // Type 5 needs only a MerchantID setting; a successful PaymentRequest returns an
            // authority code, which is appended to the Zarin.ZarinGetway address in the redirect.
            if (ViewState["GetwayType"].ToString() == "5")
            {
                string MerchantID = "";

                string GetwayProps = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"]));
                // Gateway settings arrive as one string of Name=Value pairs separated by '%'. For
                // example, "MerchantID=abc" yields "abc" from the text after the last '='.
                // Matching is by substring, and a later matching pair overwrites an earlier one.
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
                    // A SchoolID that is not a valid GUID throws a FormatException here, before
                    // any payment row is inserted; the catch then shows the message.
                    Guid _schoolid = new Guid(ViewState["SchoolID"].ToString());
                     

                    // Inserts the payment record for this due and gateway. The returned ID is both
                    // the order number sent to the gateway and the OrderID in the callback URL.
                    PayOrderId = std.Insert_EPayments(_schoolid, "paymentDueDates", ViewState["DueID"].ToString(), "", int.Parse(ViewState["Amount"].ToString()), DateTime.Now.Date, "", "پرداخت اینترنتی قسط", int.Parse(ViewState["GetID"].ToString()));

                    // Stores the new order ID in the cookie together with the amount and due ID.
                    std.SetNewCookie(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), "yes"
                                     , "", "", ViewState["RegCode"].ToString(), ViewState["Amount"].ToString(), PayOrderId.ToString(), ViewState["DueID"].ToString(), "");

                    //راه ارتباط با زرین پال 
                    //جهت پرداخت
                    //مبلغ بر 10 تقسیم شود
                    System.Net.ServicePointManager.Expect100Continue = false;
                    zarinpal.PaymentGatewayImplementationService ws_zarinpal = new zarinpal.PaymentGatewayImplementationService();
                    int amount = Convert.ToInt32(ViewState["Amount"].ToString());
                    // Integer division truncates: an Amount of 125000 sends 12500, and 125005 also
                    // sends 12500.
                    amount = amount / 10;
                    int status;
                    string authority;
                    // The callback URL carries the order ID, for example ZarinCallbackPageDue +
                    // "?OrderID=57", so the callback page can find the payment row.
                    status = ws_zarinpal.PaymentRequest(MerchantID, amount, "پرداخت شهریه دوره", "",
                                                        "", Zarin.ZarinCallbackPageDue + "?OrderID=" + PayOrderId.ToString(), out authority);
                    // Only status 100 redirects. Any other status is turned into a message by
                    // ZarinPayment.ZarinError.
                    if (status == 100)
                    {
                        // The EnableZarinGate setting chooses between two forms of the gateway
                        // URL: it adds "/ZarinGat" only when the setting is exactly "1".
                        if (WebConfigurationManager.AppSettings["EnableZarinGate"] != null && WebConfigurationManager.AppSettings["EnableZarinGate"] == "1")
                            Response.Redirect(Zarin.ZarinGetway + authority + "/ZarinGat");
                        else
                            Response.Redirect(Zarin.ZarinGetway + authority);

                    }
                    else
                    {
                        lblmessage.Text = "خطای پرداخت : " + ZarinPayment.ZarinError(status);
                        lblmessage.Visible = true;
                    }

                }
                catch (Exception ee)
                {
                    lblmessage.Text = "Error: " + ee.Message;
                    lblmessage.Visible = true;
                }

            } //ZarinPal


            // Type 1 sends a SOAP bpPayRequest with a terminal ID, username and password from the
            // settings, and on success passes the returned reference ID to the client-side
            // postRefId function.
            if (ViewState["GetwayType"].ToString() == "1")
            {

                string MellatTerminalID = "";
                string MellatUsername = "";
                string MellatPassword = "";

                // Here the same settings string must hold TerminalID, Username and Password pairs.
                // A missing TerminalID leaves an empty string, and long.Parse then throws inside
                // the try.
                string GetwayProps = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"]));
                string[] Props = GetwayProps.Split('%');
                foreach (string prop in Props)
                {
                    if (prop.IndexOf("TerminalID") >= 0)
                    {
                        MellatTerminalID = prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                    if (prop.IndexOf("Username") >= 0)
                    {
                        MellatUsername = prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                    if (prop.IndexOf("Password") >= 0)
                    {
                        MellatPassword = prop.Substring(prop.LastIndexOf('=') + 1);
                    }

                }


                try
                {
                    Guid _schoolid = new Guid(ViewState["SchoolID"].ToString());
                    // This branch converts the inserted ID with Convert.ToInt32 before storing it
                    // in PayOrderId.
                    PayOrderId = Convert.ToInt32(std.Insert_EPayments(_schoolid, "paymentDueDates", ViewState["DueID"].ToString(), "", int.Parse(ViewState["Amount"].ToString()), DateTime.Now.Date, "", "پرداخت اینترنتی قسط", int.Parse(ViewState["GetID"].ToString())));


                    std.SetNewCookie(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), "yes"
                                     , "", "", ViewState["RegCode"].ToString(), ViewState["Amount"].ToString(), PayOrderId.ToString(), ViewState["DueID"].ToString(), "");


                    // Call the bpPayRequest method of the webservice.

                    string Date = mellatpayment.SetDefaultDate();
                    // Date and Time come from mellatpayment helpers and are sent with the pay
                    // request.
                    string Time = mellatpayment.SetDefaultTime();

                    // Installs a process-wide certificate validation callback before the SOAP
                    // client is created, so it applies to this service call and to every later
                    // HTTPS call in the application.
                    BypassCertificateError();

                    BankMellat.PaymentGatewayClient Mellatws = new BankMellat.PaymentGatewayClient();

                    // Here the amount is sent as given, as a long, with no division; the callback
                    // URL again carries the order ID.
                    string Result = Mellatws.bpPayRequest(long.Parse(MellatTerminalID), MellatUsername, MellatPassword, PayOrderId, long.Parse(ViewState["Amount"].ToString()), Date, Time, "", MellatPayment.MellatcallbackPageDue + "?OrderID=" + PayOrderId.ToString(), 0);
                    string[] stringSeparators = new string[] { "," };

                    // The reply is comma-separated: the first field is a result code and, on
                    // success, the second is the reference ID. For example, "0,AB12" makes the
                    // page call postRefId('AB12').
                    string[] Replydata = Result.Split(stringSeparators, StringSplitOptions.None);

                    // Any code other than "0" is turned into text by RetMellatErrorMessage; in
                    // that case Replydata[1] is never read.
                    if (Replydata[0] == "0")
                    {
                        ClientScript.RegisterStartupScript(typeof(Page), "ClientScript", "<script language='javascript' type='text/javascript'> postRefId('" + Replydata[1] + "');</script> ", false);
                    }
                    else
                    {
                        lblmessage.Text = mellatpayment.RetMellatErrorMessage(Replydata[0]);
                        lblmessage.Visible = true;
                    }
                }
                catch (Exception ee)
                {
                    lblmessage.Text = "Error: " + ee.Message;
                    lblmessage.Visible = true;
                }


            } //end MellatPay

            // Type 7 signs the invoice fields with the merchant's RSA private key and posts them
            // to PasargadPayment.PepSite as an HTML form.
            if (ViewState["GetwayType"].ToString() == "7")
            {
                string PasargadTerminalCode = "";
                string PasargadMerchantCode = "";
                string PasargadprivateKey = "";
                string PasargadcallbackPage = PasargadPayment.PasargadcallbackPageDue;

                string GetwayProps = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"]));
                string[] Props = GetwayProps.Split('%');
                foreach (string prop in Props)
                {
                    if (prop.IndexOf("TerminalCode") >= 0)
                    {
                        PasargadTerminalCode = prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                    if (prop.IndexOf("MerchantCode") >= 0)
                    {
                        PasargadMerchantCode = prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                    if (prop.IndexOf("PrivateKey") >= 0)
                    {
                        // The private key uses IndexOf, not LastIndexOf, because the value is an
                        // RSA key in XML form whose Base64 text can itself contain '='. Cutting
                        // after the first '=' keeps the whole value.
                        PasargadprivateKey = prop.Substring(prop.IndexOf('=') + 1);
                    }
                }





                try
                {
                    Guid _schoolid = new Guid(ViewState["SchoolID"].ToString());
                    PayOrderId = std.Insert_EPayments(_schoolid, "paymentDueDates", ViewState["DueID"].ToString(), "", int.Parse(ViewState["Amount"].ToString()), DateTime.Now.Date, "", "پرداخت اینترنتی قسط", int.Parse(ViewState["GetID"].ToString()));

                    std.SetNewCookie(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), "yes"
                                     , "", "", ViewState["RegCode"].ToString(), ViewState["Amount"].ToString(), PayOrderId.ToString(), ViewState["DueID"].ToString(), "");

                    // Both strings come from separate DateTime.Now calls. Each variable is used
                    // both in the signed text and in the posted field, so the signature always
                    // matches the posted values.
                    string timeStamp = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                    string invoiceDate = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");


                    RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();

                    // FromXmlString throws if the setting is empty or not a valid XML key, and the
                    // catch reports it.
                    rsa.FromXmlString(PasargadprivateKey);

                    // The signed text joins the posted fields with '#' in a fixed order: merchant,
                    // terminal, invoice number, invoice date, amount, callback page, action 1003
                    // and timestamp. Changing this order or any one field would make the signature
                    // disagree with the form.
                    string urldata = "#" + PasargadMerchantCode + "#" + PasargadTerminalCode + "#" + PayOrderId.ToString() + "#" + invoiceDate +
                        "#" + ViewState["Amount"].ToString() + "#" + PasargadcallbackPage + "#1003#" + timeStamp + "#";

                    // Signs the UTF-8 bytes with SHA-1 and sends the signature as Base64 in the
                    // "sign" field.
                    byte[] signedBytes = rsa.SignData(Encoding.UTF8.GetBytes(urldata), new System.Security.Cryptography.SHA1CryptoServiceProvider());
                    string signature = Convert.ToBase64String(signedBytes);

                    // form post
                    DataPost post = new DataPost();
                    // DataPost builds a form named form1 from the keys below, and Post sends the
                    // browser to the gateway with it.
                    post.Url = PasargadPayment.PepSite;
                    post.FormName = "form1";
                    post.Method = "post";
                    post.AddKey("merchantCode", PasargadMerchantCode);
                    post.AddKey("terminalCode", PasargadTerminalCode);
                    post.AddKey("amount", ViewState["Amount"].ToString());
                    post.AddKey("redirectAddress", PasargadcallbackPage);
                    post.AddKey("invoiceNumber", PayOrderId.ToString());
                    post.AddKey("invoiceDate", invoiceDate);
                    post.AddKey("action", "1003");
                    post.AddKey("sign", signature);
                    post.AddKey("timeStamp", timeStamp);
                    post.Post();


                }
                catch (Exception ee)
                {
                    lblmessage.Text = "Error: " + ee.Message;
                    lblmessage.Visible = true;
                }
            }

            // Type 2 does no server-to-server call: it emits a startup script that calls the
            // client-side samanpost function with the amount, order ID, MerchantID and callback
            // page.
            if (ViewState["GetwayType"].ToString() == "2")
            {
                string MerchantID = "";

                string GetwayProps = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"]));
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
                    Guid _schoolid = new Guid(ViewState["SchoolID"].ToString());
                    PayOrderId = std.Insert_EPayments(_schoolid, "paymentDueDates", ViewState["DueID"].ToString(), "", int.Parse(ViewState["Amount"].ToString()), DateTime.Now.Date, "", "پرداخت اینترنتی قسط", int.Parse(ViewState["GetID"].ToString()));

                    std.SetNewCookie(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), "yes"
                                     , "", "", ViewState["RegCode"].ToString(), ViewState["Amount"].ToString(), PayOrderId.ToString(), ViewState["DueID"].ToString(), "");


                    // A non-positive ID from Insert_EPayments is treated as a failed insert and
                    // shows a localized error instead of the script.
                    if (PayOrderId > 0)
                    {
                        // The values go straight into single-quoted JavaScript arguments, so a
                        // value containing a quote would change the script.
                        ClientScript.RegisterStartupScript(typeof(Page), "ClientScript", "<script language='javascript' type='text/javascript'> samanpost('" + ViewState["Amount"].ToString() + "','" + PayOrderId.ToString() + "','" + MerchantID + "','" + SamanPayment.SamancallbackPageDue + "');</script> ", false);
                    }
                    else
                    {
                        lblmessage.Text = "امکان پرداخت به علت بروز خطا وجود ندارد";
                        lblmessage.Visible = true;
                    }
                }
                catch (Exception ee)
                {
                    lblmessage.Text = "Error: " + ee.Message;
                    lblmessage.Visible = true;
                }
            }


            // Type 4 works like type 2 but calls the client-side saderatpost function. It reads a
            // Password setting, which the script call does not pass on.
            if (ViewState["GetwayType"].ToString() == "4")
            {
                string MerchantID = "";
                string Password = "";

                string GetwayProps = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"]));
                string[] Props = GetwayProps.Split('%');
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
                    Guid _schoolid = new Guid(ViewState["SchoolID"].ToString());
                    PayOrderId = std.Insert_EPayments(_schoolid, "paymentDueDates", ViewState["DueID"].ToString(), "", int.Parse(ViewState["Amount"].ToString()), DateTime.Now.Date, "", "پرداخت اینترنتی قسط", int.Parse(ViewState["GetID"].ToString()));

                    std.SetNewCookie(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), "yes"
                                     , "", "", ViewState["RegCode"].ToString(), ViewState["Amount"].ToString(), PayOrderId.ToString(), ViewState["DueID"].ToString(), "");


                    BypassCertificateError();

                    if (PayOrderId > 0)
                    {
                        ClientScript.RegisterStartupScript(typeof(Page), "ClientScript", "<script language='javascript' type='text/javascript'> saderatpost('" + ViewState["Amount"].ToString() + "','" + PayOrderId.ToString() + "','" + MerchantID + "','" + SaderatPayment.SaderatcallbackPageDue + "');</script> ", false);
                    }
                    else
                    {
                        lblmessage.Text = "امکان پرداخت به علت بروز خطا وجود ندارد";
                        lblmessage.Visible = true;
                    }
                }
                catch (Exception ee)
                {
                    lblmessage.Text = "Error: " + ee.Message;
                    lblmessage.Visible = true;
                }
            }


            // Type 3 calls the FENRERA SOAP service for an authority number and redirects to the
            // pgwPage setting with it. Unlike the other branches, the insert and cookie update
            // here sit outside the try.
            if (ViewState["GetwayType"].ToString() == "3") //FenreraPay
            {


                Guid _schoolid = new Guid(ViewState["SchoolID"].ToString());
                PayOrderId = std.Insert_EPayments(_schoolid, "paymentDueDates", ViewState["DueID"].ToString(), "", int.Parse(ViewState["Amount"].ToString()), DateTime.Now.Date, "", "پرداخت اینترنتی قسط", int.Parse(ViewState["GetID"].ToString()));

                std.SetNewCookie(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), "yes"
                                 , "", "", ViewState["RegCode"].ToString(), ViewState["Amount"].ToString(), PayOrderId.ToString(), ViewState["DueID"].ToString(), "");


                string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

                SqlConnection conn = new SqlConnection(connectionString);

                try
                {
                    fenrera = new FENRERA.EShopServiceSoapClient();
                    long au = 0;
                    byte st = 0;

                    int amount = int.Parse(ViewState["Amount"].ToString());
                    int StdRishe = int.Parse(ViewState["DueID"].ToString());


                    string callbackPage = WebConfigurationManager.AppSettings["callbackPageDue"];
                    string pgwPage = WebConfigurationManager.AppSettings["pgwPage"];

                    // The login account, callback page and redirect page come from appSettings,
                    // not from the gateway settings string. The service fills au and st through
                    // ref parameters.
                    fenrera.PinPaymentRequest(WebConfigurationManager.AppSettings["loginAccount"], amount, PayOrderId, callbackPage, ref au, ref st);



                    // A status of 0 means success. The authority is also saved in Session before
                    // redirecting to pgwPage with "?au=" appended.
                    if (st == 0)
                    {

                        Session["authority"] = au.ToString();

                        // Passing true ends the response here, so the status line below is only
                        // reached when st is not 0.
                        Response.Redirect(pgwPage + "?au=" + au.ToString(), true);


                    }
                    // A failed status is shown by casting the byte to FENRERASolmedex.PgwStatus
                    // and printing its enum name, or the number if the enum has no name for it.
                    lblmessage.Text = "Status : " + ((FENRERASolmedex.PgwStatus)st).ToString();
                }
                catch (SqlException)
                {
                    lblmessage.Text = "خطاي پايگاه داده";
                }
                catch (Exception ee)
                {
                    lblmessage.Text = "ERROR : " + ee.Message;

                }
                conn.Close();

            } //FenreraPay

            // Type 6 sends the pay request as JSON to the Mellat2WebServ address instead of
            // through a SOAP client. A reply with a reference ID leads to the same postRefId
            // client function as type 1.
            if (ViewState["GetwayType"].ToString() == "6")
            {

                try
                {
                    Guid _schoolid = new Guid(ViewState["SchoolID"].ToString());
                    PayOrderId = std.Insert_EPayments(_schoolid, "paymentDueDates", ViewState["DueID"].ToString(), "", int.Parse(ViewState["Amount"].ToString()), DateTime.Now.Date, "", "پرداخت اینترنتی قسط", int.Parse(ViewState["GetID"].ToString()));

                    std.SetNewCookie(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), "yes"
                                     , "", "", ViewState["RegCode"].ToString(), ViewState["Amount"].ToString(), PayOrderId.ToString(), ViewState["DueID"].ToString(), "");



                    // Call the bpPayRequest method of the webservice.
                    this.ViewState["PayOrderId"] = PayOrderId;
                    // Date and Time are computed here but are not part of the JSON body below.
                    string Date = mellatpayment.SetDefaultDate();
                    string Time = mellatpayment.SetDefaultTime();

                    HttpBrowserCapabilities browser = Request.Browser;
                    string BrowserName = browser.Browser;

                    long Amount = int.Parse(ViewState["Amount"].ToString());

                    //اگر با نام کاربری و پسمورد 
                    //به بانک ملت برای دریافت کلید درخواست بدهیم
                    //کلید زیر دریافت میشود
                    string AskingCode = "YOUR_ASKING_CODE";


                    // The client IP and browser name go into the Payment part of the request body.
                    string IP = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];

                    string callBackUrl = MellatPayment.MellatcallbackPageDue;



                    // The JSON is built by string concatenation. A browser name or IP containing a
                    // double quote would break the body, while Amount and the order ID are numbers
                    // and go in unquoted.
                    String datajson = "{\"Payment\":{\"IP\": \"" + IP + "\",\"Agent\": \"" + BrowserName + "\",\"Amount\":"
                         + Amount + " ,\"BankID\": 1 ,\"AskingCode\": \"" + AskingCode
                         + "\"},\"BankParameter\":{\"PayRequest\":{\"AdditonalData\": \"\",\"PayerID\" : null},\"CallBackParam\": null,\"OrderID\": "
                         + PayOrderId.ToString() + ",\"Action\": \"bpPayRequest\",\"CallBackUrl\": \"" + callBackUrl + "\"}}";


                    var httpWebRequest = (HttpWebRequest)WebRequest.Create(Mellat2WebServ);
                    httpWebRequest.ContentType = "application/json; charset=utf-8";
                    httpWebRequest.Method = "POST";
                    using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                    {
                        streamWriter.Write(datajson);
                        streamWriter.Flush();
                    }

                    // A non-success HTTP status makes GetResponse throw a WebException, which the
                    // catch shows as "Error: " plus its message.
                    var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var restJson = streamReader.ReadToEnd();

                        ResultMessage rslt = JsonConvert.DeserializeObject<ResultMessage>(restJson);
                        // The reply's OrderID is used as the result code: 0 means the request
                        // failed and Messages explains why. Any other value is recorded with
                        // InsertKhcai against the payment row.
                        long bResultCode = rslt.OrderID;
                        if (bResultCode == 0)
                        {
                            lblmessage.Text = rslt.Messages;
                            lblmessage.Visible = true;


                        }
                        else
                        {
                            std.InsertKhcai(PayOrderId, bResultCode);
                            // Even with a non-zero code, an empty RefID shows Messages instead of
                            // sending the student on. If RefID is missing from the JSON, Trim
                            // throws and the catch reports it.
                            if (rslt.RefID.Trim() != "")
                            {
                                ClientScript.RegisterStartupScript(typeof(Page), "ClientScript", "<script language='javascript' type='text/javascript'> postRefId('" + rslt.RefID + "');</script> ", false);
                            }
                            else
                            {
                                lblmessage.Text = rslt.Messages;
                                lblmessage.Visible = true;
                            }
                        }
                    }
                }
                catch (Exception ee)
                {

                    lblmessage.Text = "Error: " + ee.Message;
                    lblmessage.Visible = true;
                }


            } //end MellatPayNew

            // Type 8 first asks the Tejarat_GetToken service for a token, stores it on the payment
            // row and then posts the token and MerchantID to TejaratPayment.TejaratSite.
            if (ViewState["GetwayType"].ToString() == "8") //Tejarat
            {
                string MerchantID = "";
                string SHA1 = "";


                string callBackURl = TejaratPayment.TejaratcallbackPageDue;
                string GetwayProps = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"]));
                string[] Props = GetwayProps.Split('%');
                foreach (string prop in Props)
                {
                    if (prop.IndexOf("MerchantID") >= 0)
                    {
                        MerchantID = prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                    // The SHA1 setting is read from the settings string, but MakeToken and the
                    // form post below do not use it.
                    if (prop.IndexOf("SHA1") >= 0)
                    {
                        SHA1 = prop.Substring(prop.LastIndexOf('=') + 1);
                    }

                }




                try
                {
                    Guid _schoolid = new Guid(ViewState["SchoolID"].ToString());
                    PayOrderId = std.Insert_EPayments(_schoolid, "paymentDueDates", ViewState["DueID"].ToString(), "", int.Parse(ViewState["Amount"].ToString()), DateTime.Now.Date, "", "پرداخت اینترنتی قسط", int.Parse(ViewState["GetID"].ToString()));

                    std.SetNewCookie(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), "yes"
                                     , "", "", ViewState["RegCode"].ToString(), ViewState["Amount"].ToString(), PayOrderId.ToString(), ViewState["DueID"].ToString(), "");


                    // If the insert returned no positive ID, this branch does nothing and shows no
                    // message.
                    if (PayOrderId > 0)
                    {
                        var ws = new Tejarat_GetToken.TokensClient();
                        // The token request carries the amount, MerchantID, order ID and callback
                        // URL; the token then identifies the payment at the gateway.
                        Tejarat_GetToken.tokenResponse tr = ws.MakeToken(ViewState["Amount"].ToString(), MerchantID, PayOrderId.ToString(), "", "", callBackURl, "پرداخت اینترنتی قسط");
                        // The token is saved before the post, so it is already on the payment row
                        // when the gateway calls back.
                        std.Update_EPayments_Token(PayOrderId, tr.token);

                        // form post
                        DataPost post = new DataPost();
                        // This form is named form11, not the form1 used by type 7.
                        post.Url = TejaratPayment.TejaratSite;
                        post.FormName = "form11";
                        post.Method = "post";
                        post.AddKey("token", tr.token);
                        post.AddKey("merchantId", MerchantID);
                        post.Post();

                    }
                }
                catch (Exception ee)
                {
                    lblmessage.Text = "Error: " + ee.Message;
                    lblmessage.Visible = true;
                }
            }

            // Type 9 builds a MelliPaymentRequest, signs it with Triple DES, posts it as JSON to
            // the SadadSite API and redirects to the purchase page with the token it gets back.
            if (ViewState["GetwayType"].ToString() == "9")
            {


                // This local variable named Request hides the page's Request property in this
                // block, so the lines below reach the incoming request through
                // HttpContext.Current.Request.
                MelliPaymentRequest Request = new MelliPaymentRequest();

                if (HttpContext.Current.Request.Url != null)
                {
                    // The return URL is built from the current scheme and authority with the fixed
                    // path segment "Students", giving
                    // {scheme}://{authority}/Students/MelliCallbackDue.aspx.
                    Request.ReturnUrl = string.Format("{0}://{1}/{2}/MelliCallbackDue.aspx", HttpContext.Current.Request.Url.Scheme, HttpContext.Current.Request.Url.Authority, "Students");

                }


                string GetwayProps = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"]));
                string[] Props = GetwayProps.Split('%');
                foreach (string prop in Props)
                {
                    if (prop.IndexOf("MerchantID") >= 0)
                    {
                        Request.MerchantId = prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                    if (prop.IndexOf("TerminalID") >= 0)
                    {
                        Request.TerminalId = prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                    if (prop.IndexOf("MerchantKey") >= 0)
                    {
                        // MerchantKey is a Base64 key that can end in '=' padding, so the text
                        // after the first '=' is kept. LastIndexOf would cut off the padding.
                        Request.MerchantKey = prop.Substring(prop.IndexOf('=') + 1);
                    }

                }

                try
                {
                    Guid _schoolid = new Guid(ViewState["SchoolID"].ToString());

                    PayOrderId = std.Insert_EPayments(_schoolid, "paymentDueDates", ViewState["DueID"].ToString(), "", int.Parse(ViewState["Amount"].ToString()), DateTime.Now.Date, "", "پرداخت اینترنتی قسط", int.Parse(ViewState["GetID"].ToString()));

                    std.SetNewCookie(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), "yes"
                                     , "", "", ViewState["RegCode"].ToString(), ViewState["Amount"].ToString(), PayOrderId.ToString(), ViewState["DueID"].ToString(), "");


                    // OrderId, Amount and LocalDateTime are filled only after a positive insert
                    // ID; a non-positive ID leaves the branch with no message.
                    if (PayOrderId > 0)
                    {
                        Request.OrderId = PayOrderId.ToString();
                        Request.Amount = Convert.ToInt64(ViewState["Amount"]);
                        Request.LocalDateTime = DateTime.Now;

                        // signature using Triple.DES and byte array data
                        var keyBytes = System.Text.Encoding.UTF8.GetBytes(string.Format("{0};{1};{2}", Request.TerminalId, Request.OrderId, Request.Amount.ToString()));
                        // The signed text is "TerminalId;OrderId;Amount", for example
                        // "T1;57;125000", encrypted with Triple DES in ECB mode with PKCS7 padding
                        // and sent as Base64.
                        System.Security.Cryptography.SymmetricAlgorithm crypto = System.Security.Cryptography.SymmetricAlgorithm.Create("TripleDes");
                        crypto.Mode = System.Security.Cryptography.CipherMode.ECB;
                        crypto.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
                        // The key is the Base64-decoded MerchantKey. ECB mode uses no IV, so the
                        // zero-filled 8-byte array has no effect on the output. A missing or
                        // malformed key throws here and the catch reports it.
                        var encryptor = crypto.CreateEncryptor(Convert.FromBase64String(Request.MerchantKey), new byte[8]);
                        var signData = Convert.ToBase64String(encryptor.TransformFinalBlock(keyBytes, 0, keyBytes.Length));
                        Request.SignData = signData;

                        // serialize request to json
                        var url = string.Format("{0}/api/v0/Request/PaymentRequest", MelliPayment.SadadSite);
                        // The whole request object, including SignData, ReturnUrl and
                        // LocalDateTime, is serialized by Newtonsoft.Json with its property names
                        // as JSON keys.
                        var jsonSerialized = JsonConvert.SerializeObject(Request);
                        var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                        httpWebRequest.ContentType = "application/json; charset=utf-8";
                        httpWebRequest.Method = "POST";
                        using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                        {
                            streamWriter.Write(jsonSerialized);
                            streamWriter.Flush();
                        }

                        var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                        using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                        {
                            var response = streamReader.ReadToEnd();
                            var result = JsonConvert.DeserializeObject<PayResultData>(response);

                            // A null result after deserializing, such as from an empty body,
                            // leaves the page with no message.
                            if (result != null)
                            {
                                // ResCode "0" means the gateway accepted the request. Any other
                                // code shows its Description.
                                if (result.ResCode == "0")
                                {
                                    // The token is stored on the payment row before the redirect,
                                    // because Response.Redirect ends the response and no code
                                    // after it runs.
                                    std.Update_EPayments_Token(PayOrderId, result.Token);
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
                catch (Exception ee)
                {
                    lblmessage.Text = "Error: " + ee.Message;
                    lblmessage.Visible = true;
                }



            }


        }
    }


    private static RemoteCertificateValidationCallback _prevCallback;
    /// <summary>
    /// Sets ServicePointManager.ServerCertificateValidationCallback for the whole process, not just
    /// this page. The callback accepts a server certificate only when SslPolicyErrors is None, so
    /// each later HTTPS call in the application goes through it.
    /// </summary>
    private void BypassCertificateError()
    {
        ServicePointManager.ServerCertificateValidationCallback =
            delegate
            (
                Object sender1,
                X509Certificate certificate,
                X509Chain chain,
                SslPolicyErrors sslPolicyErrors
            )
            {
                return sslPolicyErrors == SslPolicyErrors.None;
            };
    }


    /// <summary>
    /// The JSON reply shape for the type 6 request. Newtonsoft.Json maps the OrderID, Messages and
    /// RefID keys onto these properties; a key missing from the reply leaves its default value, 0
    /// or null.
    /// </summary>
    public class ResultMessage
    {
        public long OrderID { get; set; }
        public string Messages { get; set; }
        public string RefID { get; set; }
    }

    /// <summary>
    /// Fills ddlGetWays from the GetSchoolGetways stored procedure, showing GetwayName and using
    /// GetID as each item's value. It runs once, on the first GET, after GetLevelGrpID.
    /// </summary>
    public string GetSchoolGetways()
    {
        string kind = "";
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;



        SqlConnection conn = new SqlConnection(connectionString);

        SqlCommand cmd = new SqlCommand("GetSchoolGetways", conn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandTimeout = 0;
        // @All is false, and the stored procedure also receives the school and the level group
        // found for this due.
        cmd.Parameters.AddWithValue("@All", false);
        cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        // LevelGrpID is 0 when GetLevelGrpID found no row or failed, and that 0 is passed to the
        // stored procedure.
        cmd.Parameters.AddWithValue("@LevelGrpID", ViewState["LevelGrpID"]);

        // Any exception here is swallowed without a message, so a failed query leaves the gateway
        // list empty and the page shows no error.
        try
        {
            conn.Open();
            SqlDataReader cmdread = cmd.ExecuteReader();
            // The text and value fields are set before DataBind; both column names must exist in
            // the procedure's result set, or DataBind throws and the empty catch hides it.
            ddlGetWays.DataTextField = "GetwayName";
            ddlGetWays.DataValueField = "GetID";
            ddlGetWays.DataSource = cmdread;
            ddlGetWays.DataBind();
            cmdread.Close();
        }
        catch
        {
        }
        finally
        {
            conn.Close();
        }
        return kind;

    }


}
