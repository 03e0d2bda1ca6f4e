/*
 * Completes a card payment when the gateway at MelliPayment.SadadSite sends the user back to the
 * portal. It reads customer, branch and company ids from the encrypted portal cookie and checks
 * the returned token against the online payment stored for the order. It then signs the token with
 * Triple DES, using the merchant key from the gateway settings, and posts it to the gateway's
 * Verify endpoint. On result code "0" it marks the order paid, records cash and credit, and lets
 * UpdateData extend the success text. Every outcome renders the same Callback view, driven by
 * ViewBag values; exceptions end up in TempData["Error"].
 */
using Newtonsoft.Json;
using QuameTia;
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Net;
using System.Web.Mvc;
using System.Collections.Generic;
using System.Dynamic;

namespace Solmedex.Controllers
{
    public partial class StudentPaymentController : Controller
    {
        /// <summary>
        /// Request.Params merges the query string, form, cookies and server variables, so token,
        /// ResCode and OrderId are found whether the gateway returns by GET or POST.
        /// </summary>
        public ActionResult Melli()
        {
            // The failure styling is set before the try because the catch path and a null verify
            // result both reach the final return without setting it again.
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";
            try
            {
                // The ids stay zero when the cookie or one of its keys is missing. A non-numeric
                // value makes long.Parse throw, and the catch reports it.
                long customerId = 0;
                long branchId = 0;
                long companyId = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(cookie["Customer_ID"]))
                        customerId = long.Parse(cookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(cookie["Branch_ID"]))
                        branchId = long.Parse(cookie["Branch_ID"]);
                    if (!string.IsNullOrEmpty(cookie["Company_ID"]))
                        companyId = long.Parse(cookie["Company_ID"]);
                }
                // This runs even with companyId 0, before any branch. The success text later reads
                // MyWebSite.MoneyUnitText.
                MyWebSite.GetCompanyMoneyUnit(companyId);
                // Without all three gateway parameters the callback cannot be tied to an order, so
                // it stops with the refund-notice message.
                if (Request.Params["token"] == null || Request.Params["ResCode"] == null || Request.Params["OrderId"] == null)
                {
                    ViewBag.Message = "خطایی رخ داده است و عملیات برگشت وجه رخ خواهد داد";
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
                    return View("~/Views/Student/Payment/Callback.cshtml");
                }
                else
                {
                    PurchaseResult purchaseResult = new PurchaseResult();
                    purchaseResult.OrderId = Request.Params["OrderId"];
                    purchaseResult.ResCode = Request.Params["ResCode"];
                    purchaseResult.Token = Request.Params["token"];
                    // These UTF-8 bytes of the token are what gets encrypted into SignData below.
                    byte[] plainData = Encoding.UTF8.GetBytes(purchaseResult.Token);
                    // A non-numeric OrderId throws here and is reported through the catch.
                    long orderId = long.Parse(purchaseResult.OrderId);
                    QuameTia.Csh_OnlinePayment onlinePayment = QuameTia.Csh_OnlinePayment.Portal_SelectOnlinePayment(orderId);
                    List<Csh_OnlinePaymentDtl> onlineDetail = QuameTia.Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(orderId);
                    // The returned token must equal the one stored for this order. Otherwise
                    // verification is never sent.
                    if (purchaseResult.Token != onlinePayment.OnlinePayment_Token)
                    {
                        ViewBag.Message = "خطایی رخ داده است و عملیات برگشت وجه رخ خواهد داد";
                        return View("~/Views/Student/Payment/Callback.cshtml");
                    }
                    string resultMessage = "";
                    MelliPaymentRequest melliPaymentRequest = new MelliPaymentRequest();
                    // The settings string is a '%'-separated list of name=value pieces. Each piece
                    // is matched by a substring test on its name.
                    string details = QuameTia.Payment.GetGatewayProp(onlinePayment.OnlinePayment_Gateway_Ref);
                    foreach (string item in details.Split(new char[] { '%' }))
                    {
                        if (item.IndexOf("MerchantID") >= 0)
                            melliPaymentRequest.MerchantId = item.Substring(item.LastIndexOf('=') + 1);
                        if (item.IndexOf("TerminalID") >= 0)
                            melliPaymentRequest.TerminalId = item.Substring(item.LastIndexOf('=') + 1);
                        // The key is cut after the first '=', while the ids use the last one,
                        // because a Base64 key can end in '=' padding. For "MerchantKey=xyz=" the
                        // first '=' gives "xyz=", but the last would give an empty string.
                        if (item.IndexOf("MerchantKey") >= 0)
                            melliPaymentRequest.MerchantKey = item.Substring(item.IndexOf('=') + 1);
                    }
                    // SignData is the token encrypted with Triple DES in ECB mode with PKCS7
                    // padding, then Base64-encoded. ECB uses no IV, so the eight-byte array only
                    // fills the CreateEncryptor parameter.
                    var symmetricAlgorithm = System.Security.Cryptography.SymmetricAlgorithm.Create("TripleDes");
                    symmetricAlgorithm.Mode = System.Security.Cryptography.CipherMode.ECB;
                    symmetricAlgorithm.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
                    // This throws if MerchantKey was never found or is not valid Base64. Triple
                    // DES also rejects a decoded key that is not 16 or 24 bytes long.
                    byte[] encryptedData = symmetricAlgorithm.CreateEncryptor(Convert.FromBase64String(melliPaymentRequest.MerchantKey), new byte[8]).TransformFinalBlock(plainData, 0, plainData.Length);
                    string signData = Convert.ToBase64String(encryptedData);
                    MelliBeforeVerify verifyData = new MelliBeforeVerify();
                    verifyData.Token = purchaseResult.Token;
                    verifyData.SignData = signData;

                    string url = string.Format("{0}/api/v0/Advice/Verify", MelliPayment.SadadSite);
                    string jsonData = JsonConvert.SerializeObject(verifyData);

                    var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                    httpWebRequest.ContentType = "application/json; charset=utf-8";
                    httpWebRequest.Method = "POST";
                    // The JSON body must be written and the writer disposed before GetResponse is
                    // called.
                    using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                    {
                        streamWriter.Write(jsonData);
                        streamWriter.Flush();
                    }
                    // HttpWebRequest throws a WebException for error status codes, so those end in
                    // the catch with the default failure styling.
                    using (var streamReader = new StreamReader(((HttpWebResponse)httpWebRequest.GetResponse()).GetResponseStream()))
                    {
                        VerifyResultData resultData = JsonConvert.DeserializeObject<VerifyResultData>(streamReader.ReadToEnd());
                        // A null result skips every branch and reaches the final return with no
                        // Message set.
                        if (resultData != null)
                        {
                            // Any code other than "0" shows the gateway's own Description text.
                            if (resultData.ResCode == "0")
                            {
                                // The order is marked paid with the retrieval reference first. If
                                // that fails, no cash or credit is inserted.
                                if (QuameTia.Payment.UpdateOnlinePayment(orderId, true, resultData.RetrivalRefNo))
                                {
                                    ViewBag.OrderID = orderId.ToString();
                                    ViewBag.ReferenceID = resultData.RetrivalRefNo;
                                    // Only a positive return counts as success. The cookie ids,
                                    // the stored department, term, price and gateway, and the
                                    // retrieval reference all go in.
                                    if (QuameTia.Payment.InsertCachAndCredit(companyId, branchId, onlinePayment.OnlinePayment_Department_Ref, onlinePayment.OnlinePayment_Term_Ref, customerId, resultData.RetrivalRefNo, onlinePayment.OnlinePayment_Price, onlinePayment.OnlinePayment_Gateway_Ref, orderId) > 0)
                                    {
                                        // The text contains HTML line breaks and shows the
                                        // formatted price in the company's money unit, followed by
                                        // the retrieval reference as the tracking number.
                                        resultMessage = "پرداخت شما با موفقیت انجام شد و مبلغ " + QuameTia.GlobalFunctions.GetStringMoney(onlinePayment.OnlinePayment_Price) + " " + QuameTia.MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد<br />شماره پیگیری:" + resultData.RetrivalRefNo + "<br />";
                                        // Passed by ref so UpdateData can change the message for
                                        // the order's detail lines before the view shows it.
                                        UpdateData(onlineDetail, onlinePayment.OnlinePayment_Price, ref resultMessage);
                                        ViewBag.Message = resultMessage;
                                    }
                                    else
                                    {
                                        // The order was already marked paid at this point, but
                                        // booking the credit failed.
                                        ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است";
                                        ViewBag.SpanColor = "color-danger";
                                        ViewBag.CardColor = "card-danger";
                                        ViewBag.Icon = "fa-close";
                                        return View("~/Views/Student/Payment/Callback.cshtml");
                                    }
                                }
                                else
                                {
                                    ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است";
                                    ViewBag.SpanColor = "color-danger";
                                    ViewBag.CardColor = "card-danger";
                                    ViewBag.Icon = "fa-close";
                                    return View("~/Views/Student/Payment/Callback.cshtml");
                                }
                            }
                            else
                            {
                                ViewBag.Message = resultData.Description;
                                ViewBag.SpanColor = "color-danger";
                                ViewBag.CardColor = "card-danger";
                                ViewBag.Icon = "fa-close";
                                return View("~/Views/Student/Payment/Callback.cshtml");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception text is kept. The view then uses the failure styling set at
                // the top.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Student/Payment/Callback.cshtml");
        }
    }
}
