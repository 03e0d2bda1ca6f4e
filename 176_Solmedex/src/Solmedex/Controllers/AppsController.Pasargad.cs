/*
 * Handles the Pasargad bank's return to the site. It loads the stored online payment named by the
 * iN query value, then reads the terminal code, merchant code and private key from that payment's
 * gateway settings, and parses the XML text returned by ReadPaymentResult. When the XML reports
 * success and VerifyPayment agrees, the payment is marked paid with the bank's reference number
 * and the customer is credited with the stored price. Every outcome renders the shared Callback
 * view, and ViewBag carries the message, colors and icon.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Mvc;
using System.Xml;
using ZarinPal;
using Solmedex.Models;
using System.Data.SqlClient;
using System.Web.Configuration;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using System.Web.Security;
using BotDetect.Web.Mvc;
using System.Web.UI;

namespace Solmedex.Controllers
{
    public partial class AppsController : Controller
    {
        public ActionResult Pasargad()
        {
            // Failure styling is set first, so any return that does not reset it shows the error
            // look; only a completed credit switches it to success.
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";

            // iN is the payment id used for the lookup, the mark-paid call and the credit, while
            // iD goes only to VerifyPayment.
            string iN = Request.QueryString["iN"];//پاسارگاد
            string iD = Request.QueryString["iD"];//پاسارگاد
            string tref = Request.QueryString["tref"];



            Int64 OnlinePayment_Branch_Ref = 0;
            Int64 OnlinePayment_Customer_Ref = 0;
            Int64 Branch_Company_Ref = 0;
            Int64 OnlinePayment_Gateway_Ref = 0;
            Int64? OnlinePayment_Department_Ref = null;
            Int64? OnlinePayment_Term_Ref = null;
            DateTime OnlinePayment_Date;
            Decimal OnlinePayment_Price;
            string OnlinePayment_Token;

            string MoneyUnit;

            string StoreMessage = "";


            using (SqlConnection cn = new SqlConnection(WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
            {
                SqlCommand cmd = new SqlCommand("Portal_SelectOnlinePayment", cn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;

                #region Add Parameters

                cmd.Parameters.AddWithValue("@OnlinePayment_ID", iN);

                #endregion

                #region Run Query
                try
                {
                    cn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();
                    // Department and term are optional and stay null on DBNull. The branch,
                    // customer, company and gateway columns are required, because Convert throws
                    // on DBNull and the generic catch then shows ex.Message.
                    if (dr.Read())
                    {
                        if (dr["OnlinePayment_Department_Ref"] != DBNull.Value)
                            OnlinePayment_Department_Ref = Convert.ToInt64(dr["OnlinePayment_Department_Ref"]);
                        if (dr["OnlinePayment_Term_Ref"] != DBNull.Value)
                            OnlinePayment_Term_Ref = Convert.ToInt64(dr["OnlinePayment_Term_Ref"]);
                        OnlinePayment_Branch_Ref = Convert.ToInt64(dr["OnlinePayment_Branch_Ref"]);
                        OnlinePayment_Customer_Ref = Convert.ToInt64(dr["OnlinePayment_Customer_Ref"]);
                        Branch_Company_Ref = Convert.ToInt64(dr["Branch_Company_Ref"]);
                        OnlinePayment_Gateway_Ref = Convert.ToInt64(dr["OnlinePayment_Gateway_Ref"]);
                        OnlinePayment_Date = Convert.ToDateTime(dr["OnlinePayment_Date"]);
                        OnlinePayment_Price = Convert.ToDecimal(dr["OnlinePayment_Price"]);
                        OnlinePayment_Token = Convert.ToString(dr["OnlinePayment_Token"]);

                        // The reader is closed before the money-unit lookup. The connection is
                        // disposed when the using block ends, which also covers the early returns,
                        // since there is no finally here.
                        dr.Close();

                        MoneyUnit = QuameTia.MyWebSite.GetCompanyMoneyUnit(Branch_Company_Ref).ToString();
                    }
                    else
                    {
                        ViewBag.Message = "اطلاعات این سفارش ناقص می باشد";

                        ViewBag.SpanColor = "color-danger";
                        ViewBag.CardColor = "card-danger";
                        ViewBag.Icon = "fa-close";

                        return View("~/Views/Apps/Callback.cshtml");
                    }

                    cn.Close();
                }
                catch (SqlException ExSql)
                {
                    ViewBag.Message = "خطاي پايگاه داده: " + ExSql.Message;

                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";

                    return View("~/Views/Apps/Callback.cshtml");
                }
                catch (Exception exc)
                {
                    ViewBag.Message = exc.Message;

                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";

                    return View("~/Views/Apps/Callback.cshtml");
                }
                #endregion
            }

            // Each of these stays an empty string when no gateway setting names it.
            string TerminalCode = "";
            string MerchantCode = "";
            string PrivateKey = "";

            char[] sep = new char[1];
            sep[0] = '%';
            // Settings arrive as '%'-separated key=value entries. The two codes keep the text
            // after the last '=', but PrivateKey keeps everything after the first '=', so any '='
            // inside the key itself survives. Matching is a substring test, and a later matching
            // entry overwrites an earlier one.
            string[] strKeys = QuameTia.Payment.GetGatewayProp(OnlinePayment_Gateway_Ref).Split(sep);
            foreach (string strKey in strKeys)
            {
                if (strKey.IndexOf("TerminalCode") >= 0)
                {
                    TerminalCode = strKey.Substring(strKey.LastIndexOf('=') + 1);
                }
                if (strKey.IndexOf("MerchantCode") >= 0)
                {
                    MerchantCode = strKey.Substring(strKey.LastIndexOf('=') + 1);
                }
                if (strKey.IndexOf("PrivateKey") >= 0)
                {
                    PrivateKey = strKey.Substring(strKey.IndexOf('=') + 1);
                }
            }

            string result;
            result = ReadPaymentResult();

            // An empty result counts as a failed transaction, and nothing is parsed or sent to
            // VerifyPayment.
            if (result == "")
            {
                ViewBag.Message = "متاسفانه تراکنش انجام نشد";

                ViewBag.SpanColor = "color-danger";
                ViewBag.CardColor = "card-danger";
                ViewBag.Icon = "fa-close";
                return View("~/Views/Apps/Callback.cshtml");
            }

            XmlDocument XmlDoc = new XmlDocument();
            // A null resolver stops the parser from fetching external entities or DTDs referenced
            // by the response text. Malformed XML still makes LoadXml throw, and nothing here
            // catches it.
            XmlDoc.XmlResolver = null;
            XmlDoc.LoadXml(result);
            // The // path takes the first element of that name at any depth and returns null when
            // there is none. The response must therefore contain result and referenceNumber
            // elements for the code below to run.
            XmlElement XmlResult = (XmlElement)XmlDoc.SelectSingleNode("//result");
            XmlElement XmlTraceNumber = (XmlElement)XmlDoc.SelectSingleNode("//traceNumber");
            XmlElement XmlReferenceNumber = (XmlElement)XmlDoc.SelectSingleNode("//referenceNumber");


            // Convert.ToBoolean accepts only True or False text, in any case. Because of &&,
            // VerifyPayment runs only after the bank's XML reports success, and it receives the
            // price stored in the database rather than an amount from the bank.
            if (Convert.ToBoolean(XmlResult.InnerText) && VerifyPayment(iN.ToString(), iD, PrivateKey, MerchantCode, TerminalCode, OnlinePayment_Price))
            {
                string BankRef = XmlReferenceNumber.InnerText;


                // The payment is recorded as paid before the credit is added. If
                // InsertCachAndCredit then returns zero or less, the payment stays marked paid and
                // only the error message is shown.
                if (QuameTia.Payment.UpdateOnlinePayment(Convert.ToInt64(iN), true, BankRef))
                {
                    ViewBag.OrderID = iN.ToString();
                    ViewBag.BankRef = BankRef;

                    // The credit amount is OnlinePayment_Price from the database row, and the
                    // bank's referenceNumber serves as both the paid marker's reference and the
                    // credit's reference.
                    if (QuameTia.Payment.InsertCachAndCredit(
                        Branch_Company_Ref, //company
                        OnlinePayment_Branch_Ref, //branch
                        OnlinePayment_Department_Ref, //department
                        OnlinePayment_Term_Ref, //term
                        OnlinePayment_Customer_Ref, //customer
                        BankRef, //ref
                        OnlinePayment_Price, //price
                        OnlinePayment_Gateway_Ref, //gateway
                        Convert.ToInt64(iN) //onlinePayment
                        ) > 0)
                    {
                        // N0 drops decimals and groups thousands by the current culture, so a
                        // price of 1250000 shows as 1,250,000 under an English culture.
                        StoreMessage = "پرداخت شما با موفقیت انجام شد و مبلغ " + OnlinePayment_Price.ToString("N0") + " " + QuameTia.MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد. شماره پیگیری:" + BankRef + "<br />";



                        ViewBag.SpanColor = "color-success";
                        ViewBag.CardColor = "card-success";
                        ViewBag.Icon = "fa-check";

                        ViewBag.Message = StoreMessage;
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
                ViewBag.Message = "متاسفانه پرداخت انجام نشده است";

                ViewBag.SpanColor = "color-danger";
                ViewBag.CardColor = "card-danger";
                ViewBag.Icon = "fa-close";
            }
            return View("~/Views/Apps/Callback.cshtml");
        }
    }
}
