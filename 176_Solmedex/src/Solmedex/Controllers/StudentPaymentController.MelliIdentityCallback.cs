/*
 * Completes a payment made through the Melli gateway's identity variant, following the same steps
 * as the plain card callback. Ids come from the encrypted portal cookie, and the returned token
 * must match the stored online payment. The token is then signed with the TerminalKey from the
 * gateway settings and posted to the Verify endpoint. A "0" result marks the order paid, records
 * cash and credit, and runs UpdateData on the success text. All paths render the Callback view
 * through ViewBag, and exceptions go to TempData["Error"].
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Mvc;
using System.Net;
using System.IO;
using System.Security.Cryptography;

using QuameTia;



using Newtonsoft.Json;


using Newtonsoft.Json.Linq;

namespace Solmedex.Controllers
{
    public partial class StudentPaymentController : Controller
    {
        #region MelliIdentity
        /// <summary>
        /// The gateway parameters are read through Request.Params, so both query-string and form
        /// returns are accepted.
        /// </summary>
        public ActionResult MelliIdentity()
        {
            // These defaults are what the catch path and a null verify result display, since
            // neither sets styling itself.
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";
            try
            {
                // The ids remain zero without the cookie. An unparsable value throws into the
                // catch.
                long Customer_ID = 0;
                long Branch_ID = 0;
                long Company_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var decodedValue = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);

                    if (!String.IsNullOrEmpty(decodedValue["Customer_ID"])) Customer_ID = Int64.Parse(decodedValue["Customer_ID"]);
                    if (!String.IsNullOrEmpty(decodedValue["Branch_ID"])) Branch_ID = Int64.Parse(decodedValue["Branch_ID"]);
                    if (!String.IsNullOrEmpty(decodedValue["Company_ID"])) Company_ID = Int64.Parse(decodedValue["Company_ID"]);
                }
                // The money unit is looked up for the company before the success text reads
                // MyWebSite.MoneyUnitText.
                MyWebSite.GetCompanyMoneyUnit(Company_ID);
                // A missing token, ResCode or OrderId ends the request with the refund-notice
                // message before any lookup.
                if (Request.Params["token"] == null || Request.Params["ResCode"] == null || Request.Params["OrderId"] == null)
                {
                    ViewBag.Message = "خطایی رخ داده است و عملیات برگشت وجه رخ خواهد داد";
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
                    return View("~/Views/Student/Payment/Callback.cshtml");
                }

                PurchaseResult purchaseResult = new PurchaseResult();
                purchaseResult.OrderId = Request.Params["OrderId"];
                purchaseResult.ResCode = Request.Params["ResCode"];
                purchaseResult.Token = Request.Params["token"];

                byte[] plainData = System.Text.Encoding.UTF8.GetBytes(purchaseResult.Token);

                // Int64.Parse throws for a non-numeric OrderId, which is handled by the catch.
                var OrderID = Int64.Parse(purchaseResult.OrderId);
                Csh_OnlinePayment _Csh_OnlinePayment = Csh_OnlinePayment.Portal_SelectOnlinePayment(OrderID);
                List<Csh_OnlinePaymentDtl> _Csh_OnlinePaymentDtlList = Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(OrderID);
                // The verify call is only made when the returned token equals the token saved for
                // this order.
                if (purchaseResult.Token != _Csh_OnlinePayment.OnlinePayment_Token)
                {
                    ViewBag.Message = "خطایی رخ داده است و عملیات برگشت وجه رخ خواهد داد";
                    return View("~/Views/Student/Payment/Callback.cshtml");
                }
                string message = "";

                var melliGatewayInfo = Payment.GetGatewayProp(_Csh_OnlinePayment.OnlinePayment_Gateway_Ref);
                // Settings arrive as '%'-separated name=value pieces and are matched by substring
                // on the name.
                string[] melliGatewayInfoList = melliGatewayInfo.Split('%');
                var melliInfo = new MelliPaymentRequestByIdentity();
                foreach (var item in melliGatewayInfoList)
                {
                    if (item.IndexOf("MerchantID") >= 0)
                        melliInfo.MerchantId = item.Substring(item.LastIndexOf('=') + 1);
                    if (item.IndexOf("TerminalID") >= 0)
                        melliInfo.TerminalId = item.Substring(item.LastIndexOf('=') + 1);
                    // TerminalKey and PaymentIdentity keep everything after the first '=', so
                    // trailing '=' characters survive. For example, "TerminalKey=abc=" yields
                    // "abc=", whereas the last '=' would yield an empty string.
                    if (item.IndexOf("TerminalKey") >= 0)
                        melliInfo.TerminalKey = item.Substring(item.IndexOf('=') + 1);
                    if (item.IndexOf("PaymentIdentity") >= 0)
                        melliInfo.PaymentIdentity = item.Substring(item.IndexOf('=') + 1);
                }

                // The signature is the Triple DES encryption of the token's UTF-8 bytes in ECB
                // mode with PKCS7 padding, Base64-encoded. ECB uses no IV, so the zeroed array is
                // only a placeholder parameter.
                SymmetricAlgorithm mCSP = SymmetricAlgorithm.Create("TripleDes");

                mCSP.Mode = CipherMode.ECB;
                mCSP.Padding = PaddingMode.PKCS7;

                // This throws if TerminalKey was not in the settings, is not Base64, or decodes to
                // a length other than 16 or 24 bytes.
                var encrypted = Convert.ToBase64String(mCSP.CreateEncryptor(Convert.FromBase64String(melliInfo.TerminalKey), new Byte[8]).TransformFinalBlock(plainData, 0, plainData.Length));

                var reqdata = new MelliBeforeVerify();
                reqdata.Token = purchaseResult.Token;
                reqdata.SignData = encrypted;

                var webAddress = string.Format("{0}/api/v0/Advice/Verify", MelliPayment.SadadSite);
                var json = JsonConvert.SerializeObject(reqdata);

                var httpWebRequest = (System.Net.HttpWebRequest)WebRequest.Create(webAddress);
                httpWebRequest.ContentType = "application/json; charset=utf-8";
                httpWebRequest.Method = "POST";

                // The writer is disposed before GetResponse so the whole JSON body is sent first.
                using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    streamWriter.Write(json);
                    streamWriter.Flush();
                }

                // An error HTTP status makes GetResponse throw, so it lands in the catch.
                using (var streamReader = new StreamReader(((HttpWebResponse)httpWebRequest.GetResponse()).GetResponseStream()))
                {
                    VerifyResultData result = JsonConvert.DeserializeObject<VerifyResultData>(streamReader.ReadToEnd());
                    // A null deserialized result falls through to the final return with no
                    // Message.
                    if (result != null)
                    {
                        if (result.ResCode == "0")
                        {
                            // Marking the order paid comes before crediting, and a failure here
                            // skips the credit insert.
                            if (Payment.UpdateOnlinePayment(OrderID, true, result.RetrivalRefNo))
                            {
                                ViewBag.OrderID = OrderID.ToString();
                                ViewBag.ReferenceID = result.RetrivalRefNo;
                                // A return value above zero is treated as a successful cash and
                                // credit booking.
                                if (Payment.InsertCachAndCredit(Company_ID, Branch_ID, _Csh_OnlinePayment.OnlinePayment_Department_Ref, _Csh_OnlinePayment.OnlinePayment_Term_Ref, Customer_ID, result.RetrivalRefNo, _Csh_OnlinePayment.OnlinePayment_Price, _Csh_OnlinePayment.OnlinePayment_Gateway_Ref, OrderID) > 0)
                                {
                                    message = "پرداخت شما با موفقیت انجام شد و مبلغ " + GlobalFunctions.GetStringMoney(_Csh_OnlinePayment.OnlinePayment_Price) + " " + MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد" + "<br />شماره پیگیری:" + result.RetrivalRefNo + "<br />";
                                    // UpdateData receives the message by ref and may change it
                                    // before it is shown.
                                    UpdateData(_Csh_OnlinePaymentDtlList, _Csh_OnlinePayment.OnlinePayment_Price, ref message);
                                    ViewBag.Message = message;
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
                                // Here the update of the online payment itself failed. The message
                                // text is the same as for a failed credit insert.
                                ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است";
                                ViewBag.SpanColor = "color-danger";
                                ViewBag.CardColor = "card-danger";
                                ViewBag.Icon = "fa-close";
                                return View("~/Views/Student/Payment/Callback.cshtml");
                            }
                        }
                        else
                        {
                            // For non-zero result codes the gateway's Description is shown as is.
                            ViewBag.Message = result.Description;
                            ViewBag.SpanColor = "color-danger";
                            ViewBag.CardColor = "card-danger";
                            ViewBag.Icon = "fa-close";
                            return View("~/Views/Student/Payment/Callback.cshtml");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Only the exception message is stored. The shared view renders with the initial
                // failure styling.
                TempData["Error"] = e.Message;
            }

            return View("~/Views/Student/Payment/Callback.cshtml");
        }


        #endregion


    }
}
