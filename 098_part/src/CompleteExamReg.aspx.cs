/*
 * Code-behind for the page where a logged-in student pays an exam fee online. Page_Load checks the
 * StdCookie login cookie and copies its values and the query string into ViewState. On a first
 * load it fills the gateway drop-down and reads the exam cost through LoadExamsInfo. Button1_Click
 * then takes the gateway the student picked, looks up its type and its '%'-separated settings, and
 * records a payment row with Insert_EPayments. The order id from that row is passed to the gateway
 * together with a callback URL that carries OrderID. Depending on the gateway type, the browser is
 * then sent to the bank by a redirect, an injected script call or a posted form.
 */
using System;
using System.Web;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Data.SqlClient;
using System.Web.Configuration;
using System.Net;
using System.Text;
using System.IO;
using System.Net.Security;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;



public partial class Students_CompleteExamReg : System.Web.UI.Page
{
    /// <summary>
    /// Helper used by every payment branch to insert the payment row, set the guest cookie, and
    /// store tokens or reference ids for that order.
    /// </summary>
    Students std = new Students();
    MyDate mdate = new MyDate();
    /// <summary>
    /// Application settings are read once per app domain, because static readonly fields are set
    /// when the type is first used.
    /// </summary>
    public static readonly string MellatActive = ConfigurationManager.AppSettings["Mellat"];
    public static readonly string ParsianActive = ConfigurationManager.AppSettings["Parsian"];


    /// <summary>
    /// Supplies the local date and time strings, the error-message lookup and the callback URL used
    /// by the branches for GetwayType 1 and 6.
    /// </summary>
    MellatPayment mellatpayment = new MellatPayment();
    Zarin ZarinPayment = new Zarin();

    public static readonly string PgwSite = ConfigurationManager.AppSettings["PgwSite"];
    public static readonly string Mellat2Active = ConfigurationManager.AppSettings["Mellat2"];
    /// <summary>
    /// Endpoint URL that receives the JSON payment request in the GetwayType 6 branch.
    /// </summary>
    public static readonly string Mellat2WebServ = ConfigurationManager.AppSettings["Mellat2WebServ"];
    public static readonly string PgwSEP = ConfigurationManager.AppSettings["PgwSEP"];
    public static readonly string PgwSAD = ConfigurationManager.AppSettings["PgwSAD"];



    FENRERA.EShopServiceSoapClient fenrera;
    /// <summary>
    /// Holds the order id returned by Insert_EPayments during one click. A new page instance is
    /// created for each request, so the value never carries over from one postback to the next.
    /// </summary>
    int PayOrderId;

    /// <summary>
    /// Runs on every request, postbacks included, so that ViewState always holds the cookie values
    /// before Button1_Click reads them.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {


        if (Request.Cookies["StdCookie"] == null)
        {

            // Response.Redirect(url) ends the response, so the cookie reads below only run when
            // the cookie passed these checks.
            Response.Redirect("~/Students/Login.aspx");
        }
        else
        {
            if (Request.Cookies["StdCookie"]["NCode"] == null || Request.Cookies["StdCookie"]["SchoolID"] == null)
                Response.Redirect("~/Students/Login.aspx");
            else
            {
                if (Request.Cookies["StdCookie"]["NCode"].ToString() == "" || Request.Cookies["StdCookie"]["SchoolID"].ToString() == "")
                    Response.Redirect("~/Students/Login.aspx");
            }


        }

        // These values are copied again on every load, so they always match the current cookie
        // rather than an older ViewState value.
        ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
        ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();
        ViewState["Sx"] = Request.Cookies["StdCookie"]["Sx"].ToString();

        // The drop-down list and the exam data are loaded only on the first GET. On postbacks they
        // come back from ViewState and control state.
        if (IsPostBack) return;

        GetSchoolGetways();
        // Defaults to an empty string so that later ToString calls on StdCode do not fail when the
        // query string has no StdCode.
        ViewState["StdCode"] = "";

        if (Request.QueryString["StdCode"] != null)
        {
            ViewState["StdCode"] = Request.QueryString["StdCode"];
        }

        // LoadExamsInfo runs only when both ExamCode and TCode are present. Without them ExamCost
        // stays unset, and any payment attempt would fail when it reads ExamCost.
        if (Request.QueryString["ExamCode"] != null && Request.QueryString["TCode"] != null)
        {
            ViewState["PlcCode"] = Request.QueryString["ExamCode"];
            ViewState["TermCode"] = Request.QueryString["TCode"];
            ViewState["WebID"] = Request.QueryString["WebID"];
            if (ViewState["PlcCode"] != null && ViewState["TermCode"] != null)
            {
                LoadExamsInfo();
            }
        }


