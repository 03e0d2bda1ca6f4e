/*
 * Handles the Sepehr gateway's return for a student payment. It reads the trace number, invoice
 * id, response code and digital receipt from the request, and loads the stored payment and its
 * details by invoice id. A response code of "0" sends the digital receipt and terminal ID to the
 * gateway's Advice operation, and the payment is accepted only when the reply is OK and its
 * ReturnId equals the expected amount. Other codes set a cancel or timeout message. On acceptance
 * the record is marked paid with the trace number, credit is inserted and UpdateData extends the
 * message. Every path ends on the shared Callback view.
 */
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public partial class StudentPaymentController : Controller
    {
        #region متدهای درگاه سپهر

        /// <summary>
        /// Sepehr return action; it carries no Authorize attribute of its own.
        /// </summary>
        public ActionResult Sepehr()
        {
            // These danger styles are the defaults for any path that does not set its own.
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";
            string _Message = "";
            try
            {
                // The IDs stay 0 unless the decrypted portal cookie holds numeric values.
                long _CustomerID = 0;
                long _BranchID = 0;
                long _CompanyID = 0;

                #region گرفتن اطلاعات سطح دسترس
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie _Cookie = (CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]));
                    if (!string.IsNullOrEmpty(_Cookie["Customer_ID"]))
                    {
                        _CustomerID = long.Parse(_Cookie["Customer_ID"]);
                    }

                    if (!string.IsNullOrEmpty(_Cookie["Branch_ID"]))
                    {
                        _BranchID = long.Parse(_Cookie["Branch_ID"]);
                    }

                    if (!string.IsNullOrEmpty(_Cookie["Company_ID"]))
                    {
                        _CompanyID = long.Parse(_Cookie["Company_ID"]);
                    }
                }
                #endregion

                QuameTia.MyWebSite.GetCompanyMoneyUnit(_CompanyID);
                // Request.Params searches the query string, form, cookies and server variables, so
                // these values may arrive either by GET or by POST.
                string _traceNumber = Request.Params["tracenumber"];
                string _invoiceid = Request.Params["invoiceid"];
                string _respcode = Request.Params["respcode"];
                string _digitalreceipt = Request.Params["digitalreceipt"];
                // long.Parse throws on a missing or non-numeric invoiceid, and the catch block
                // below handles it.
                QuameTia.Csh_OnlinePayment _Row = QuameTia.Csh_OnlinePayment.Portal_SelectOnlinePayment(long.Parse(_invoiceid));
                List<QuameTia.Csh_OnlinePaymentDtl> _Dtls = QuameTia.Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(long.Parse(_invoiceid));

                string _TerminalID = "";
                // The terminal ID is the text after the last '=' in the piece that contains
                // "TerminalID". It stays empty when no piece matches.
                string[] PropPairs = QuameTia.Payment.GetGatewayProp(_Row.OnlinePayment_Gateway_Ref).Split('%');
                foreach (string PropPair in PropPairs)
                {
                    if (PropPair.IndexOf("TerminalID") >= 0)
                    {
                        _TerminalID = PropPair.Substring(PropPair.LastIndexOf('=') + 1);
                    }
                }
                // IsError starts true, so any response code outside "0", "-1" and "-2" stays an
                // error with an empty message.
                bool IsError = true;
                string _ErrorMessage = string.Empty;
                switch (_respcode)
                {
                    case "0":
                        SepehrIPG.FunctionRequest _Request = new SepehrIPG.FunctionRequest();
                        _Request.DigitalReceipt = _digitalreceipt;
                        // An empty or non-numeric terminal ID makes long.Parse throw here, before
                        // the gateway is contacted.
                        _Request.Tid = long.Parse(_TerminalID);
                        SepehrIPG.IpgClient _Client = new SepehrIPG.IpgClient();
                        // Advice is the call that confirms the payment to the gateway, identified
                        // by its digital receipt and terminal ID.
                        SepehrIPG.FunctionResponse _Result = _Client.Advice(_Request);
                        // ReturnId must equal the stored price, first multiplied by ten when
                        // MoneyUnit is 1. For example, a price of 5000 with MoneyUnit 1 must match
                        // "50000", and otherwise "5000". Any status other than OK, NOK or
                        // DUPLICATE leaves IsError true with an empty message.
                        if (_Result.Status.ToUpper() == "OK" && _Result.ReturnId == Convert.ToInt64(QuameTia.MyWebSite.MoneyUnit == 1 ? _Row.OnlinePayment_Price * 10 : _Row.OnlinePayment_Price).ToString())
                        {
                            IsError = false;
                            _ErrorMessage = _Result.Message;
                        }
                        else if (_Result.Status.ToUpper() == "NOK")
                        {
                            IsError = true;
                            _ErrorMessage = _Result.Message;
                        }
                        else if (_Result.Status.ToUpper() == "DUPLICATE")
                        {
                            IsError = true;
                            _ErrorMessage = _Result.Message;
                        }
                        break;
                    case "-1":
                        // Code "-1" is a cancellation by the payer, and "-2" a timeout; neither
                        // one calls the gateway.
                        IsError = true;
                        _ErrorMessage = "شما از پرداخت انصراف داديد";
                        break;
                    case "-2":
                        IsError = true;
                        _ErrorMessage = "زمان لازم براي پرداخت شما به اتمام رسيد لطفا مجدد سعي نماييد";
                        break;
                }

                // On success, the payment is marked paid before credit is inserted, so a failed
                // update never credits the student.
                if (IsError == false)
                {
                    //Update Sanad
                    if (QuameTia.Payment.UpdateOnlinePayment(Convert.ToInt64(_invoiceid), true, _traceNumber) == true)
                    {
                        ViewBag.OrderID = _invoiceid;
                        ViewBag.ReferenceID = _traceNumber;
                        // A returned ID above zero means the cash and credit entry was stored. The
                        // trace number serves as its reference.
                        if (QuameTia.Payment.InsertCachAndCredit(_CompanyID, _BranchID, _Row.OnlinePayment_Department_Ref, _Row.OnlinePayment_Term_Ref, _CustomerID, _traceNumber, _Row.OnlinePayment_Price, _Row.OnlinePayment_Gateway_Ref, Convert.ToInt64(_invoiceid)) > 0)
                        {
                            _Message = "پرداخت شما با موفقیت انجام شد و مبلغ " + QuameTia.GlobalFunctions.GetStringMoney(_Row.OnlinePayment_Price) + " " + QuameTia.MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد<br />" + "شماره پیگیری:" + _traceNumber + "<br />";
                            // UpdateData takes the message by ref and may append to it before it
                            // is shown.
                            UpdateData(_Dtls, _Row.OnlinePayment_Price, ref _Message);
                            ViewBag.Message = _Message;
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
                        ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است";
                        ViewBag.SpanColor = "color-danger";
                        ViewBag.CardColor = "card-danger";
                        ViewBag.Icon = "fa-close";
                        return View("~/Views/Student/Payment/Callback.cshtml");
                    }
                }
                else
                {
                    //Error
                    ViewBag.Message = _ErrorMessage;
                    // Gateway-reported errors are shown with warning styling and a check icon
                    // rather than the danger defaults.
                    ViewBag.SpanColor = "color-warning";
                    ViewBag.CardColor = "card-warning";
                    ViewBag.Icon = "fa-check";
                }

            }
            catch (Exception ex)
            {
                // Parse failures and service errors land here. Their text goes to TempData, and
                // the final Callback view is rendered.
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Student/Payment/Callback.cshtml");
        }

        #endregion متدهای درگاه سپهر
    }
};
