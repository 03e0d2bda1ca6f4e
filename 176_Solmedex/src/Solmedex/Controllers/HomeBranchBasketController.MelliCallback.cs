/*
 * Handles the return from the gateway at MelliPayment.SadadSite for a branch basket payment. It
 * checks the callback parameters, matches the token against the stored online payment, signs the
 * token with the merchant key and posts it to the bank's verify endpoint. Only a verify result
 * code of "0" goes on to marking the payment as paid, inserting the cash and credit entries and
 * calling UpdateData with the success message. Every path ends in the same Callback view, and
 * exceptions are reported through TempData["Error"].
 */
using Microsoft.CSharp.RuntimeBinder;
using QuameTia;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public partial class HomeBranchBasketController : Controller
    {
        //سداد
        public ActionResult Melli(long BranchID = 0)
        {
            // Stored before the try so the callback view has the branch on every path, including
            // both catches.
            TempData["BranchID"] = BranchID;
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";
            try
            {
                // The company comes from the branch, and its money unit is loaded before
                // MyWebSite.MoneyUnitText is read in the success message.
                long BranchCompanyRef = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;
                MyWebSite.GetCompanyMoneyUnit(BranchCompanyRef);
                // All three parameters must be present, or the bank is never called and the else
                // branch sets the refund message. The request's ResCode is only stored; success is
                // decided by the verify response.
                if (Request.Params["token"] != null && Request.Params["ResCode"] != null && Request.Params["OrderId"] != null)
                {
                    PurchaseResult purchaseResult = new PurchaseResult();
                    purchaseResult.OrderId = Request.Params["OrderId"];
                    purchaseResult.ResCode = Request.Params["ResCode"];
                    purchaseResult.Token = Request.Params["token"];
                    // The token's UTF-8 bytes are what gets encrypted into the signature below.
                    byte[] plainData = Encoding.UTF8.GetBytes(purchaseResult.Token);
                    // OrderId carries the online payment id, and a non-numeric value makes
                    // long.Parse throw into the general catch.
                    long OnlinePayment_Ref = long.Parse(purchaseResult.OrderId);
                    Csh_OnlinePayment OnlinePayment = Csh_OnlinePayment.Portal_SelectOnlinePayment(OnlinePayment_Ref);
                    List<Csh_OnlinePaymentDtl> OnlinePaymentDtl = Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(OnlinePayment_Ref);
                    // The token must equal the one stored for this order; a mismatch returns the
                    // refund message without calling the bank.
                    if (purchaseResult.Token != OnlinePayment.OnlinePayment_Token)
                    {
                        ViewBag.Message = "خطایی رخ داده است و عملیات برگشت وجه رخ خواهد داد";
                        return View("~/Views/HomeBranch/Basket/Callback.cshtml");
                    }
                    string message = "";
                    MelliPaymentRequest melliPaymentRequest = new MelliPaymentRequest();
                    // Properties are '%'-separated name=value items matched by substring, so a
                    // later item with the same name overwrites an earlier one; for example
                    // "TerminalID=24" yields "24".
                    foreach (string item in Payment.GetGatewayProp(OnlinePayment.OnlinePayment_Gateway_Ref).Split('%'))
                    {
                        if (item.IndexOf("MerchantID") >= 0)
                        {
                            melliPaymentRequest.MerchantId = item.Substring(item.LastIndexOf('=') + 1);
                        }
                        if (item.IndexOf("TerminalID") >= 0)
                        {
                            melliPaymentRequest.TerminalId = item.Substring(item.LastIndexOf('=') + 1);
                        }
                        if (item.IndexOf("MerchantKey") >= 0)
                        {
                            // MerchantKey is cut at the first '=' so Base64 padding survives:
                            // "MerchantKey=xy==" gives "xy==", where the last '=' would give an
                            // empty string.
                            melliPaymentRequest.MerchantKey = item.Substring(item.IndexOf('=') + 1);
                        }
                    }
                    // ECB mode does not use the IV, so the zero 8-byte array below only fills the
                    // parameter.
                    SymmetricAlgorithm algorithm = SymmetricAlgorithm.Create("TripleDes");
                    algorithm.Mode = CipherMode.ECB;
                    algorithm.Padding = PaddingMode.PKCS7;
                    // The decoded merchant key is the Triple DES key, and the Base64 ciphertext of
                    // the token becomes SignData; a key that is not valid Base64 throws into the
                    // general catch.
                    string signData = Convert.ToBase64String(algorithm.CreateEncryptor(Convert.FromBase64String(melliPaymentRequest.MerchantKey), new byte[8]).TransformFinalBlock(plainData, 0, plainData.Length));
                    MelliBeforeVerify melliBeforeVerify = new MelliBeforeVerify();

                    melliBeforeVerify.Token = purchaseResult.Token;
                    melliBeforeVerify.SignData = signData;
                    // The token and its signature are posted as JSON to the verify endpoint.
                    string url = string.Format("{0}/api/v0/Advice/Verify", MelliPayment.SadadSite);
                    string jsonSendData = Newtonsoft.Json.JsonConvert.SerializeObject(melliBeforeVerify);
                    HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                    httpWebRequest.ContentType = "application/json; charset=utf-8";
                    httpWebRequest.Method = "POST";
                    using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                    {
                        streamWriter.Write(jsonSendData);
                        streamWriter.Flush();
                    }
                    // GetResponse throws on an HTTP error status, which the general catch records
                    // in TempData["Error"].
                    using (StreamReader streamReader = new StreamReader(((HttpWebResponse)httpWebRequest.GetResponse()).GetResponseStream()))
                    {
                        VerifyResultData verifyResultData = Newtonsoft.Json.JsonConvert.DeserializeObject<VerifyResultData>(streamReader.ReadToEnd());
                        // A null result falls through to the final return without setting a
                        // message.
                        if (verifyResultData != null)
                        {
                            // Only the string "0" counts as a verified payment.
                            if (verifyResultData.ResCode == "0")
                            {
                                // The payment row is marked paid with the retrieval number first,
                                // and the customer is credited only when this update returns true.
                                if (Payment.UpdateOnlinePayment(OnlinePayment_Ref, true, verifyResultData.RetrivalRefNo))
                                {
                                    ViewBag.OrderID = OnlinePayment_Ref.ToString();
                                    ViewBag.ReferenceID = verifyResultData.RetrivalRefNo;
                                    // A positive return counts as recorded; zero or less shows the
                                    // registration error below.
                                    long fisrtDebtEntryRef = Payment.InsertCachAndCredit(BranchCompanyRef, BranchID, OnlinePayment.OnlinePayment_Department_Ref, OnlinePayment.OnlinePayment_Term_Ref, OnlinePayment.OnlinePayment_Customer_Ref, verifyResultData.RetrivalRefNo, OnlinePayment.OnlinePayment_Price, OnlinePayment.OnlinePayment_Gateway_Ref, OnlinePayment_Ref);
                                    if (fisrtDebtEntryRef > 0)
                                    {
                                        message = string.Concat(new string[]
                                        {
                                            "پرداخت شما با موفقیت انجام شد و مبلغ ",
                                            QuameTia.GlobalFunctions.GetStringMoney(OnlinePayment.OnlinePayment_Price),
                                            " ",
                                            MyWebSite.MoneyUnitText,
                                            " به اعتبار شما افزوده شد<br />شماره پیگیری:",
                                            verifyResultData.RetrivalRefNo,
                                            "<br />"
                                        });
                                        // UpdateData gets the message by ref and may change it, so
                                        // ViewBag.Message is set only after it returns.
                                        UpdateData(OnlinePaymentDtl, OnlinePayment.OnlinePayment_Price, ref message, BranchCompanyRef, BranchID, OnlinePayment.OnlinePayment_Customer_Ref);
                                        ViewBag.Message = message;
                                        return View("~/Views/HomeBranch/Basket/Callback.cshtml");
                                    }
                                    ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است";
                                    ViewBag.SpanColor = "color-danger";
                                    ViewBag.CardColor = "card-danger";
                                    ViewBag.Icon = "fa-close";
                                    return View("~/Views/HomeBranch/Basket/Callback.cshtml");
                                }
                                else
                                {
                                    ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است";
                                    ViewBag.SpanColor = "color-danger";
                                    ViewBag.CardColor = "card-danger";
                                    ViewBag.Icon = "fa-close";
                                    return View("~/Views/HomeBranch/Basket/Callback.cshtml");
                                }
                            }
                            else
                            {
                                // Any other code shows the bank's own Description as the message.
                                ViewBag.Message = verifyResultData.Description;
                                ViewBag.SpanColor = "color-danger";
                                ViewBag.CardColor = "card-danger";
                                ViewBag.Icon = "fa-close";
                                return View("~/Views/HomeBranch/Basket/Callback.cshtml");
                            }
                        }
                    }
                }
                else
                {
                    // This branch does not return, so it reaches the shared final return below.
                    ViewBag.Message = "خطایی رخ داده است و عملیات برگشت وجه رخ خواهد داد";
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
                }
            }
            catch (SqlException)
            {
                // SQL failures get a fixed text; any other exception, such as a parse, key or web
                // call failure, keeps its own message.
                TempData["Error"] = "Database Error";
            }
            catch(Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/HomeBranch/Basket/Callback.cshtml");
        }
    }
}
