/*
 * Handles the return from the Melli (Sadad) payment gateway by checking the callback against the
 * stored online payment, then asking the gateway to verify it, and finally crediting the customer.
 * Request parameters feed a stored-procedure lookup. That row supplies the ids, the amount and the
 * gateway whose settings give the signing key. The signed token is posted to the verify API, and
 * only a ResCode of "0" leads to updating the payment and inserting the credit. Every outcome is
 * shown through ViewBag on the same Callback view.
 */
using Newtonsoft.Json;
using QuameTia;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public partial class AppsController : Controller
    {
        /// <summary>
        /// Every return renders Callback.cshtml, and ViewBag.Message, SpanColor, CardColor and Icon
        /// tell success from failure.
        /// </summary>
        public ActionResult MelliIdentity()
        {
            #region متغیر های سمت کلاینت

            // Failure styling is the default, so only the full success path at the end switches it
            // to success colours.
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";

            #endregion متغیر های سمت کلاینت

            // The callback's ResCode is stored but never checked. Success is decided only by the
            // ResCode in the verify response.
            if (Request.Params["token"] == null || Request.Params["ResCode"] == null || Request.Params["OrderId"] == null)
            {
                ViewBag.Message = "خطایی رخ داده است و عملیات برگشت وجه رخ خواهد داد";
                ViewBag.SpanColor = "color-danger";
                ViewBag.CardColor = "card-danger";
                ViewBag.Icon = "fa-close";
                return View("~/Views/Apps/Callback.cshtml");
            }
            else
            {
                var purchaseResult = new PurchaseResult();
                purchaseResult.OrderId = Request.Params["OrderId"];
                purchaseResult.ResCode = Request.Params["ResCode"];
                purchaseResult.Token = Request.Params["token"];
                // UTF-8 bytes of the returned token are the plaintext that gets encrypted into
                // SignData further down.
                byte[] Data = System.Text.Encoding.UTF8.GetBytes(purchaseResult.Token);

                var orderId = purchaseResult.OrderId;
                long BranchId = 0;
                long CustomerId = 0;
                long CompanyId = 0;
                long GateWayId = 0;
                // Department and term stay null when their columns are DBNull. The other ids must
                // be present, or Convert.ToInt64(DBNull) throws InvalidCastException, which lands
                // in the general catch.
                long? DepartmentId = null;
                long? TermId = null;
                decimal Mablagh = 0;
                string result = "";

                #region Get Credit
                SqlConnection cnnDb = new SqlConnection(System.Web.Configuration.WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
                try
                {
                    SqlCommand cmdDb = new SqlCommand("Portal_SelectOnlinePayment", cnnDb);
                    cmdDb.CommandType = CommandType.StoredProcedure;
                    // OrderId from the query string is passed straight in as the payment id;
                    // Convert.ToInt64(orderId) later throws if it is not numeric.
                    cmdDb.Parameters.AddWithValue("@OnlinePayment_ID", orderId);
                    cnnDb.Open();
                    SqlDataReader dr = cmdDb.ExecuteReader();
                    // Only the first row is read. With no row, the "incomplete order" message is
                    // shown.
                    if (dr.Read())
                    {
                        if (dr["OnlinePayment_Department_Ref"] != System.DBNull.Value)
                            DepartmentId = Convert.ToInt64(dr["OnlinePayment_Department_Ref"]);

                        if (dr["OnlinePayment_Term_Ref"] != System.DBNull.Value)
                            TermId = Convert.ToInt64(dr["OnlinePayment_Term_Ref"]);

                        BranchId = Convert.ToInt64(dr["OnlinePayment_Branch_Ref"]);
                        CustomerId = Convert.ToInt64(dr["OnlinePayment_Customer_Ref"]);
                        CompanyId = Convert.ToInt64(dr["Branch_Company_Ref"]);
                        GateWayId = Convert.ToInt64(dr["OnlinePayment_Gateway_Ref"]);
                        var objDate = Convert.ToDateTime(dr["OnlinePayment_Date"]);
                        Mablagh = Convert.ToDecimal(dr["OnlinePayment_Price"]);
                        var strToken = Convert.ToString(dr["OnlinePayment_Token"]);
                        // The token stored when the payment was created must match the callback
                        // token exactly, by ordinal comparison. On a mismatch nothing is sent to
                        // the gateway.
                        if (!string.Equals(strToken, purchaseResult.Token, StringComparison.Ordinal))
                        {
                            dr.Close();
                            cnnDb.Close();
                            ViewBag.Message = "خطایی رخ داده است و عملیات برگشت وجه رخ خواهد داد";
                            ViewBag.SpanColor = "color-danger";
                            ViewBag.CardColor = "card-danger";
                            ViewBag.Icon = "fa-close";
                            return View("~/Views/Apps/Callback.cshtml");
                        }
                        QuameTia.Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(Convert.ToInt64(orderId));
                        dr.Close();
                        // This runs before the success message reads
                        // QuameTia.MyWebSite.MoneyUnitText.
                        QuameTia.MyWebSite.GetCompanyMoneyUnit(CompanyId);
                    }
                    else
                    {
                        ViewBag.Message = "اطلاعات این سفارش ناقص می باشد";
                        ViewBag.SpanColor = "color-danger";
                        ViewBag.CardColor = "card-danger";
                        ViewBag.Icon = "fa-close";
                        return View("~/Views/Apps/Callback.cshtml");
                    }
                    // Only reached when a row was found; the finally block closes the connection
                    // on the not-found and exception returns.
                    cnnDb.Close();
                }
                catch (SqlException ex)
                {
                    // SqlException is caught before Exception because it is the more specific
                    // type. Any other error, such as a bad cast, shows its raw message.
                    ViewBag.Message = "خطاي پايگاه داده: " + ex.Message;
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
                    return View("~/Views/Apps/Callback.cshtml");
                }
                catch (Exception ex)
                {
                    ViewBag.Message = ex.Message;
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
                    return View("~/Views/Apps/Callback.cshtml");
                }
                finally
                {
                    // This also runs on the early returns inside try and catch.
                    cnnDb.Close();
                }
                #endregion

                #region خواندن تنظیمات درگاه
                var requestData = new MelliPaymentRequestByIdentity();

                // Gateway settings come as one string of Key=Value pairs split on '%'. The key
                // fields take the text after the first '=', so a base64 value keeps its padding.
                // For example, "TerminalKey=abc=" yields "abc=", while LastIndexOf would yield "".
                // MerchantID and TerminalID take the text after the last '='.
                var paymentProp = QuameTia.Payment.GetGatewayProp(GateWayId).Split('%');
                foreach (var item in paymentProp)
                {
                    if (item.IndexOf("MerchantID") >= 0)
                        requestData.MerchantId = item.Substring(item.LastIndexOf('=') + 1);
                    if (item.IndexOf("TerminalID") >= 0)
                        requestData.TerminalId = item.Substring(item.LastIndexOf('=') + 1);
                    if (item.IndexOf("TerminalKey") >= 0)
                        requestData.TerminalKey = item.Substring(item.IndexOf('=') + 1);
                    if (item.IndexOf("PaymentIdentity") >= 0)
                        requestData.PaymentIdentity = item.Substring(item.IndexOf('=') + 1);
                }

                #endregion

                // The signature is Triple DES in ECB mode with PKCS7 padding, keyed by the
                // base64-decoded TerminalKey. ECB uses no IV, so the 8-byte array passed with the
                // key does not affect the output. The key must decode to 16 or 24 bytes, or
                // CreateEncryptor throws.
                var tdes = SymmetricAlgorithm.Create("TripleDes");
                tdes.Mode = CipherMode.ECB;
                tdes.Padding = PaddingMode.PKCS7;
                string signData = null;
                // A token of n bytes encrypts to the next multiple of 8 bytes, and that is then
                // base64-encoded. For example, 20 bytes become 24 bytes, which is 32 base64
                // characters.
                signData = Convert.ToBase64String(tdes.CreateEncryptor(Convert.FromBase64String(requestData.TerminalKey), new byte[8]).TransformFinalBlock(Data, 0, Data.Length));

                var verifyData = new MelliBeforeVerify();
                verifyData.Token = purchaseResult.Token;
                verifyData.SignData = signData;

                // The endpoint comes from MelliPayment.SadadSite with the fixed verify path
                // appended.
                var url = string.Format("{0}/api/v0/Advice/Verify", MelliPayment.SadadSite);
                var json = Newtonsoft.Json.JsonConvert.SerializeObject(verifyData);
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.ContentType = "application/json; charset=utf-8";
                request.Method = "POST";
                // Disposing the writer closes the request stream, which has to happen before
                // GetResponse sends the request.
                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    streamWriter.Write(json);
                    streamWriter.Flush();
                }
                // HttpWebRequest throws WebException for non-success HTTP statuses and connection
                // failures. Neither is caught in this action.
                var httpResponse = (HttpWebResponse)request.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var res = streamReader.ReadToEnd();
                    var resultData = Newtonsoft.Json.JsonConvert.DeserializeObject<VerifyResultData>(res);

                    // DeserializeObject returns null for an empty or "null" body, and that case
                    // gets the generic registration error.
                    if (resultData != null)
                    {
                        // Only the exact string "0" counts as verified. Any other code shows the
                        // gateway's Description.
                        if (resultData.ResCode == "0")
                        {
                            // The payment is marked as paid with the retrieval reference first.
                            // The customer is credited only if that update reports success.
                            if (QuameTia.Payment.UpdateOnlinePayment(Convert.ToInt64(orderId), true, resultData.RetrivalRefNo))
                            {
                                ViewBag.OrderID = orderId;
                                ViewBag.BankRef = resultData.RetrivalRefNo;


                                //*******انتقال پول به اعتبار مشتری******//
                                if (QuameTia.Payment.InsertCachAndCredit(CompanyId, BranchId, DepartmentId, TermId, CustomerId, resultData.RetrivalRefNo, Mablagh, GateWayId, Convert.ToInt64(orderId)) > 0)
                                {
                                    // N0 formats the amount with group separators and no decimals,
                                    // using the current culture. For example, 1500000 becomes
                                    // "1,500,000". The message contains a <br /> tag.
                                    result = "پرداخت شما با موفقیت انجام شد و مبلغ " + Mablagh.ToString("N0") + " " + QuameTia.MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد. شماره پیگیری:" + resultData.RetrivalRefNo + "<br />";

                                    ViewBag.SpanColor = "color-success";
                                    ViewBag.CardColor = "card-success";
                                    ViewBag.Icon = "fa-check";

                                    ViewBag.Message = result;
                                }
                                else
                                {
                                    ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است";
                                    ViewBag.SpanColor = "color-danger";
                                    ViewBag.CardColor = "card-danger";
                                    ViewBag.Icon = "fa-close";
                                }
                            }
                            else
                            {
                                ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است";
                                ViewBag.SpanColor = "color-danger";
                                ViewBag.CardColor = "card-danger";
                                ViewBag.Icon = "fa-close";
                            }
                        }
                        else
                        {
                            // The gateway's own Description is shown as the message on a non-zero
                            // ResCode.
                            ViewBag.Message = resultData.Description;
                            ViewBag.SpanColor = "color-danger";
                            ViewBag.CardColor = "card-danger";
                            ViewBag.Icon = "fa-close";
                        }
                    }
                    else
                    {
                        ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است";
                        ViewBag.SpanColor = "color-danger";
                        ViewBag.CardColor = "card-danger";
                        ViewBag.Icon = "fa-close";
                    }

                }

                // All verify outcomes reach this return with ViewBag already set on each branch.
                return View("~/Views/Apps/Callback.cshtml");
            }
        }
    }
}