        // ViewState["msg"] is false when a non-empty msg query value is present and true
        // otherwise.
        if (!string.IsNullOrEmpty(Request.QueryString["msg"]))
        {
            ViewState["msg"] = false;
        }
        else
        {
            ViewState["msg"] = true;
        }





    }



    /// <summary>
    /// Fills ddlGetWays with the school's gateways from the GetSchoolGetways procedure, showing
    /// GetwayName and using GetID as the value. The returned string is always empty because result
    /// is never assigned.
    /// </summary>
    public string GetSchoolGetways()
    {
        string result = "";
        string strCnn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection cnn = new SqlConnection(strCnn);
        SqlCommand cmd = new SqlCommand("GetSchoolGetways", cnn);
        cmd.CommandType = CommandType.StoredProcedure;
        // A CommandTimeout of 0 lets the procedure run with no time limit.
        cmd.CommandTimeout = 0;
        // @All is true and @LevelGrpID is 0, so the list is not narrowed to one level group.
        cmd.Parameters.AddWithValue("@All", true);
        cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        cmd.Parameters.AddWithValue("@LevelGrpID", 0);

        try
        {
            cnn.Open();
            SqlDataReader Reader = cmd.ExecuteReader();

            ddlGetWays.DataTextField = "GetwayName";
            ddlGetWays.DataValueField = "GetID";
            // The reader is bound directly, so the rows are consumed during DataBind and the
            // reader can be closed straight after.
            ddlGetWays.DataSource = Reader;
            ddlGetWays.DataBind();
            Reader.Close();
        }
        catch
        {
        }
        finally
        {
            cnn.Close();

        }
        return result;
    }





    /// <summary>
    /// Starts a payment for the exam cost held in ViewState, using the selected gateway. Each
    /// branch below is tested on its own, but GetwayType has a single value, so at most one branch
    /// runs per click.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {

        MyWebSite mWEBSITE = new MyWebSite();
        ViewState["GetID"] = ddlGetWays.SelectedValue;



        // Online payment goes ahead only when the PayActive setting is exactly "2372". Any other
        // value, or a missing setting, falls through to the "not active" message at the end.
        if ((WebConfigurationManager.AppSettings["PayActive"] == "2372")
            && ViewState["GetID"] != null)
        {



            // The gateway type code decides which branch below handles the payment. It is stored
            // in ViewState and compared as a string.
            ViewState["GetwayType"] = mWEBSITE.GetSchoolGetwayType(Convert.ToInt32(ViewState["GetID"]));
            // Guid.Parse throws a FormatException for a SchoolID that is not a GUID. This happens
            // before any branch's try block, so the exception is not caught here.
            Guid SchoolID = Guid.Parse(ViewState["SchoolID"].ToString());

            if (ViewState["GetwayType"].ToString() == "5")
            {

                string MerchantID = "";
                // Gateway settings come as one '%'-separated string of key=value pairs. For
                // example, "MerchantID=abc%X=1" gives MerchantID "abc", the text after the last
                // '=' of the matching piece.
                string[] Props = mWEBSITE.GetGetwayProp(Convert.ToInt32(ViewState["GetID"])).Split('%');

                foreach (string prop in Props)
                {

                    // The key match is a case-sensitive substring test, so any piece whose text
                    // contains "MerchantID" anywhere is treated as the merchant id.
                    if (prop.IndexOf("MerchantID") >= 0)
                        MerchantID = prop.Substring(prop.LastIndexOf('=') + 1);

                }


                try
                {
                    // The payment row is inserted first, so its id can be used as the gateway
                    // order number and as the OrderID in the callback URL.
                    PayOrderId = std.Insert_EPayments(SchoolID, "PExamStudents", ViewState["StdCode"].ToString(), "", int.Parse(ViewState["ExamCost"].ToString()), System.DateTime.Now.Date, "", "پرداخت اینترنتی هزینه آزمون", int.Parse(ViewState["GetID"].ToString()));
                    std.SetNewGuestCookie(ViewState["NCode"].ToString(), SchoolID.ToString(), "yes", ViewState["StdCode"].ToString(), "", ViewState["StdCode"].ToString(), ViewState["ExamCost"].ToString(), PayOrderId.ToString(), "", "", "", ddlGetWays.SelectedValue);


                    // This process-wide setting stops HttpWebRequest-based calls, including SOAP
                    // clients, from sending an Expect: 100-continue header.
                    System.Net.ServicePointManager.Expect100Continue = false;

                    zarinpal.PaymentGatewayImplementationService zp = new zarinpal.PaymentGatewayImplementationService();
                    string Authority;
                    int Amount = Convert.ToInt32(ViewState["ExamCost"].ToString());
                    // Integer division by 10 truncates the result. For example, an ExamCost of
                    // 50000 gives 5000, and 50005 also gives 5000.
                    Amount = Amount / 10;

                    int Status = zp.PaymentRequest(MerchantID, Amount, "پرداخت اینترنتی هزینه آزمون", "", "",
                        Zarin.ZarinCallbackExamGuest + "?OrderID=" + PayOrderId.ToString(), out Authority);

                    // Status 100 is the only value treated as success. The Authority returned
                    // through the out parameter is saved as the payment token before the redirect.
                    if (Status == 100)
                    {
                        std.Update_EPayments_Token(PayOrderId, Authority);
                        // When EnableZarinGate is "1", "/ZarinGat" is added after the authority in
                        // the redirect URL. Otherwise the URL ends at the authority.
                        if (WebConfigurationManager.AppSettings["EnableZarinGate"] != null &&
                            WebConfigurationManager.AppSettings["EnableZarinGate"] == "1")
                        {
                            Response.Redirect(Zarin.ZarinGetway + Authority + "/ZarinGat");
                        }
                        else
                        {
                            Response.Redirect(Zarin.ZarinGetway + Authority);
                        }
                    }
                    else
                    {

                        // A status other than 100 is turned into a message by ZarinError and shown
                        // in the danger-styled errBox2.
                        lblmessage.Text = ZarinPayment.ZarinError(Status);
                        errBox2.Attributes["class"] = "alert alert-danger";
                        errBox2.Visible = true;

                    }


                }

                catch (Exception error)
                {

                    lblmessage.Text = "Error: " + error.Message;
                    errBox2.Attributes["class"] = "alert alert-danger";
                    errBox2.Visible = true;
                }





            }

            if (ViewState["GetwayType"].ToString() == "1")
            {


                // This branch needs three settings: TerminalID, Username and Password. A missing
                // TerminalID leaves an empty string, which makes long.Parse throw; the catch block
                // below then reports the error.
                string Terminal = "", UserName = "", Password = "";
                string[] Props = mWEBSITE.GetGetwayProp(Convert.ToInt32(ViewState["GetID"])).Split('%');

                foreach (string prop in Props)
                {

                    if (prop.IndexOf("TerminalID") >= 0)
                        Terminal = prop.Substring(prop.LastIndexOf('=') + 1);
                    if (prop.IndexOf("Username") >= 0)
                        UserName = prop.Substring(prop.LastIndexOf('=') + 1);
                    if (prop.IndexOf("Password") >= 0)
                        Password = prop.Substring(prop.LastIndexOf('=') + 1);

                }


                try
                {
                    PayOrderId = std.Insert_EPayments(SchoolID, "PExamStudents", ViewState["StdCode"].ToString(), "", int.Parse(ViewState["ExamCost"].ToString()), System.DateTime.Now.Date, "", "پرداخت اینترنتی هزینه آزمون", int.Parse(ViewState["GetID"].ToString()));
                    std.SetNewGuestCookie(ViewState["NCode"].ToString(), SchoolID.ToString(), "yes", ViewState["StdCode"].ToString(), "", ViewState["StdCode"].ToString(), ViewState["ExamCost"].ToString(), PayOrderId.ToString(), "", "", "", ddlGetWays.SelectedValue);

                    string sResult = "";
                    // The local date and time strings from MellatPayment are sent with the pay
                    // request.
                    string LocalDate = mellatpayment.SetDefaultDate();
                    string LocalTime = mellatpayment.SetDefaultTime();

                    // This sets the process-wide server certificate callback before the SOAP call
                    // is made.
                    BypassCertificateError();

                    BankMellat.PaymentGatewayClient c = new BankMellat.PaymentGatewayClient();

                    // The full ExamCost is sent as the amount, with no division, and PayOrderId is
                    // sent as the order number.
                    sResult = c.bpPayRequest(long.Parse(Terminal), UserName, Password, PayOrderId, long.Parse(ViewState["ExamCost"].ToString()), LocalDate, LocalTime, "", MellatPayment.MellatcallbackExamGuest + "?OrderID=" + PayOrderId.ToString(), 0);

                    // The reply is a comma-separated string whose first field is a status code.
                    // For example, "0,ABC" is a success with RefId "ABC". A reply with no comma
                    // but a status of "0" would make parameters[1] throw, and the catch block
                    // reports it.
                    string[] parameters = sResult.Split(',');
                    if (parameters[0] == "0")
                    {
                        // On success no server redirect happens. The page renders a startup script
                        // that calls the client-side postRefId function with the reference id.
                        ClientScript.RegisterStartupScript(typeof(Page), "ClientScript", "<script language='javascript' type='text/javascript'> postRefId('" + parameters[1] + "');</script> ", false);

                    }
                    else
                    {
                        // For a non-zero code, RetMellatErrorMessage turns the code into the text
                        // shown to the user.
                        lblmessage.Text = "خطای پرداخت : " + mellatpayment.RetMellatErrorMessage(parameters[0]);
                        errBox2.Attributes["class"] = "alert alert-danger";
                        errBox2.Visible = true;
                    }


                }

                catch (Exception error)
                {

                    lblmessage.Text = "Error: " + error.Message;
                    errBox2.Attributes["class"] = "alert alert-danger";
                    errBox2.Visible = true;
                }




            }


            if (ViewState["GetwayType"].ToString() == "2")
            {


                // Only MerchantID is passed on to the client script in this branch.
                string Merchant = "", Password = "";
                string[] Props = mWEBSITE.GetGetwayProp(Convert.ToInt32(ViewState["GetID"])).Split('%');

                foreach (string prop in Props)
                {

                    if (prop.IndexOf("MerchantID") >= 0)
                        Merchant = prop.Substring(prop.LastIndexOf('=') + 1);
                    if (prop.IndexOf("Password") >= 0)
                        Password = prop.Substring(prop.LastIndexOf('=') + 1);

                }


                try
                {

                    PayOrderId = std.Insert_EPayments(SchoolID, "PExamStudents", ViewState["StdCode"].ToString(), "", int.Parse(ViewState["ExamCost"].ToString()), System.DateTime.Now.Date, "", "پرداخت اینترنتی هزینه آزمون", int.Parse(ViewState["GetID"].ToString()));
                    std.SetNewGuestCookie(ViewState["NCode"].ToString(), SchoolID.ToString(), "yes", ViewState["StdCode"].ToString(), "", ViewState["StdCode"].ToString(), ViewState["ExamCost"].ToString(), PayOrderId.ToString(), "", "", "", ddlGetWays.SelectedValue);


                    BypassCertificateError();

                    // The script is registered only when the insert returned a positive id.
                    // Otherwise the page shows nothing and raises no error.
                    if (PayOrderId > 0)
                    {
                        // The client-side samanpost function receives the amount, the order id,
                        // the merchant id and the callback URL, in that order, as quoted string
                        // arguments.
                        ClientScript.RegisterStartupScript(typeof(Page), "ClientScript", "<script language='javascript' type='text/javascript'> samanpost('" + ViewState["ExamCost"].ToString() + "','" + PayOrderId.ToString() + "','" + Merchant + "','" + SamanPayment.SamanCallbackExamGuest + "');</script> ", false);
                    }

                }
                catch (Exception error)
                {

                    lblmessage.Text = "Error: " + error.Message;
                    errBox2.Attributes["class"] = "alert alert-danger";
                    errBox2.Visible = true;
                }



            }


            if (ViewState["GetwayType"].ToString() == "4")
            {


                string Merchant = "", Password = "";
                string[] Props = mWEBSITE.GetGetwayProp(Convert.ToInt32(ViewState["GetID"])).Split('%');

                foreach (string prop in Props)
                {

                    if (prop.IndexOf("MerchantID") >= 0)
                        Merchant = prop.Substring(prop.LastIndexOf('=') + 1);
                    if (prop.IndexOf("Password") >= 0)
                        Password = prop.Substring(prop.LastIndexOf('=') + 1);

                }


                try
                {
                    PayOrderId = std.Insert_EPayments(SchoolID, "PExamStudents", ViewState["StdCode"].ToString(), "", int.Parse(ViewState["ExamCost"].ToString()), System.DateTime.Now.Date, "", "پرداخت اینترنتی هزینه آزمون", int.Parse(ViewState["GetID"].ToString()));
                    std.SetNewGuestCookie(ViewState["NCode"].ToString(), SchoolID.ToString(), "yes", ViewState["StdCode"].ToString(), "", ViewState["StdCode"].ToString(), ViewState["ExamCost"].ToString(), PayOrderId.ToString(), "", "", "", ddlGetWays.SelectedValue);


                    BypassCertificateError();

                    if (PayOrderId > 0)
                    {
                        // This branch follows the same pattern as GetwayType 2, but calls the
                        // client-side saderatpost function and passes the SaderatPayment callback
                        // URL.
                        ClientScript.RegisterStartupScript(typeof(Page), "ClientScript", "<script language='javascript' type='text/javascript'> saderatpost('" + ViewState["ExamCost"].ToString() + "','" + PayOrderId.ToString() + "','" + Merchant + "','" + SaderatPayment.SaderatCallbackExamGuest + "');</script> ", false);
                    }

                }
                catch (Exception error)
                {

                    lblmessage.Text = "Error: " + error.Message;
                    errBox2.Attributes["class"] = "alert alert-danger";
                    errBox2.Visible = true;
                }




            }


            // This branch takes its login account, callback page and gateway page from application
            // settings, not from the gateway's stored properties.
            if (ViewState["GetwayType"].ToString() == "3")
            {




                try
                {
                    PayOrderId = std.Insert_EPayments(SchoolID, "PExamStudents", ViewState["StdCode"].ToString(), "", int.Parse(ViewState["ExamCost"].ToString()), System.DateTime.Now.Date, "", "پرداخت اینترنتی هزینه آزمون", int.Parse(ViewState["GetID"].ToString()));
                    std.SetNewGuestCookie(ViewState["NCode"].ToString(), SchoolID.ToString(), "yes", ViewState["StdCode"].ToString(), "", ViewState["StdCode"].ToString(), ViewState["ExamCost"].ToString(), PayOrderId.ToString(), "", "", "", ddlGetWays.SelectedValue);
                    string strCnn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
                    SqlConnection cnn = new SqlConnection(strCnn);

                    try
                    {

                        fenrera = new FENRERA.EShopServiceSoapClient();


                        long authority = 0;
                        byte pgwStatus = 0;

                        int price = int.Parse(ViewState["ExamCost"].ToString());

                        string callbackPage = WebConfigurationManager.AppSettings["callbackPage"];
                        string pgwPage = WebConfigurationManager.AppSettings["pgwPage"];

                        // PinPaymentRequest fills authority and pgwStatus through ref parameters.
                        // Both start at 0, so an unchanged status is compared as 0.
                        fenrera.PinPaymentRequest(WebConfigurationManager.AppSettings["loginAccount"], price, PayOrderId, callbackPage, ref authority, ref pgwStatus);


                        // Only the pgwSuccessful status leads to the gateway. The authority is
                        // kept in Session for the callback, and the redirect URL carries it as the
                        // "au" query value.
                        if (pgwStatus == (byte)FENRERASolmedex.PgwStatus.pgwSuccessful)
                        {
                            Session["authority"] = authority.ToString();
                            Response.Redirect((pgwPage + "?au=" + authority.ToString()), true);
                        }
                        else
                        {
                            // On failure the status is shown by its enum name. These inner catch
                            // blocks only set the label text and do not make errBox2 visible.
                            lblmessage.Text = "Status : " + ((FENRERASolmedex.PgwStatus)pgwStatus).ToString();
                        }



                    }
                    catch (SqlException)
                    {
                        lblmessage.Text = "خطاي پايگاه داده";
                    }
                    catch (Exception error)
                    {
                        lblmessage.Text = "ERROR : " + error.Message;
                    }
                    cnn.Close();

                }
                catch (Exception error)
                {

                    lblmessage.Text = "Error: " + error.Message;
                    errBox2.Attributes["class"] = "alert alert-danger";
                    errBox2.Visible = true;
                }


            }

            if (ViewState["GetwayType"].ToString() == "6")
            {

                try
                {
                    PayOrderId = std.Insert_EPayments(SchoolID, "PExamStudents", ViewState["StdCode"].ToString(), "", int.Parse(ViewState["ExamCost"].ToString()), System.DateTime.Now.Date, "", "پرداخت اینترنتی هزینه آزمون", int.Parse(ViewState["GetID"].ToString()));
                    std.SetNewGuestCookie(ViewState["NCode"].ToString(), SchoolID.ToString(), "yes", ViewState["StdCode"].ToString(), "", ViewState["StdCode"].ToString(), ViewState["ExamCost"].ToString(), PayOrderId.ToString(), "", "", "", ddlGetWays.SelectedValue);

                    // The order id is also kept in Session, next to the OrderID sent in the
                    // request body.
                    Session["PayOrderId"] = PayOrderId;
                    string LocalDate = mellatpayment.SetDefaultDate();
                    string LocalTime = mellatpayment.SetDefaultTime();

                    System.Web.HttpBrowserCapabilities browser = Request.Browser;
                    string BrosverName = browser.Browser;
                    long PayAmount = long.Parse(ViewState["ExamCost"].ToString());
                    string AskingCode = "YOUR_ASKING_CODE";
                    string LocalIP = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
                    string StatusRedirectUrl = MellatPayment.MellatcallbackExamGuest;

                    // The JSON is built by string concatenation, so Amount and OrderID go in as
                    // bare numbers and the other values go in as quoted strings.
                    string jsonParms = "{\"Payment\":{\"IP\": \"" + LocalIP +
                                              "\",\"Agent\": \"" + BrosverName + "\",\"Amount\":" + PayAmount +
                                              " ,\"BankID\": 1 ,\"AskingCode\": \"" + AskingCode + "\"},\"BankParameter\":{\"PayRequest\":{\"AdditonalData\": \"\",\"PayerID\" : null},\"CallBackParam\": null,\"OrderID\": " +
                                              PayOrderId.ToString() + ",\"Action\": \"bpPayRequest\",\"CallBackUrl\": \"" + StatusRedirectUrl + "\"}}";

                    HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(Mellat2WebServ);
                    webRequest.ContentType = "application/json; charset=utf-8";
                    webRequest.Method = "POST";

                    using (StreamWriter streamOut = new StreamWriter(webRequest.GetRequestStream()))
                    {
                        streamOut.Write(jsonParms);
                        streamOut.Flush();
                    }

                    // GetResponse throws a WebException for HTTP error status codes, and the outer
                    // catch block reports it.
                    HttpWebResponse httpResponse = (HttpWebResponse)webRequest.GetResponse();
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        //get json resultcheck
                        var result = streamReader.ReadToEnd();

                        // The body is mapped onto ResultMessage. Newtonsoft.Json matches property
                        // names case-insensitively by default.
                        var myDeserializedClass = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultMessage>(result);

                        long ResValue = myDeserializedClass.OrderID;


                        // A returned OrderID of 0 means the request failed, and the service's
                        // Messages text is shown.
                        if (ResValue == 0)
                        {

                            errBox2.Attributes["class"] = "alert alert-danger";
                            lblmessage.Text = myDeserializedClass.Messages;
                            errBox2.Visible = true;
                        }
                        else
                        {
                            // Any non-zero OrderID is stored against the local PayOrderId through
                            // InsertKhcai before the browser is sent on.
                            std.InsertKhcai(PayOrderId, ResValue);

                            // postRefId is rendered only when RefID is non-blank. If RefID is
                            // missing it is null, Trim throws, and the catch block shows the
                            // error.
                            if (myDeserializedClass.RefID.Trim() != "")
                                ClientScript.RegisterStartupScript(typeof(Page), "ClientScript", "<script language='javascript' type='text/javascript'> postRefId('" + myDeserializedClass.RefID + "');</script> ", false);


                        }

                    }





                }

                catch (Exception error)
                {

                    lblmessage.Text = "Error: " + error.Message;
                    errBox2.Attributes["class"] = "alert alert-danger";
                    errBox2.Visible = true;
                }


            }

            if (ViewState["GetwayType"].ToString() == "8")
            {


                string callbackPage = TejaratPayment.TejaratcallbackExamGuest;


                string Merchant = "", Password = "";
                string[] Props = mWEBSITE.GetGetwayProp(Convert.ToInt32(ViewState["GetID"])).Split('%');

                foreach (string prop in Props)
                {

                    if (prop.IndexOf("MerchantID") >= 0)
                        Merchant = prop.Substring(prop.LastIndexOf('=') + 1);
                    // A piece containing "SHA1" is also read here. Only Merchant is sent to
                    // MakeToken and to the posted form.
                    if (prop.IndexOf("SHA1") >= 0)
                        Password = prop.Substring(prop.LastIndexOf('=') + 1);

                }


                try
                {
                    PayOrderId = std.Insert_EPayments(SchoolID, "PExamStudents", ViewState["StdCode"].ToString(), "", int.Parse(ViewState["ExamCost"].ToString()), System.DateTime.Now.Date, "", "پرداخت اینترنتی هزینه آزمون", int.Parse(ViewState["GetID"].ToString()));
                    std.SetNewGuestCookie(ViewState["NCode"].ToString(), SchoolID.ToString(), "yes", ViewState["StdCode"].ToString(), "", ViewState["StdCode"].ToString(), ViewState["ExamCost"].ToString(), PayOrderId.ToString(), "", "", "", ddlGetWays.SelectedValue);

                    if (PayOrderId > 0)
                    {
                        Tejarat_GetToken.TokensClient tclient = new Tejarat_GetToken.TokensClient();
                        Tejarat_GetToken.tokenResponse tResponse;

                        // MakeToken receives the amount as a string, the merchant, the order id,
                        // the callback page and a fixed description. The token it returns is saved
                        // against the order before the form is posted.
                        tResponse = tclient.MakeToken(ViewState["ExamCost"].ToString(), Merchant, PayOrderId.ToString(), "", "", callbackPage, "پرداخت اینترنتی هزینه آزمون");
                        std.Update_EPayments_Token(PayOrderId, tResponse.token);




                        // DataPost builds a form named form11 with the token and merchantId
                        // fields, and posts it to TejaratSite.
                        DataPost DataPost = new DataPost();
                        DataPost.Url = TejaratPayment.TejaratSite;
                        DataPost.FormName = "form11";
                        DataPost.Method = "post";

                        DataPost.AddKey("token", tResponse.token);
                        DataPost.AddKey("merchantId", Merchant);





                        DataPost.Post();

                    }



                }
                catch (Exception error)
                {

                    lblmessage.Text = "Error: " + error.Message;
                    // Errors in this branch make lblmessage visible directly rather than showing
                    // errBox2.
                    lblmessage.Visible = true;
                }



            }

            if (ViewState["GetwayType"].ToString() == "9")
            {



                MelliPaymentRequest telorditem = new MelliPaymentRequest();

                if (Request.Url != null)
                    telorditem.ReturnUrl = string.Format("{0}://{1}/{2}/MelliCallbackExam.aspx",
                        Request.Url.Scheme, Request.Url.Authority,
                        "Students");





                string[] Props = mWEBSITE.GetGetwayProp(Convert.ToInt32(ViewState["GetID"])).Split('%');

                foreach (string prop in Props)
                {
                    if (prop.IndexOf("MerchantID") >= 0)
                        telorditem.MerchantId = prop.Substring(prop.LastIndexOf('=') + 1);
                    if (prop.IndexOf("TerminalID") >= 0)
                        telorditem.TerminalId = prop.Substring(prop.LastIndexOf('=') + 1);
                    // MerchantKey is cut at the first '=' rather than the last, so trailing '='
                    // padding in a Base64 key stays part of the value.
                    if (prop.IndexOf("MerchantKey") >= 0)
                        telorditem.MerchantKey = prop.Substring(prop.IndexOf('=') + 1);

                }


                try
                {

                    PayOrderId = std.Insert_EPayments(SchoolID, "PExamStudents", ViewState["StdCode"].ToString(), "", int.Parse(ViewState["ExamCost"].ToString()), System.DateTime.Now.Date, "", "پرداخت اینترنتی هزینه آزمون", int.Parse(ViewState["GetID"].ToString()));
                    std.SetNewGuestCookie(ViewState["NCode"].ToString(), SchoolID.ToString(), "yes", ViewState["StdCode"].ToString(), "", ViewState["StdCode"].ToString(), ViewState["ExamCost"].ToString(), PayOrderId.ToString(), "", "", "", ddlGetWays.SelectedValue);


                    if (PayOrderId > 0)
                    {

                        telorditem.OrderId = PayOrderId.ToString();
                        telorditem.Amount = Convert.ToInt64(ViewState["ExamCost"]);
                        telorditem.LocalDateTime = DateTime.Now;

                        // The text to be signed is "TerminalId;OrderId;Amount" in UTF-8. For
                        // example, terminal "T1", order 42 and amount 50000 give "T1;42;50000".
                        var inpbytes = Encoding.UTF8.GetBytes(string.Format("{0};{1};{2}", telorditem.TerminalId, telorditem.OrderId, telorditem.Amount.ToString()));


                        var triDes = SymmetricAlgorithm.Create("TripleDes");
                        // In ECB mode the cipher does not use the 8-byte IV passed to
                        // CreateEncryptor. The key is the Base64-decoded MerchantKey.
                        triDes.Mode = CipherMode.ECB;
                        triDes.Padding = PaddingMode.PKCS7;

                        // SignData is the Base64 form of the TripleDES ciphertext of the text
                        // above. An invalid Base64 MerchantKey or a wrong key length throws, and
                        // the catch block reports it.
                        var transform = triDes.CreateEncryptor(Convert.FromBase64String(telorditem.MerchantKey), new byte[8]); var key = Convert.ToBase64String(transform.TransformFinalBlock(inpbytes, 0, inpbytes.Length)); telorditem.SignData = key;

                        string paymentRequestUrl = string.Format("{0}/api/v0/Request/PaymentRequest", MelliPayment.SadadSite);

                        // The whole request object, including MerchantKey, is serialized as the
                        // JSON body.
                        string jsonContent = Newtonsoft.Json.JsonConvert.SerializeObject(telorditem);


                        HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(paymentRequestUrl);
                        webRequest.ContentType = "application/json; charset=utf-8";
                        webRequest.Method = "POST";

                        using (StreamWriter streamOut = new StreamWriter(webRequest.GetRequestStream()))
                        {
                            streamOut.Write(jsonContent);
                            streamOut.Flush();
                        }

                        HttpWebResponse httpResponse = (HttpWebResponse)webRequest.GetResponse();
                        using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                        {

                            var response = streamReader.ReadToEnd();

                            // A null result, such as an empty body, is ignored silently with no
                            // message.
                            var paymentRequestResult = Newtonsoft.Json.JsonConvert.DeserializeObject<PayResultData>(response); if (paymentRequestResult != null)
                            {
                                // ResCode "0" means success. The token is saved for the order, and
                                // the browser goes to the Purchase/Index page on SadadSite with
                                // that token.
                                if (paymentRequestResult.ResCode == "0")
                                {
                                    std.Update_EPayments_Token(PayOrderId, paymentRequestResult.Token);
                                    Response.Redirect(string.Format("{0}/Purchase/Index?token={1}", MelliPayment.SadadSite, paymentRequestResult.Token)); ;

                                }
                                else
                                {
                                    lblmessage.Text = "Error: " + paymentRequestResult.Description;
                                    lblmessage.Visible = true;
                                }
                            }





                        }



                    }



                }
                catch (Exception error)
                {
                    lblmessage.Text = "Error: " + error.Message;
                    lblmessage.Visible = true;
                }




            }
        }
        else
        {
            // This message appears when PayActive does not match or when no gateway value is
            // selected.
            lblmessage.Text = "پرداخت آنلاین هزینه آزمون فعال نمی باشد";
            errBox2.Attributes["class"] = "alert alert-danger";
            errBox2.Visible = true;

        }

    }



    public void LoadExamsInfo()
    {

        string strCnn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection cnn = new SqlConnection(strCnn);
        try
        {
            SqlCommand cmd = new SqlCommand("GetExamForRegistration", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@TermCode", ViewState["TermCode"]);
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@PlacementExamCode", ViewState["PlcCode"]);
            cmd.Parameters.AddWithValue("@ExamDate", System.DBNull.Value);
            cnn.Open();
            SqlDataReader Reader = cmd.ExecuteReader();

            // Only the first row is read. With no rows, ExamCost and the other values stay unset
            // and txtAmount is left unchanged.
            if (Reader.Read())
            {
                ViewState["GroupID"] = Reader["GroupID"];
                ViewState["ExamCost"] = Reader["ExamCost"];
                ViewState["SchlCode"] = Reader["SchlCode"];
                // The cost is shown in money format through numberToMoney, while ViewState keeps
                // the raw value for the payment branches.
                txtAmount.Text = mdate.numberToMoney(ViewState["ExamCost"].ToString(), true);

            }
            Reader.Close();

        }
        catch (SqlException error)
        {
            // Database errors and other errors are shown in FailureText, not in errBox2. The
            // finally block closes the connection in every case.
            FailureText.Text = "خطای پایگاه داده" + error.Message;
        }
        catch (Exception error)
        {
            FailureText.Text = error.Message;
        }
        finally
        {
            cnn.Close();

        }
    }

    /// <summary>
    /// Replaces the process-wide ServicePointManager certificate callback, which affects every
    /// later HttpWebRequest and SOAP call in the app domain. The delegate accepts a server
    /// certificate only when no SSL policy errors are reported.
    /// </summary>
    void BypassCertificateError()
    {
        ServicePointManager.ServerCertificateValidationCallback =
            delegate (
            Object sender1,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
            {
                return sslPolicyErrors == SslPolicyErrors.None;
            };
    }




    /// <summary>
    /// Shape of the JSON reply read in the GetwayType 6 branch. OrderID 0 marks failure, Messages
    /// holds the error text and RefID is passed to postRefId.
    /// </summary>
    public class ResultMessage
    {
        public long OrderID { get; set; }
        public string Messages { get; set; }
        public string RefID { get; set; }
    }


}
