/*
 * Starts an online payment. It reads the payment record named by the OrderID request value, writes
 * a pending detail row for it, then picks a gateway branch by the type number of the record's
 * gateway and hands the customer to that gateway. Each branch reads its credentials from a
 * '%'-separated property string, scales the price if needed and builds a return address under
 * /Apps/. It then redirects, posts an auto-form through DataPost, or returns the view with an
 * error. Only one gateway type is read, so at most one block runs; blocks that do not return end
 * at the final View().
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Mvc;
using Solmedex.BankMellat;
using Solmedex.ParsianSale;
using Solmedex.Saderat_GetToken;
using QuameTia;
using ZarinPal;
using System.Security.Cryptography.X509Certificates;


using System.Security.Cryptography;
using System.Net.Security;
using System.Security;
using System.IO.Compression;

using System.Collections.Specialized;
using System.Configuration;
using Solmedex.SepehrToken;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Solmedex.Controllers
{
    public partial class AppsController : Controller
    {

        public ActionResult Payment()
        {
            #region پرداخت
            // Request.Params merges query string, form, cookies and server variables, so OrderID
            // may come from a link or a posted form. An absent or empty value returns the view
            // with message "0" before anything is loaded.
            if (string.IsNullOrEmpty(Request.Params["OrderID"]))
            {
                ViewBag.Message = "0";
                return View();
            }

            // Int64.Parse throws on a non-numeric or out-of-range OrderID, and this call is
            // outside any try block, so such input is not turned into an error view here.
            var OnlinePaymentID = Int64.Parse(Request.Params["OrderID"]);

            // The record supplies amount, branch, customer and gateway for every later step;
            // Customer_Ref is used only by gateway type 11.
            var OnlinePayment = Csh_OnlinePayment.Portal_SelectOnlinePayment(OnlinePaymentID);

            var Price = OnlinePayment.OnlinePayment_Price;
            var Branch_Ref = OnlinePayment.OnlinePayment_Branch_Ref;
            var Customer_Ref = OnlinePayment.OnlinePayment_Customer_Ref;

            var CompanyMoneyUnit = MyWebSite.GetCompanyMoneyUnit(Pub_Branch.SelectPub_Branch(Branch_Ref).Branch_Company_Ref);

            #region  در خواست از درگاه بانک

            var PaymentGateway_Ref = OnlinePayment.OnlinePayment_Gateway_Ref;
            // The returned number selects a branch below: 1 to 12 each have one block, and any
            // other value skips them all and reaches the final View() with no message.
            var PgwType = QuameTia.Payment.GetGatewayType(PaymentGateway_Ref);

            // Fixed description passed to gateway types 4, 5 and 7.
            const string InfoBuy = "افزایش اعتبار";
            // GetLeftPart(UriPartial.Authority) keeps only scheme, host and port, with no path;
            // most return addresses below are built on it.
            var UrlBank = Request.Url.GetLeftPart(UriPartial.Authority);
            // A CallBackUrl app setting replaces the request-derived base. Paths such as
            // "/Apps/Mellat" are appended to it directly, so a trailing '/' in the setting gives a
            // doubled slash.
            if (System.Web.Configuration.WebConfigurationManager.AppSettings["CallBackUrl"] != null)
            {
                UrlBank = System.Web.Configuration.WebConfigurationManager.AppSettings["CallBackUrl"];
            }

            try
            {
                // The detail row is written before any gateway is contacted, marked not OK, with
                // item ID 0 and table name "Csh_Credit", and tied to this payment. Any failure
                // while inserting stops the request with the generic error view.
                Csh_OnlinePaymentDtl O = new Csh_OnlinePaymentDtl();
                O.OnlinePaymentDtl_ID = 0;
                O.OnlinePaymentDtl_ItemID = 0;
                O.OnlinePaymentDtl_OK = false;
                O.OnlinePaymentDtl_OnlinePayment_Ref = OnlinePaymentID;
                O.OnlinePaymentDtl_TableName = "Csh_Credit";
                Csh_OnlinePaymentDtl.InsertCsh_OnlinePaymentDtl(ref O);
            }
            catch { ViewBag.Message = "متاسفانه خطایی رخ داده است"; return View(); }

            // An ID of zero returns the generic error view here, after the insert but before any
            // gateway call.
            if (OnlinePaymentID == 0)
            {
                ViewBag.Message = "متاسفانه خطایی رخ داده است";
                return View();
            }

            #region MELLAT
            if (PgwType == 1)
            {
                // With MoneyUnit equal to 1 the price is multiplied by ten before sending, e.g.
                // 5,000 becomes 50,000. Every branch except type 5 does the same; type 5 divides
                // instead.
                if (MyWebSite.MoneyUnit == 1)
                {
                    Price = Price * 10;
                }
                var mellatTerminalID = "";
                var mellayUser = "";
                var mellayPassword = "";

                // The properties are one string of "Name=Value" items joined by '%'. An item is
                // picked when its text contains the key anywhere, and the value is what follows
                // the last '=', so "TerminalID=123" yields "123". A missing key leaves the empty
                // string, and a later matching item overwrites an earlier one.
                foreach (var item in QuameTia.Payment.GetGatewayProp(PaymentGateway_Ref).Split('%'))
                {
                    if (item.IndexOf("TerminalID") >= 0)
                        mellatTerminalID = item.Substring(item.LastIndexOf('=') + 1);
                    if (item.IndexOf("Username") >= 0)
                        mellayUser = item.Substring(item.LastIndexOf('=') + 1);
                    if (item.IndexOf("Password") >= 0)
                        mellayPassword = item.Substring(item.LastIndexOf('=') + 1);
                }

                try
                {
                    MellatPayment mellat = new MellatPayment();
                    // The date and time strings come from MellatPayment helpers and are passed
                    // unchanged to bpPayRequest.
                    string dateHandler = mellat.SetDefaultDate();
                    string timeHandler = mellat.SetDefaultTime();
                    // ServicePointManager.ServerCertificateValidationCallback is process-wide, so
                    // this assignment, like those in types 2, 3 and 12, changes certificate
                    // checking for every outgoing HTTPS call in the application. Null restores the
                    // default validation.
                    ServicePointManager.ServerCertificateValidationCallback = null;
                    var client = new Solmedex.BankMellat.PaymentGatewayClient();
                    // long.Parse of an empty or non-numeric terminal ID throws and lands in the
                    // catch below. The payment ID is sent as the order ID and also rides in the
                    // return address query string. The reply is one comma-separated string, split
                    // here.
                    var response = client.bpPayRequest(long.Parse(mellatTerminalID), mellayUser, mellayPassword, OnlinePaymentID, Convert.ToInt64(Price), dateHandler, timeHandler, "", UrlBank + "/Apps/Mellat?OrderID=" + OnlinePaymentID, 0).Split(',');


                    // A first field of "0" means accepted, and the second field is the reference
                    // ID posted as RefId. Any other first field is a code that
                    // RetMellatErrorMessage turns into text. After Post the method goes on to the
                    // final View().
                    if (response[0] == "0")
                    {
                        //Redirect to Mellat PGW
                        DataPost dataPost = new DataPost();
                        dataPost.Url = MellatPayment.PgwSite;
                        dataPost.FormName = "formMellat";
                        dataPost.Method = "post";
                        dataPost.AddKey("RefId", response[1]);
                        dataPost.Post();
                    }
                    else
                    {
                        ViewBag.Message = "خطا : " + mellat.RetMellatErrorMessage(response[0]);
                        return View();
                    }
                }
                catch (Exception e)
                {
                    ViewBag.Message = "Error: " + e.Message;
                    return View();
                }
            }
            #endregion
            #region Saman
            if (PgwType == 2)
            {
                // Same ten-times scaling as type 1.
                if (MyWebSite.MoneyUnit == 1)
                {
                    Price = Price * 10;
                }

                var samanTerminalID = "";
                foreach (var item in QuameTia.Payment.GetGatewayProp(PaymentGateway_Ref).Split('%'))
                {
                    if (item.IndexOf("MerchantID") >= 0)
                        samanTerminalID = item.Substring(item.LastIndexOf('=') + 1);
                }
                try
                {
                    ServicePointManager.ServerCertificateValidationCallback = null;
                    // The form target comes from the PgwSEP app setting, not from a class constant
                    // as in most other form-posting branches.
                    var BankUri = ConfigurationManager.AppSettings["PgwSEP"];



                    DataPost dataPost = new DataPost();
                    dataPost.Url = BankUri;
                    dataPost.FormName = "formSaman";
                    dataPost.Method = "post";
                    dataPost.AddKey("Amount", Convert.ToInt64(Price).ToString());
                    // The payment ID travels as ResNum, because the RedirectURL below carries no
                    // OrderID.
                    dataPost.AddKey("ResNum", OnlinePaymentID.ToString());
                    dataPost.AddKey("MID", samanTerminalID);
                    dataPost.AddKey("RedirectURL", UrlBank + "/Apps/Saman");
                    dataPost.Post();
                }
                catch (Exception ex)
                {
                    ViewBag.Message = "Error: " + ex.Message;
                    return View();
                }
            }
            #endregion
            #region Parsian
            if (PgwType == 3)
            {
                if (MyWebSite.MoneyUnit == 1)
                {
                    Price = Price * 10;
                }

                var loginAccount = "";
                foreach (var item in QuameTia.Payment.GetGatewayProp(PaymentGateway_Ref).Split('%'))
                {
                    if (item.IndexOf("loginAccount") >= 0)
                        loginAccount = item.Substring(item.LastIndexOf('=') + 1);
                }

                try
                {
                    var status = Convert.ToInt16(0);
                    var token = Convert.ToInt64(0);
                    // Convert.ToInt32 throws OverflowException above Int32.MaxValue
                    // (2,147,483,647), which the catch turns into an error view; most other
                    // branches convert to Int64.
                    var AmountBuy = Convert.ToInt32(Price);
                    var callbackurl = UrlBank + "/Apps/Parsian?OrderID=" + OnlinePaymentID;
                    var service = new SaleServiceSoapClient();


                    // Installs a process-wide callback that accepts a server certificate only when
                    // SslPolicyErrors is None. It stays in place for later calls in the process
                    // until another branch assigns the callback again.
                    ServicePointManager.ServerCertificateValidationCallback = delegate(Object o, X509Certificate xc, X509Chain xch, SslPolicyErrors sslP)
                    {
                        return sslP == SslPolicyErrors.None;
                    };





                    ClientSaleRequestData data = new ClientSaleRequestData()
                    {
                        LoginAccount = loginAccount,
                        CallBackUrl = callbackurl,
                        Amount = AmountBuy,
                        OrderId = OnlinePaymentID,
                        AdditionalData = ""
                    };

                    var response = service.SalePaymentRequest(data);

                    // A null reply puts its message in TempData rather than ViewBag, as does a
                    // non-zero status below.
                    if (response == null)
                    {
                        TempData["Error"] = "پاسخی دریافت نشد";
                        return View();
                    }

                    status = response.Status;

                    // Status 0 means the sale request was accepted; the token is saved on the
                    // payment record before any redirect.
                    if (response.Status == 0)
                    {
                        token = response.Token;
                        QuameTia.Payment.UpdateOnlinePayment_Token(OnlinePaymentID, token.ToString());
                    }
                    else
                    {
                        TempData["Error"] = "Parsian PGW service call status code : " + response.Status;
                        return View();
                    }

                    // Status is always 0 here, since other statuses returned above. A token of 0
                    // skips the redirect and falls through to the final View() with no message.
                    if (status == 0 && token != 0)
                    {
                        // ParsianIPGPageUrl is a format string whose {0} receives the token, e.g.
                        // token 123 fills it with "123".
                        var Url = string.Format(ParsianPayment.ParsianIPGPageUrl, token);
                        return Redirect(Url);
                    }
                }
                catch (Exception ex)
                {
                    ViewBag.Message = "ERROR : " + ex.Message;
                    return View();
                }
            }
            #endregion
            #region Saderat
            if (PgwType == 4)
            {
                if (MyWebSite.MoneyUnit == 1)
                {
                    Price = Price * 10;
                }

                var saderatTerminalID = "";
                // The return address has no OrderID; the payment ID goes to MakeToken as its third
                // argument.
                var UrlBankReturn = UrlBank + "/Apps/Saderat";
                foreach (var item in QuameTia.Payment.GetGatewayProp(PaymentGateway_Ref).Split('%'))
                {
                    if (item.IndexOf("MerchantID") >= 0)
                        saderatTerminalID = item.Substring(item.LastIndexOf('=') + 1);
                    if (item.IndexOf("SHA1") >= 0)
                    {
                        var sdSecretKey = item.Substring(item.LastIndexOf('=') + 1);
                    }
                }

                try
                {
                    Solmedex.Saderat_GetToken.TokensClient client = new Solmedex.Saderat_GetToken.TokensClient();
                    // MakeToken receives the scaled amount as text, the merchant ID, the payment
                    // ID, two empty arguments, the return address and InfoBuy. Type 7 makes the
                    // same call and also stores the token; here it is only posted with the
                    // merchant ID.
                    tokenResponse response = client.MakeToken(Convert.ToInt64(Price).ToString(), saderatTerminalID, OnlinePaymentID.ToString(), "", "", UrlBankReturn, InfoBuy);

                    #region Response
                    DataPost dataPost = new DataPost();
                    dataPost.Url = SaderatPayment.PgwSAD;
                    dataPost.FormName = "formSaderat";
                    dataPost.Method = "post";
                    dataPost.AddKey("token", response.token);
                    dataPost.AddKey("merchantId", saderatTerminalID);
                    dataPost.Post();
                    #endregion

                }
                catch (Exception ex)
                {
                    ViewBag.Message = "Error: " + ex.Message;
                    return View();
                }
            }
            #endregion
            #region Zarinpal
            if (PgwType == 5)
            {
                var zarinMerchantId = "";

                foreach (var item in QuameTia.Payment.GetGatewayProp(PaymentGateway_Ref).Split('%'))
                {
                    if (item.IndexOf("MerchantID") >= 0)
                        zarinMerchantId = item.Substring(item.LastIndexOf('=') + 1);
                }

                try
                {
                    // Expect100Continue is process-wide; false makes later POSTs send their body
                    // without first waiting for a 100-Continue reply.
                    ServicePointManager.Expect100Continue = false;

                    // This branch never multiplies by ten. When MoneyUnit equals
                    // MoneyUnitTypes.Riyal the amount is divided by ten with integer division, so
                    // 50,005 becomes 5,000 and the remainder is dropped.
                    var amountBuy = Convert.ToInt32(Price);
                    if (MyWebSite.MoneyUnit == (int)MoneyUnitTypes.Riyal)
                    {
                        amountBuy = Convert.ToInt32(Price) / 10;
                    }

                    ZarinPal.ZarinPal zarinpal = ZarinPal.ZarinPal.Get();
                    var db = new ZarinPal.PaymentRequest(zarinMerchantId, amountBuy, UrlBank + "/Apps/Zarin?OrderID=" + OnlinePaymentID, InfoBuy);
                    zarinpal.DisableSandboxMode();
                    var response = zarinpal.InvokePaymentRequest(db);
                    // Status 100 redirects to the returned payment URL. Any other status sets a
                    // message from Zarin.ZarinError, and both that case and a caught exception
                    // fall through to the final View() instead of returning.
                    if (response.Status == 100)
                        return Redirect(response.PaymentURL);
                    ViewBag.Message = "خطای پرداخت : " + global::Zarin.ZarinError(response.Status);
                }
                catch (Exception ex)
                {
                    ViewBag.Message = "Error: " + ex.Message;
                }
            }
            #endregion

            #region Meli
            if (PgwType == 8)
            {
                if (MyWebSite.MoneyUnit == 1) Price = Price * 10;
                MelliPaymentRequest paymentRequest = new MelliPaymentRequest();
                // The return address is built from the request's scheme and authority, not from
                // UrlBank, so the CallBackUrl setting does not affect it. With a null Request.Url,
                // ReturnUrl is left unset.
                if (Request.Url != null)
                    paymentRequest.ReturnUrl = String.Format("{0}://{1}/{2}/Melli", Request.Url.Scheme, Request.Url.Authority, "Apps");
                foreach (var item in QuameTia.Payment.GetGatewayProp(PaymentGateway_Ref).Split('%'))
                {
                    if (item.IndexOf("MerchantID") >= 0)
                        paymentRequest.MerchantId = item.Substring(item.LastIndexOf('=') + 1);
                    if (item.IndexOf("TerminalID") >= 0)
                        paymentRequest.TerminalId = item.Substring(item.LastIndexOf('=') + 1);
                    // The key is cut at the first '=', not the last, because Base64 can end in '='
                    // padding. "MerchantKey=abc==" gives "abc==" here, while the last-'=' rule
                    // would give "".
                    if (item.IndexOf("MerchantKey") >= 0)
                        paymentRequest.MerchantKey = item.Substring(item.IndexOf('=') + 1);
                }
                try
                {
                    paymentRequest.OrderId = OnlinePaymentID.ToString();
                    paymentRequest.Amount = Convert.ToInt64(Price);
                    // LocalDateTime is the server's local time when the request is built.
                    paymentRequest.LocalDateTime = DateTime.Now;
                    // FromBase64String throws FormatException on malformed Base64. CreateEncryptor
                    // throws unless the decoded key is a TripleDES size (16 or 24 bytes). Both
                    // errors land in the catch.
                    byte[] key = Convert.FromBase64String(paymentRequest.MerchantKey);
                    // The signed text is "TerminalId;OrderId;Amount", e.g. terminal "T1", payment
                    // 42 and amount 50,000 give "T1;42;50000".
                    var data = string.Format("{0};{1};{2}", paymentRequest.TerminalId, paymentRequest.OrderId, paymentRequest.Amount.ToString());
                    byte[] dataToEncrypt = Encoding.UTF8.GetBytes(data);
                    // Create resolves the algorithm by name and returns null for an unknown name.
                    // In that case SignData stays unset and the request is still sent.
                    SymmetricAlgorithm algorithm = SymmetricAlgorithm.Create("TripleDes");
                    if (algorithm != null)
                    {
                        algorithm.Mode = CipherMode.ECB;
                        algorithm.Padding = PaddingMode.PKCS7;
                        // ECB encrypts each 8-byte block alone, and the IV passed here is not used
                        // in that mode. PKCS7 pads to a multiple of 8, so the 11 bytes of
                        // "T1;42;50000" become 16 bytes, or 24 Base64 characters.
                        ICryptoTransform encryptor = algorithm.CreateEncryptor(key, new byte[8]);
                        byte[] resultArray = encryptor.TransformFinalBlock(dataToEncrypt, 0, dataToEncrypt.Length);
                        string signData = Convert.ToBase64String(resultArray, 0, resultArray.Length);
                        paymentRequest.SignData = signData;
                    }
                    var url = $"{MelliPayment.SadadSite}/api/v0/Request/PaymentRequest";

                    var jsonParam = JsonConvert.SerializeObject(paymentRequest);
                    var req = (HttpWebRequest)WebRequest.Create(url);
                    req.ContentType = "application/json; charset=utf-8";
                    req.Method = "POST";

                    using (var sw = new StreamWriter(req.GetRequestStream()))
                    {
                        sw.Write(jsonParam);
                        sw.Flush();
                    }

                    // GetResponse throws WebException on an HTTP error status, so a rejected call
                    // reaches the catch rather than this parse.
                    using (var sr = new StreamReader(req.GetResponse().GetResponseStream()))
                    {
                        var result = JsonConvert.DeserializeObject<PayResultData>(sr.ReadToEnd());
                        // ResCode "0" saves the returned token on the payment record and redirects
                        // to the purchase page with the token in the query string. Another code
                        // shows the reply's Description. A null result leaves the using block and
                        // ends at the final View() with no message.
                        if (result != null)
                            if (result.ResCode == "0")
                            {
                                QuameTia.Payment.UpdateOnlinePayment_Token(OnlinePaymentID, result.Token);
                                return Redirect($"{MelliPayment.SadadSite}/Purchase/Index?token={result.Token}");
                            }
                            else
                            {
                                ViewBag.Message = "Error: " + result.Description;
                                return View();
                            }
                    }
                }
                catch (Exception ex)
                {
                    ViewBag.Message = "Error: " + ex.Message;
                    return View();
                }
            }
            #endregion

            #region MelliIdentity
            // Same flow as type 8, except that TerminalKey is the encryption key, PaymentIdentity
            // is sent along, the endpoint is PaymentByIdentity and the return address ends in
            // /Apps/MelliIdentity.
            if (PgwType == 10)
            {
                if (MyWebSite.MoneyUnit == 1) Price = Price * 10;
                MelliPaymentRequestByIdentity paymentRequest = new MelliPaymentRequestByIdentity();
                if (Request.Url != null)
                    paymentRequest.ReturnUrl = String.Format("{0}://{1}/{2}/MelliIdentity", Request.Url.Scheme, Request.Url.Authority, "Apps");
                foreach (var item in QuameTia.Payment.GetGatewayProp(PaymentGateway_Ref).Split('%'))
                {
                    if (item.IndexOf("MerchantID") >= 0)
                        paymentRequest.MerchantId = item.Substring(item.LastIndexOf('=') + 1);
                    if (item.IndexOf("TerminalID") >= 0)
                        paymentRequest.TerminalId = item.Substring(item.LastIndexOf('=') + 1);
                    // TerminalKey and PaymentIdentity are cut at the first '=' so that '='
                    // characters inside their values survive.
                    if (item.IndexOf("TerminalKey") >= 0)
                        paymentRequest.TerminalKey = item.Substring(item.IndexOf('=') + 1);
                    if (item.IndexOf("PaymentIdentity") >= 0)
                        paymentRequest.PaymentIdentity = item.Substring(item.IndexOf('=') + 1);
                }
                try
                {
                    paymentRequest.OrderId = OnlinePaymentID.ToString();
                    paymentRequest.Amount = Convert.ToInt64(Price);
                    paymentRequest.LocalDateTime = DateTime.Now;
                    // As in type 8, a malformed key or one of the wrong size throws and reaches
                    // the catch.
                    byte[] key = Convert.FromBase64String(paymentRequest.TerminalKey);
                    var data = string.Format("{0};{1};{2}", paymentRequest.TerminalId, paymentRequest.OrderId, paymentRequest.Amount.ToString());
                    byte[] dataToEncrypt = Encoding.UTF8.GetBytes(data);
                    SymmetricAlgorithm algorithm = SymmetricAlgorithm.Create("TripleDes");
                    if (algorithm != null)
                    {
                        algorithm.Mode = CipherMode.ECB;
                        algorithm.Padding = PaddingMode.PKCS7;
                        ICryptoTransform encryptor = algorithm.CreateEncryptor(key, new byte[8]);
                        byte[] resultArray = encryptor.TransformFinalBlock(dataToEncrypt, 0, dataToEncrypt.Length);
                        string signData = Convert.ToBase64String(resultArray, 0, resultArray.Length);
                        paymentRequest.SignData = signData;
                    }
                    var url = $"{MelliPayment.SadadSite}/api/v0/PaymentByIdentity/PaymentRequest";

                    var jsonParam = JsonConvert.SerializeObject(paymentRequest);
                    var req = (HttpWebRequest)WebRequest.Create(url);
                    req.ContentType = "application/json; charset=utf-8";
                    req.Method = "POST";

                    using (var sw = new StreamWriter(req.GetRequestStream()))
                    {
                        sw.Write(jsonParam);
                        sw.Flush();
                    }

                    using (var sr = new StreamReader(req.GetResponse().GetResponseStream()))
                    {
                        // The reply is handled exactly as in type 8, including the fall-through on
                        // a null result.
                        var result = JsonConvert.DeserializeObject<PayResultData>(sr.ReadToEnd());
                        if (result != null)
                            if (result.ResCode == "0")
                            {
                                QuameTia.Payment.UpdateOnlinePayment_Token(OnlinePaymentID, result.Token);
                                return Redirect($"{MelliPayment.SadadSite}/Purchase/Index?token={result.Token}");
                            }
                            else
                            {
                                ViewBag.Message = "Error: " + result.Description;
                                return View();
                            }
                    }
                }
                catch (Exception ex)
                {
                    ViewBag.Message = "Error: " + ex.Message;
                    return View();
                }
            }
            #endregion

            #region Payir
            if (PgwType == 9)
            {
                if (MyWebSite.MoneyUnit == 1)
                {
                    Price = Price * 10;
                }

                var api = "";
                // The redirect address is this PgwPay setting with the transaction ID appended
                // directly, with no separator added.
                var gate = ConfigurationManager.AppSettings["PgwPay"];

                foreach (var item in QuameTia.Payment.GetGatewayProp(PaymentGateway_Ref).Split('%'))
                {
                    if (item.IndexOf("Payir_API") >= 0)
                        api = item.Substring(item.LastIndexOf('=') + 1);
                }

                try
                {
                    Payment_payir client = new Payment_payir();
                    // client.pay returns JSON text that is deserialized into Payir_Parameters. If
                    // that yields null, reading status throws and the catch shows its fixed
                    // message.
                    Payir_Parameters response = JsonConvert.DeserializeObject<Payir_Parameters>(client.pay(api, Convert.ToInt64(Price).ToString(), OnlinePaymentID.ToString(), UrlBank + "/Apps/Payir?OrderID=" + OnlinePaymentID));

                    // Status 1 saves transId as the payment's token and appends it to the gateway
                    // address for the redirect. Any other status shows errorCode and errorMessage
                    // joined by an HTML line break.
                    if (response.status == 1)
                    {
                        QuameTia.Payment.UpdateOnlinePayment_Token(OnlinePaymentID, response.transId);
                        return Redirect(gate + response.transId);
                    }
                    else
                    {
                        ViewBag.Message = "کدخطا : " + response.errorCode + "<br />پیغام خطا : " + response.errorMessage;
                        return View();
                    }
                }
                catch (Exception)
                {
                    // Every exception shows the same fixed text; the exception's own message is
                    // not shown.
                    ViewBag.Message = "خطا در اتصال به درگاه پرداخت";
                    return View();
                }
            }
            #endregion

            #region Pasargad
            if (PgwType == 6)
            {
                if (MyWebSite.MoneyUnit == 1)
                {
                    Price = Price * 10;
                }

                var pasTerminalID = "";
                var pasMerchantID = "";
                var pasPrivateKey = "";
                var UrlBankReturn = UrlBank + "/Apps/Pasargad";
                foreach (var item in QuameTia.Payment.GetGatewayProp(PaymentGateway_Ref).Split('%'))
                {
                    if (item.IndexOf("TerminalCode") >= 0)
                        pasTerminalID = item.Substring(item.LastIndexOf('=') + 1);
                    if (item.IndexOf("MerchantCode") >= 0)
                        pasMerchantID = item.Substring(item.LastIndexOf('=') + 1);
                    // The private key is in the XML form that FromXmlString reads, cut at the
                    // first '=' so that '=' characters inside it survive.
                    if (item.IndexOf("PrivateKey") >= 0)
                        pasPrivateKey = item.Substring(item.IndexOf('=') + 1);
                }

                try
                {
                    // Both strings format the current time as "yyyy/MM/dd HH:mm:ss". In .NET
                    // custom formats '/' becomes the current culture's date separator and the year
                    // follows the culture's calendar. Two separate DateTime.Now calls can differ
                    // by a second at a boundary; each value is posted exactly as signed.
                    var timeStamp = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                    var invoiceDate = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");

                    var rsa = new RSACryptoServiceProvider();
                    rsa.FromXmlString(pasPrivateKey);
                    // The signed text joins merchant code, terminal code, payment ID, invoice
                    // date, amount, return address, action 1003 and timestamp between '#' marks,
                    // e.g. "#M#T#42#<date>#50000#<url>#1003#<time>#". The posted fields below
                    // carry the same values.
                    var dataSign = "#" + pasMerchantID + "#" + pasTerminalID + "#" + OnlinePaymentID + "#" + invoiceDate + "#" + Convert.ToInt64(Price).ToString() + "#" + UrlBankReturn + "#1003#" + timeStamp + "#";
                    // SignData hashes the UTF-8 bytes with SHA-1 and signs with the private key,
                    // and the Base64 result is posted as "sign". FromXmlString throws on a missing
                    // or malformed key, which reaches the catch.
                    var sign = Convert.ToBase64String(rsa.SignData(Encoding.UTF8.GetBytes(dataSign), new SHA1CryptoServiceProvider()));

                    DataPost dataPost = new DataPost();
                    dataPost.Url = PasargadPayment.PepSite;
                    dataPost.FormName = "formPasargad";
                    dataPost.Method = "post";
                    //Post merchant infomation
                    dataPost.AddKey("merchantCode", pasMerchantID);
                    dataPost.AddKey("terminalCode", pasTerminalID);
                    //Post transaction info
                    dataPost.AddKey("amount", Convert.ToInt64(Price).ToString());
                    dataPost.AddKey("redirectAddress", UrlBankReturn);
                    dataPost.AddKey("invoiceNumber", OnlinePaymentID.ToString());
                    dataPost.AddKey("invoiceDate", invoiceDate);
                    dataPost.AddKey("action", "1003");
                    dataPost.AddKey("sign", sign);
                    dataPost.AddKey("timeStamp", timeStamp);
                    dataPost.Post();
                }
                catch (Exception ex)
                {
                    ViewBag.Message = "Error: " + ex.Message;
                    return View();
                }
            }
            #endregion
            #region Tejarat
            if (PgwType == 7)
            {
                if (MyWebSite.MoneyUnit == 1)
                {
                    Price = Price * 10;
                }

                var tejtMerchantID = "";
                // Uses the same token client as type 4, with return address /Apps/Tejarat and no
                // OrderID in it.
                var UrlBankReturn = UrlBank + "/Apps/Tejarat";
                foreach (var item in QuameTia.Payment.GetGatewayProp(PaymentGateway_Ref).Split('%'))
                {
                    if (item.IndexOf("MerchantID") >= 0)
                        tejtMerchantID = item.Substring(item.LastIndexOf('=') + 1);
                    if (item.IndexOf("SHA1") >= 0)
                    {
                        var tejtSecretKey = item.Substring(item.LastIndexOf('=') + 1);
                    }
                }

                try
                {
                    Solmedex.Saderat_GetToken.TokensClient client = new Solmedex.Saderat_GetToken.TokensClient();
                    var response = client.MakeToken(Convert.ToInt64(Price).ToString(), tejtMerchantID, OnlinePaymentID.ToString(), "", "", UrlBankReturn, InfoBuy);
                    // Unlike type 4, the token is saved on the payment record before the form is
                    // posted.
                    QuameTia.Payment.UpdateOnlinePayment_Token(OnlinePaymentID, response.token);

                    #region Response
                    DataPost dataPost = new DataPost();
                    dataPost.Url = TejaratPayment.TejaratSite;
                    dataPost.FormName = "formTejrat";
                    dataPost.Method = "post";
                    dataPost.AddKey("token", response.token);
                    dataPost.AddKey("merchantId", tejtMerchantID);
                    dataPost.Post();
                    #endregion
                }
                catch (Exception ex)
                {
                    ViewBag.Message = "Error: " + ex.Message;
                    return View();
                }
            }
            #endregion
            #region Azad
            if (PgwType == 11)
            {
                if (MyWebSite.MoneyUnit == 1) Price = Price * 10;

                string Username = "";
                string Password = "";
                string InstanceID = "";
                string CalculateBoxCode = "";
                foreach (var item in QuameTia.Payment.GetGatewayProp(PaymentGateway_Ref).Split('%'))
                {
                    if (item.IndexOf("Username") >= 0) Username = item.Substring(item.LastIndexOf('=') + 1);
                    if (item.IndexOf("Password") >= 0) Password = item.Substring(item.LastIndexOf('=') + 1);
                    if (item.IndexOf("UnitCode") >= 0) InstanceID = item.Substring(item.LastIndexOf('=') + 1);
                    if (item.IndexOf("CalculateBoxCode") >= 0) CalculateBoxCode = item.Substring(item.LastIndexOf('=') + 1);
                }
                try
                {
                    // The customer record is read only for Customer_NCode, which is sent as
                    // "ownerid". If the lookup yields null, the property read throws and the catch
                    // reports it.
                    var customer = Pub_Customer.SelectPub_Customer(string.Empty, null, Customer_Ref, null);
                    WebClient _WebClient = new WebClient();
                    NameValueCollection _NameValueCollection = new NameValueCollection();
                    _NameValueCollection.Add("username", Username);
                    _NameValueCollection.Add("password", Password);
                    // Price is sent with its own ToString rather than through Convert.ToInt64. The
                    // same text goes into calculationBox and the redirect path.
                    _NameValueCollection.Add("amount", Price.ToString());
                    _NameValueCollection.Add("type", "1"); //Type 1 : Ezhar
                    _NameValueCollection.Add("instanceid", InstanceID); //Vahed Code
                    _NameValueCollection.Add("ownerid", customer.Customer_NCode);
                    // calculationBox holds one row with the amount and CalculateBoxCode, e.g.
                    // amount 50000 and code "C1" give {rows:[{"amount":50000,"code":"C1"}]}. The
                    // rows key is unquoted.
                    _NameValueCollection.Add("calculationBox", "{rows:[{\"amount\":" + Price + ",\"code\":\"" + CalculateBoxCode + "\"}]}");
                    // UploadValues POSTs the values as a URL-encoded form to AzadSite plus
                    // "/acc/rest/payid/gen" and returns the raw reply bytes. An HTTP error throws
                    // WebException into the catch.
                    byte[] _Response = _WebClient.UploadValues(System.Configuration.ConfigurationManager.AppSettings["AzadSite"] + "/acc/rest/payid/gen", _NameValueCollection);
                    // The reply is decoded with Encoding.Default and the text before the first '/'
                    // is kept, e.g. "12345/ok" gives "12345". That part is saved as the token and
                    // placed in the redirect path.
                    string status = System.Text.Encoding.Default.GetString(_Response).Split('/')[0];
                    QuameTia.Payment.UpdateOnlinePayment_Token(OnlinePaymentID, status);
                    string UrlReturn = UrlBank + "/Apps/Azad?OrderID=" + OnlinePaymentID;
                    // The return address travels as Base64 of its UTF-8 bytes and forms the last
                    // segment of the redirect path, after the ID and price.
                    string UrlReturnBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(UrlReturn));
                    return Redirect(System.Configuration.ConfigurationManager.AppSettings["AzadSite"] + "/#/pay/" + status + "/" + Price + "/" + UrlReturnBase64);
                }
                catch (Exception)
                {
                    // Failures here go to TempData with a fixed text.
                    TempData["Error"] = "خطا در اتصال به درگاه پرداخت";
                    return View();
                }
            }
            #endregion

            #region Sepehr
            if (PgwType == 12)
            {
                if (MyWebSite.MoneyUnit == 1) Price = Price * 10;
                var terminalId = "";


                foreach (var item in QuameTia.Payment.GetGatewayProp(PaymentGateway_Ref).Split('%'))
                {
                    if (item.IndexOf("MerchantID") >= 0)
                    {
                        var merchantid = item.Substring(item.LastIndexOf('=') + 1);
                    }

                    // Only TerminalID is kept. Int64.Parse below throws on an empty or non-numeric
                    // value, which the catch reports.
                    if (item.IndexOf("TerminalID") >= 0) terminalId = item.Substring(item.LastIndexOf('=') + 1);

                }

                try
                {
                    ServicePointManager.ServerCertificateValidationCallback = null;
                    // The token request carries the scaled amount, the payment ID as invoice ID,
                    // the numeric terminal ID and a return address under /Apps/Sepehr with no
                    // OrderID.
                    var sendRequest = new Solmedex.SepehrToken.TokenRequest()
                    {
                        Amount = Convert.ToInt64(Price),
                        InvoiceId = OnlinePaymentID.ToString(),
                        TerminalId = Int64.Parse(terminalId),
                        CallbackUrl = UrlBank + "/Apps/Sepehr"
                    };
                    TokenClient client = new TokenClient();
                    var response = client.GetToken(sendRequest);
                    // Status 0 posts the access token and terminal ID. Any other status puts
                    // RetSepehrErrorMessage's text in TempData and falls through to the final
                    // View().
                    if (response.Status == 0)
                    {

                        DataPost dataPost = new DataPost();
                        dataPost.Url = SepehrPayment.PwgSepehr;
                        dataPost.FormName = "formSepehr";
                        dataPost.Method = "post";

                        dataPost.AddKey("token", response.Accesstoken);
                        dataPost.AddKey("terminalID", terminalId);
                        dataPost.Post();
                    }
                    else
                    {
                        SepehrPayment sepehr = new SepehrPayment();
                        TempData["Error"] = sepehr.RetSepehrErrorMessage(response.Status.ToString());
                    }
                }
                catch (Exception ex)
                {
                    TempData["Error"] = "Error: " + ex.Message;
                    return View();
                }
            }
            #endregion
            #endregion
            #endregion
            // Reached when no gateway type matched, with no message set, or after a branch that
            // posted a form or set a message without returning.
            return View();
        }

    }
}
