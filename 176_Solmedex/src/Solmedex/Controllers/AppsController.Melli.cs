/*
 * Handles the return from the Melli gateway. It first requires token, ResCode and OrderId, then
 * loads the online-payment row for OrderId and refuses unless the stored token matches the
 * returned one. It reads MerchantId, TerminalId and MerchantKey from the gateway settings, signs
 * the token with Triple DES under the merchant key, and posts the token and signature to the
 * Advice/Verify endpoint. A ResCode of "0" in that reply marks the row paid with the retrieval
 * reference number and then adds the customer's credit. All outcomes render the shared Callback
 * view, styled through ViewBag.
 */
using ClosedXML.Excel;
using QuameTia;
using Stimulsoft.Report.Mvc;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Mime;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Web.Configuration;
using System.Web.Mvc;
using System.Web.Script.Serialization;

namespace Solmedex.Controllers
{
    public partial class AppsController : Controller
    {
        public ActionResult Melli()
        {

            // Default error styling; only the full success path replaces it.
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";

            // This checks for null only, so an empty value passes here; an empty token is then
            // rejected by the stored-token comparison below.
            if (Request.Params["token"] == null || Request.Params["ResCode"] == null || Request.Params["OrderId"] == null)
            {
                ViewBag.Message = "خطایی رخ داده است و عملیات برگشت وجه رخ خواهد داد";
                ViewBag.SpanColor = "color-danger";
                ViewBag.CardColor = "card-danger";
                ViewBag.Icon = "fa-close";

                return View("~/Views/Apps/Callback.cshtml");
            }

            PurchaseResult pResult = new PurchaseResult();
            pResult.OrderId = Request.Params["OrderId"];
            pResult.ResCode = Request.Params["ResCode"];
            pResult.Token = Request.Params["token"];

            // The UTF-8 bytes of the returned token are what gets encrypted into SignData later.
            byte[] contents = Encoding.UTF8.GetBytes(pResult.Token);
            string id = pResult.OrderId;

            // Copied out of the payment row for the credit insert after verification; department
            // and term stay null when their columns are DBNull.
            long _Branch_Ref = 0;
            long _Customer_Ref = 0;
            long _Company_Ref = 0;
            long _Gateway_Ref = 0;
            long? _Department_Ref = null;
            long? _Term_Ref = null;
            decimal _Price = 0;

            SqlConnection myConnection = new SqlConnection(WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            try
            {
                SqlCommand myCommand = new SqlCommand(@"Portal_SelectOnlinePayment", myConnection);
                myCommand.CommandType = System.Data.CommandType.StoredProcedure;
                myCommand.Parameters.AddWithValue("@OnlinePayment_ID", id);
                myConnection.Open();

                // Only the first row is used; an unknown OrderId falls to the incomplete-order
                // message below.
                SqlDataReader myReader = myCommand.ExecuteReader();
                if (myReader.Read())
                {
                    if (myReader["OnlinePayment_Department_Ref"] != DBNull.Value)
                        _Department_Ref = Convert.ToInt64(myReader["OnlinePayment_Department_Ref"]);

                    if (myReader["OnlinePayment_Term_Ref"] != DBNull.Value)
                        _Term_Ref = Convert.ToInt64(myReader["OnlinePayment_Term_Ref"]);

                    // These columns are converted without DBNull checks, so a null value throws
                    // and is reported by the general catch.
                    _Branch_Ref = Convert.ToInt64(myReader["OnlinePayment_Branch_Ref"]);
                    _Customer_Ref = Convert.ToInt64(myReader["OnlinePayment_Customer_Ref"]);
                    _Company_Ref = Convert.ToInt64(myReader["Branch_Company_Ref"]);
                    _Gateway_Ref = Convert.ToInt64(myReader["OnlinePayment_Gateway_Ref"]);

                    DateTime _orderdate = Convert.ToDateTime(myReader["OnlinePayment_Date"]);
                    _Price = Convert.ToDecimal(myReader["OnlinePayment_Price"]);
                    string _token = Convert.ToString(myReader["OnlinePayment_Token"]);

                    // An empty stored token is rejected even when the returned one is also empty,
                    // so a row without a token can never be verified; otherwise the ordinal
                    // comparison must match exactly.
                    if (string.IsNullOrEmpty(_token) || !string.Equals(_token, pResult.Token, StringComparison.Ordinal))
                    {
                        // Closed explicitly before returning; the finally block closes the
                        // connection again, and Close on an already closed SqlConnection does
                        // nothing.
                        myReader.Close();
                        myConnection.Close();

                        ViewBag.Message = "خطایی رخ داده است و عملیات برگشت وجه رخ خواهد داد";
                        ViewBag.SpanColor = "color-danger";
                        ViewBag.CardColor = "card-danger";
                        ViewBag.Icon = "fa-close";

                        return View("~/Views/Apps/Callback.cshtml");
                    }

                    var tblDetail = QuameTia.Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(Convert.ToInt64(id));

                    myReader.Close();
                    QuameTia.MyWebSite.GetCompanyMoneyUnit(_Company_Ref);


                }
                else
                {
                    ViewBag.Message = "اطلاعات این سفارش ناقص می باشد";
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";

                    return View("~/Views/Apps/Callback.cshtml");
                }


                myConnection.Close();
            }
            catch (SqlException sqlEx)
            {
                ViewBag.Message = "خطاي پايگاه داده: " + sqlEx.Message;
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
                myConnection.Close();
            }

            #region Gateway Properies
            MelliPaymentRequest pr = new MelliPaymentRequest();
            string gatewayProperties = QuameTia.Payment.GetGatewayProp(_Gateway_Ref);
            // Settings are '%'-separated name=value segments. MerchantId and TerminalId take the
            // text after the last '=', while MerchantKey takes everything after the first '=' so
            // that Base64 '=' padding survives. For example, 'MerchantKey=abcd==' gives 'abcd==',
            // where the last-'=' rule would give an empty string.
            foreach (var item in gatewayProperties.Split(new char[] { '%' }))
            {
                if (item.IndexOf("MerchantID") >= 0)
                    pr.MerchantId = item.Substring(item.LastIndexOf('=') + 1);
                if (item.IndexOf("TerminalID") >= 0)
                    pr.TerminalId = item.Substring(item.LastIndexOf('=') + 1);
                if (item.IndexOf("MerchantKey") >= 0)
                    pr.MerchantKey = item.Substring(item.IndexOf('=') + 1);
            }
            #endregion

            #region Melli Verify
            // SignData is the token's UTF-8 bytes, encrypted with Triple DES in ECB mode with
            // PKCS7 padding under the Base64-decoded MerchantKey, then Base64-encoded. ECB ignores
            // the zero IV. A 20-byte token pads to 24 bytes (three 8-byte blocks), giving 32
            // Base64 characters. The decoded key must be 16 or 24 bytes, or creating the encryptor
            // throws.
            SymmetricAlgorithm sa = SymmetricAlgorithm.Create("TripleDes");
            sa.Mode = CipherMode.ECB;
            sa.Padding = PaddingMode.PKCS7;
            string signData = Convert.ToBase64String(sa.CreateEncryptor(Convert.FromBase64String(pr.MerchantKey), new byte[8]).TransformFinalBlock(contents, 0, contents.Length));
            MelliBeforeVerify bv = new MelliBeforeVerify();
            bv.Token = pResult.Token;
            bv.SignData = signData;

            // The verify call posts JSON holding Token and SignData to the Advice/Verify path
            // under MelliPayment.SadadSite; it and the reply handling lie outside the earlier try
            // block, so the catch blocks above do not cover them.
            string srvUrl = string.Format("{0}/api/v0/Advice/Verify", MelliPayment.SadadSite);
            string inputJSON = Newtonsoft.Json.JsonConvert.SerializeObject(bv);
            var webRequest = (HttpWebRequest)WebRequest.Create(srvUrl);
            webRequest.ContentType = "application/json; charset=utf-8";
            webRequest.Method = "POST";
            // Disposing the writer closes the request stream, which completes the body before
            // GetResponse is called.
            using (var streamWriter = new StreamWriter(webRequest.GetRequestStream()))
            {
                streamWriter.Write(inputJSON);
                streamWriter.Flush();
            }

            string _Description = "";
            using (var streamReader = new StreamReader(webRequest.GetResponse().GetResponseStream()))
            {
                string _verifyData = streamReader.ReadToEnd();

                var outputVerifyData = Newtonsoft.Json.JsonConvert.DeserializeObject<VerifyResultData>(_verifyData);

                if (outputVerifyData != null)
                {
                    // "0" is the only success code checked; any other ResCode shows the reply's
                    // own Description.
                    if (outputVerifyData.ResCode == "0")
                    {
                        // The retrieval reference number from the verify reply, not a
                        // caller-supplied value, becomes the bank reference on both the payment
                        // row and the credit entry.
                        if (QuameTia.Payment.UpdateOnlinePayment(Convert.ToInt64(id), true, outputVerifyData.RetrivalRefNo))
                        {
                            ViewBag.OrderID = id;
                            ViewBag.BankRef = outputVerifyData.RetrivalRefNo;
                            // The credit insert runs only after the row update succeeds, and it
                            // counts as done when it returns more than zero.
                            if (QuameTia.Payment.InsertCachAndCredit(_Company_Ref, _Branch_Ref, _Department_Ref, _Term_Ref, _Customer_Ref, outputVerifyData.RetrivalRefNo, _Price, _Gateway_Ref, Convert.ToInt64(id)) > 0)
                            {
                                // N0 formats the price with group separators and no decimals; for
                                // example, 1500000 becomes 1,500,000 under an English culture.
                                _Description = "پرداخت شما با موفقیت انجام شد و مبلغ " + _Price.ToString("N0") + " " + QuameTia.MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد. شماره پیگیری:" + outputVerifyData.RetrivalRefNo + "<br />";
                                ViewBag.Message = _Description;
                                ViewBag.SpanColor = "color-success";
                                ViewBag.CardColor = "card-success";
                                ViewBag.Icon = "fa-check";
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
                        ViewBag.Message = outputVerifyData.Description;
                        ViewBag.SpanColor = "color-danger";
                        ViewBag.CardColor = "card-danger";
                        ViewBag.Icon = "fa-close";
                    }
                }
                else
                {
                    // A reply that deserializes to null is treated as a registration failure.
                    ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است";
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
                }
            }
            #endregion

            // All verify outcomes fall through to the same view, told apart only by the ViewBag
            // values.
            return View("~/Views/Apps/Callback.cshtml");
        }
    }
}
