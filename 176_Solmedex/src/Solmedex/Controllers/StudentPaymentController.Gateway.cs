/*
 * Starts an online payment for one or more items a logged-in student owes and hands the student
 * off to the bank gateway chosen for their branch. Gateway reads customer, branch and company IDs
 * from the encrypted portal cookie, checks the amounts, and for some item types works out a
 * department and term. It then records an online payment with one detail row per item before
 * contacting any gateway, so every branch can use the new payment ID as its order number. The
 * stored gateway type picks exactly one branch. That branch reads its settings from a
 * '%'-separated property string and either posts a form, redirects to the gateway's page, or falls
 * back to returnUrl with an error in TempData.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Web.Mvc;
using QuameTia;
using ZarinPal;
using System.Web.Configuration;
using System.Configuration;
using System.Net;
using Solmedex.Controllers;
using Solmedex.SepehrToken;
using Solmedex.Saderat_GetToken;
using Solmedex.ParsianSale;
using System.Net.Security;
using Newtonsoft.Json;

namespace Solmedex.Controllers
{
    public partial class StudentPaymentController : Controller
    {
        #region پرداخت آنلاین
        /// <summary>
        /// ID is a comma-separated list of item IDs, all of the kind named by typ. GatewayID
        /// selects a stored gateway whose type number decides the branch below. UserAmount, not
        /// Amount, is the sum that is recorded and sent; Amount only guards against a zero total.
        /// PayType is passed on only by the token-based branches (types 4 and 7) and the type 11
        /// branch.
        /// </summary>
        [Authorize(Roles = "Student")]
        public RedirectResult  Gateway(string ID = "0", string GatewayID = "0", string typ = "", string Amount = "0", string ForceSalary = "0",
            string UserAmount = "0",string PayType="", string returnUrl = "")
        {
            // Only a local returnUrl is followed. Anything else falls back to the result page,
            // which is also where every error exit below lands.
            if (!Url.IsLocalUrl(returnUrl))
            {
                returnUrl = "/Student/Payment/Result";
            }

            try
            {
                // Each ID stays 0 when the cookie is absent or one of its keys is empty, and the
                // lookups below then run for 0.
                long CustomerId = 0;
                long BranchId = 0;
                long CompanyId = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    // A key holding non-numeric text makes long.Parse throw, and the outer catch
                    // reports the message.
                    var _cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(_cookie["Customer_ID"]))
                    {
                        CustomerId = long.Parse(_cookie["Customer_ID"]);
                    }
                    if (!string.IsNullOrEmpty(_cookie["Branch_ID"]))
                    {
                        BranchId = long.Parse(_cookie["Branch_ID"]);
                    }
                    if (!string.IsNullOrEmpty(_cookie["Company_ID"]))
                    {
                        CompanyId=long.Parse(_cookie["Company_ID"]);
                    }
                }

                // Sets MyWebSite.MoneyUnit, which decides below whether each branch scales the
                // amount before sending it.
                MyWebSite.GetCompanyMoneyUnit(CompanyId);
               // Convert.ToDecimal throws on non-numeric text for Amount or ForceSalary, and the
               // outer catch reports it.
               decimal Amt = Convert.ToDecimal(Amount);
                decimal fSalary=Convert.ToDecimal(ForceSalary);
                decimal usAmount ;
                // The zero check on Amount runs first, so a zero Amount wins even when UserAmount
                // is also unreadable.
                if(Amt==0)
                {
                    TempData["Error"] = "مبلغ 0 می باشد";

                    return Redirect(returnUrl);
                }
                typ = typ.ToLower();
                if (decimal.TryParse(UserAmount, out usAmount) == false)
                {
                    TempData["Error"] = "لطفاً مبلغ را تصحیح نمایید";
                    return Redirect(returnUrl);
                }
                else if (usAmount < fSalary)
                {
                    TempData["Error"] = "مبلغ وارد شده کمتر از حداقل پرداخت است!" ;
                    return Redirect(returnUrl);
                }
                // Both comparisons are evaluated, and either an empty or a "0" GatewayID stops the
                // request before anything is written.
                if (GatewayID == "" | GatewayID == "0")
                {
                    TempData["Error"] = "لطفا درگاه بانکی را انتخاب نمایید";
                    return Redirect(returnUrl);
                }

                // The returned type number is fixed for the rest of the method, so at most one of
                // the if blocks further down runs.
                long GatewayTyp = QuameTia.Payment.GetGatewayType(Convert.ToInt64(GatewayID));

                long OnlinePaymentID = 0;
                // Department and term stay null for cert and credit items, and for any typ outside
                // the switch.
                long? DepartmentID = null;
                long? TermID = null;
                string[] IDs = ID.Split(',');
                string UpType = "";
                switch (typ)
                {
                    case "reg":
                        UpType = "Edu_Registration";

                        //گرفتن ترم و گروه
                        foreach (string s in IDs)
                        {
                            // Every registration in the list is checked, and a single full class
                            // refuses the whole request before any payment record exists.
                            var item = Registration.SelectRegistration(long.Parse(s));

                            var _class = Classes.SelectClasses(item.Registration_Class_Ref);
                            // A class counts as full when its registered count has reached its
                            // capacity. For example, capacity 20 with 20 registered refuses a
                            // registration whose Registration_Ok is false, but lets through one
                            // already marked OK.
                            if (_class.RegisteredStudentsCount >= _class.Class_Capacity && item.Registration_Ok == false)
                            {
                                TempData["Error"] =
                                    "ظرفیت کلاس با کد " + _class.Class_ID + " تکمیل شده است و ثبت نام جدید قابل انجام نیست.";
                                return Redirect(returnUrl);
                            }
                            else
                            {
                                // Assigned on each pass, so the department and term of the last
                                // listed registration are the ones recorded.
                                DepartmentID = _class.Class_Department_Ref;
                                TermID = _class.Class_Term_Ref;
                            }
                        }
                        break;
                    case "due":
                        UpType = "Csh_PaymentDue";

                        //گرفتن ترم و گروه
                        if (ID.Length > 0)
                        {
                            // Only the first ID in the list is used to find the department and
                            // term.
                            var item = Csh_PaymentDue.SelectCsh_PaymentDue(long.Parse(IDs[0]));
                            long _id;
                            // A payment due with no linked registration looks up registration 0
                            // instead.
                            if (item.PaymentDue_Registration_Ref != null)
                            {
                                _id = item.PaymentDue_Registration_Ref.Value;
                            }
                            else
                            {
                                _id = 0;
                            }

                            var reg = Registration.SelectRegistration(_id);
                            DepartmentID = reg.Class_Department_Ref;
                            TermID = reg.Class_Term_Ref;
                        }
                        break;
                    case "exam":
                        UpType = "Edu_FreeExamDtl";

                        //گرفتن ترم و گروه
                        if (ID.Length > 0)
                        {
                            // The free exam detail leads to its exam, and the exam supplies the
                            // department and term. Only the first ID is used.
                            var dtl = FreeExamDetails.SelectFreeExamDetails(long.Parse(IDs[0]));
                            var item = FreeExams.SelectFreeExams(dtl.FreeExamDtl_FreeExam_Ref);
                            DepartmentID = item.FreeExam_Department_Ref;
                            TermID = item.FreeExam_Term_Ref;
                        }
                        break;
                    case "wait":
                        UpType = "Edu_WaitingList";

                        //گرفتن ترم و گروه
                        if (ID.Length > 0)
                        {
                            // Only the first listed waiting-list entry supplies the department and
                            // term.
                            var item = WaitingList.SelectWaitingList(long.Parse(IDs[0]));
                            DepartmentID = item.WaitingList_Department_Ref;
                            TermID = item.WaitingList_Term_Ref;
                        }
                        break;
                    case "cert":
                        UpType = "Edu_CertificateRequest";
                        break;
                    case "credit":

                        UpType = "Csh_Credit";
                        break;

                }

                //گرفتن ترم و گروه
                if (DepartmentID == 0)
                {
                    // A stored 0 becomes null, so the payment record gets no department or term
                    // rather than a reference to ID 0. A null value compares unequal to 0 and
                    // stays null.
                    DepartmentID = null;
                }

                if (TermID == 0)
                {
                    TermID = null;
                }

                string _CallBackUrl = Request.Url.GetLeftPart(UriPartial.Authority);

                    if (WebConfigurationManager.AppSettings["CallBackUrl"] != null)
                    {
                        _CallBackUrl = WebConfigurationManager.AppSettings["CallBackUrl"];
                    }

                //ثبت سند مالی
                try
                {
                    // The payment header is written with the student's amount before any gateway
                    // is contacted. Its ID becomes the order or invoice number sent to every
                    // gateway and appears in their return addresses.
                    OnlinePaymentID = QuameTia.Payment.InsertOnlinePayment(BranchId, CustomerId, Convert.ToInt64(GatewayID), usAmount, DepartmentID,
                        TermID);

                    // An ID of 0 means no row was created, so the request stops before any detail
                    // rows are written.
                    if (OnlinePaymentID == 0)
                    {
                        TempData["Error"] = "متاسفانه خطایی رخ داده است";
                        return Redirect(returnUrl);
                    }

                    //ثبت آیتمهای پرداختی
                    foreach (string _id in IDs)
                    {
                        // One detail row per listed item, each starting as not OK and tagged with
                        // the table chosen from typ. An empty UpType is stored as is when typ was
                        // not recognised.
                        Csh_OnlinePaymentDtl item = new Csh_OnlinePaymentDtl();
                        item.OnlinePaymentDtl_ID = 0;
                        item.OnlinePaymentDtl_ItemID = Convert.ToInt64(_id);
                        item.OnlinePaymentDtl_OK = false;
                        item.OnlinePaymentDtl_OnlinePayment_Ref = OnlinePaymentID;
                        item.OnlinePaymentDtl_TableName = UpType;
                        // A non-numeric piece of ID throws inside this loop. The catch below then
                        // shows a general error, and any rows written before the failure stay in
                        // place.
                        Csh_OnlinePaymentDtl.InsertCsh_OnlinePaymentDtl(ref item);
                    }
                }
                catch
                {
                    // The exception text is not shown here, only a general message.
                    TempData["Error"] = "متاسفانه خطایی رخ داده است";
                    return Redirect(returnUrl);
                }

                //ملت
                if (GatewayTyp == 1)
                {
                    // When MoneyUnit is 1, the amount is multiplied by ten before it is sent, for
                    // example 25,000 becomes 250,000. The same step opens most branches below.
                    if (MyWebSite.MoneyUnit == 1)
                        usAmount *= 10;
                    string _TerminalId = "";
                    string _UserName = "";
                    string _Password = "";

                    // Each '%'-separated piece is matched by the key name it contains, and the
                    // value is the text after its last '='. For example, a piece "TerminalID=123"
                    // yields "123". A key that is missing leaves its value empty.
                    string[] Params = QuameTia.Payment.GetGatewayProp(long.Parse(GatewayID)).Split('%');
                    foreach (string _param in Params)
                    {
                        if (_param.IndexOf("TerminalID") >= 0) _TerminalId = _param.Substring(_param.LastIndexOf('=') + 1);
                        if (_param.IndexOf("Username") >= 0) _UserName = _param.Substring(_param.LastIndexOf('=') + 1);
                        if (_param.IndexOf("Password") >= 0) _Password = _param.Substring(_param.LastIndexOf('=') + 1);
                    }

                    try
                    {
                        MellatPayment cls = new MellatPayment();

                        string strDate = cls.SetDefaultDate();
                        string strTime = cls.SetDefaultTime();

                        BypassCertificateError();

                        Solmedex.BankMellat.PaymentGatewayClient PGWC = new Solmedex.BankMellat.PaymentGatewayClient();

                        // The reply is a comma-separated string. Its first field is a result code
                        // and, on success, its second field is the reference ID. The callback
                        // carries the online payment ID as OrderID.
                        string[] RefID = PGWC.bpPayRequest(long.Parse(_TerminalId), _UserName, _Password, OnlinePaymentID,
                            Convert.ToInt64(usAmount), strDate, strTime, "",
                            _CallBackUrl + "/Student/Payment/Mellat?OrderID=" + OnlinePaymentID.ToString(), 0).Split(',');

                        // Code "0" means success. The reference ID is then posted to the gateway
                        // site in a form named formMellat.
                        if (RefID[0] == "0")
                        {
                            DataPost form = new DataPost();
                            form.Url = MellatPayment.PgwSite;
                            form.FormName = "formMellat";
                            form.Method = "post";

                            form.AddKey("RefId", RefID[1]);

                            // No return follows Post, so control goes on to the final
                            // Redirect(returnUrl) at the end of the method.
                            form.Post();
                        }
                        else
                        {
                            // Any other code is turned into a message by RetMellatErrorMessage,
                            // and no form is posted.
                            TempData["Error"] = "خطا : " + cls.RetMellatErrorMessage(RefID[0]);
                            return Redirect(returnUrl);
                        }
                    }
                    catch (Exception ex)
                    {
                        TempData["Error"] = "Error: " + ex.Message;
                        return Redirect(returnUrl);
                    }
                }

                //سامان
                if (GatewayTyp == 2)
                {
                   
		                if (MyWebSite.MoneyUnit == 1)
                        usAmount *= 10;
                    string _MerchantID = "";

                    string[] Params = QuameTia.Payment.GetGatewayProp(long.Parse(GatewayID)).Split('%');
                    foreach (string _param in Params)
                    {
                        if (_param.IndexOf("MerchantID") >= 0) _MerchantID = _param.Substring(_param.LastIndexOf('=') + 1);
                    }

                    try
                    {
                        BypassCertificateError();
                        // The form target comes from the PgwSEP app setting, not from the
                        // gateway's stored properties.
                        var _callbackUrl = ConfigurationManager.AppSettings["PgwSEP"];

                        DataPost form = new DataPost();
                        form.Url = _callbackUrl;
                        form.FormName = "formSaman";
                        form.Method = "post";

                        // ResNum carries the online payment ID so that the return to
                        // /Student/Payment/Saman can be matched to the record. The amount is sent
                        // as a whole number.
                        form.AddKey("Amount", Convert.ToInt64(usAmount).ToString());
                        form.AddKey("ResNum", OnlinePaymentID.ToString());
                        form.AddKey("MID", _MerchantID);
                        form.AddKey("RedirectURL", _CallBackUrl + "/Student/Payment/Saman");
                        form.Post();
                    }
                    catch (Exception ex)
                    {
                        TempData["Error"] = "Error: " + ex.Message;
                        return Redirect(returnUrl);
                    }
                }

                //پارسیان
                if (GatewayTyp == 3)
                {
                    if (MyWebSite.MoneyUnit == 1)
                        usAmount *= 10;
                    string _loginAccount = "";

                    string[] Params = QuameTia.Payment.GetGatewayProp(long.Parse(GatewayID)).Split('%');
                    foreach (string _param in Params)
                    {
                        if (_param.IndexOf("loginAccount") >= 0) _loginAccount = _param.Substring(_param.LastIndexOf('=') + 1);
                    }

                    try
                    {
                        short status = 0;
                        long request = 0;

                        // int.Parse reads the decimal's text, so an amount whose text holds a
                        // decimal point, for example from an entry of 25000.0, throws here and the
                        // catch reports it.
                        int paymentAmount = int.Parse(usAmount.ToString());
                        var callbackUrl = _CallBackUrl + "/Student/Payment/Parsian?OrderID=" + OnlinePaymentID;

                        SaleServiceSoapClient cSale = new SaleServiceSoapClient();

                        var data = new ClientSaleRequestData()
                        {
                            LoginAccount = _loginAccount,
                            CallBackUrl = callbackUrl,
                            Amount = paymentAmount,
                            OrderId = OnlinePaymentID,
                            AdditionalData = ""
                        };
                        // A null reply stops with its own message. Any non-zero Status is shown as
                        // a status code.
                        ClientPaymentResponseDataBase result = cSale.SalePaymentRequest(data);

                        if (result == null)
                        {
                            TempData["Error"] = "پاسخی دریافت نشد";
                            return Redirect(returnUrl);

                        }
                        status = result.Status;
                        // On status 0 the token is saved against the online payment before the
                        // student is sent on, so the return step can find it.
                        if (result.Status == 0)
                        {
                            request = result.Token;

                            QuameTia.Payment.UpdateOnlinePayment_Token(OnlinePaymentID, request.ToString());
                        }
                        else
                        {
                            TempData["Error"] = "Parsian PGW service call status code : " + result.Status;
                            return Redirect(returnUrl);
                        }

                        // A status of 0 with a token of 0 skips the redirect, and control reaches
                        // the final Redirect(returnUrl).
                        if (status == 0 && request != 0)
                        {
                            string redirectUrl = string.Format(ParsianPayment.ParsianIPGPageUrl, request);
                            return Redirect(redirectUrl);
                        }
                    }
                    catch (Exception ex)
                    {
                        TempData["Error"] = "ERROR : " + ex.Message;
                        return Redirect(returnUrl);
                    }
                }

                //صادرات
                if (GatewayTyp == 4)
                {
                   
		                if (MyWebSite.MoneyUnit == 1)
                        usAmount *= 10;
                    string _MerchantID = "";
                    string _SHA1 = "";
                    string callbackUrl = _CallBackUrl + "/Student/Payment/Saderat";

                    string[] Params = QuameTia.Payment.GetGatewayProp(long.Parse(GatewayID)).Split('%');
                    foreach (string _param in Params)
                    {
                        if (_param.IndexOf("MerchantID") >= 0) _MerchantID = _param.Substring(_param.LastIndexOf('=') + 1);
                        if (_param.IndexOf("SHA1") >= 0) _SHA1 = _param.Substring(_param.LastIndexOf('=') + 1);
                    }

                    try
                    {
                        TokensClient tc = new TokensClient();
                        // The token request carries the amount, merchant ID, order ID, callback
                        // address and PayType. The token it returns is posted, together with the
                        // merchant ID, to the gateway's page.
                        tokenResponse tr = tc.MakeToken(Convert.ToInt64(usAmount).ToString(), _MerchantID, OnlinePaymentID.ToString(), "", "",
                            callbackUrl,PayType);

                        DataPost form = new DataPost();
                        form.Url = SaderatPayment.PgwSAD;
                        form.FormName = "formSaderat";
                        form.Method = "post";

                        form.AddKey("token", tr.token);
                        form.AddKey("merchantId", _MerchantID);
                        form.Post();
                    }
                    catch (Exception ex)
                    {
                        TempData["Error"] = "Error: " + ex.Message;
                        return Redirect(returnUrl);
                    }
                }

                //زرین پال
                if (GatewayTyp == 5)
                {
                    // The customer record supplies the national code and names used in the payment
                    // description.
                    Pub_Customer Customer = Pub_Customer.SelectPub_Customer(string.Empty, CompanyId, CustomerId);

                    string _MerchantID = "";

                    string[] Params = QuameTia.Payment.GetGatewayProp(long.Parse(GatewayID)).Split('%');
                    foreach (string _param in Params)
                    {
                        if (_param.IndexOf("MerchantID") >= 0) _MerchantID = _param.Substring(_param.LastIndexOf('=') + 1);
                    }

                    try
                    {
                        // This ServicePointManager setting is process-wide and affects later HTTP
                        // requests in the application, not just this one.
                        ServicePointManager.Expect100Continue = false;

                        // Unlike the other branches, this amount is never multiplied. It is
                        // divided by ten when MoneyUnit equals the Riyal value, for example
                        // 250,000 becomes 25,000, and integer division drops any remainder.
                        int _Amt = Convert.ToInt32(usAmount);
                        if(MyWebSite.MoneyUnit==(int)MoneyUnitTypes.Riyal)
                        {
                       _Amt = Convert.ToInt32(usAmount)/10;
			
			}
			
                        ZarinPal.ZarinPal _zp = ZarinPal.ZarinPal.Get();

                        // The callback carries the online payment ID as OrderID. The description
                        // joins national code, first name and last name with spaces.
                        ZarinPal.PaymentRequest _PR = new ZarinPal.PaymentRequest(_MerchantID, _Amt, _CallBackUrl + "/Student/Payment/Zarin?OrderID=" + OnlinePaymentID.ToString(), Customer.Customer_NCode + " " + Customer.Customer_FName + " " + Customer.Customer_LName);
                        _zp.DisableSandboxMode();
                        ZarinPal.PaymentResponse _PRes = _zp.InvokePaymentRequest(_PR);
                        // Only status 100 sends the student to the returned payment URL. Any other
                        // status is turned into a message by Zarin.ZarinError.
                        if (_PRes.Status == 100)
                        {
                            return Redirect(_PRes.PaymentURL);
                        }
                        else
                        {
                            TempData["Error"] = "خطای پرداخت : " + global::Zarin.ZarinError(_PRes.Status);
                            return Redirect(returnUrl);
                        }
                    }
                    catch (Exception ex)
                    {
                        TempData["Error"] = "Error: " + ex.Message;
                        return Redirect(returnUrl);
                    }
                }

                //پاسارگاد
                if (GatewayTyp == 6)
                {
                    if (MyWebSite.MoneyUnit == 1)
                        usAmount *= 10;
                    string TerminalCode = "";
                    string MerchantCode = "";
                    string PrivateKey = "";
                    string redirectUrl = _CallBackUrl + "/Student/Payment/Pasargad";

                    string[] Params = QuameTia.Payment.GetGatewayProp(long.Parse(GatewayID)).Split('%');
                    foreach (string _param in Params)
                    {
                        if (_param.IndexOf("TerminalCode") >= 0) TerminalCode = _param.Substring(_param.LastIndexOf('=') + 1);
                        if (_param.IndexOf("MerchantCode") >= 0) MerchantCode = _param.Substring(_param.LastIndexOf('=') + 1);
                        // PrivateKey is cut at its first '=' rather than its last, so the key text
                        // after the key name is kept whole even when it contains '=' characters.
                        if (_param.IndexOf("PrivateKey") >= 0) PrivateKey = _param.Substring(_param.IndexOf('=') + 1);
                    }

                    try
                    {
                        // Both timestamps come from separate DateTime.Now calls in the same
                        // format. t fills the timeStamp field and timestamp the invoiceDate field.
                        string t = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                        string timestamp = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");

                        //pasargad api
                        var rsa =
                            new System.Security.Cryptography.RSACryptoServiceProvider();
                        rsa.FromXmlString(PrivateKey);

                        // The signed string joins merchant code, terminal code, order ID, invoice
                        // date, amount, redirect address, action code and timestamp, each wrapped
                        // by '#', in this order.
                        string invoice = "#" + MerchantCode + "#" + TerminalCode + "#" + OnlinePaymentID.ToString() + "#" +
                                         timestamp + "#" + Convert.ToInt64(usAmount).ToString() + "#" + redirectUrl + "#1003#" + t + "#";

                        // The invoice string's UTF-8 bytes are signed with the RSA key using
                        // SHA-1, and the signature is Base64 encoded.
                        string sign = Convert.ToBase64String(rsa.SignData(Encoding.UTF8.GetBytes(invoice),
                                new System.Security.Cryptography.SHA1CryptoServiceProvider()));

                        DataPost form = new DataPost();
                        form.Url = PasargadPayment.PepSite;
                        form.FormName = "formPasargad";
                        form.Method = "post";

                        // Each posted field repeats a value already joined into the signed invoice
                        // string, so any change to one must be made in both places.
                        form.AddKey("merchantCode", MerchantCode);
                        form.AddKey("terminalCode", TerminalCode);
                        form.AddKey("amount", Convert.ToInt64(usAmount).ToString());
                        form.AddKey("redirectAddress", redirectUrl);
                        form.AddKey("invoiceNumber", OnlinePaymentID.ToString());
                        form.AddKey("invoiceDate", timestamp);
                        form.AddKey("action", "1003");
                        form.AddKey("sign", sign);
                        form.AddKey("timeStamp", t);

                        form.Post();
                    }
                    catch (Exception ex)
                    {
                        TempData["Error"] = "Error: " + ex.Message;
                        return Redirect(returnUrl);
                    }
                }

                //تجارت
                if (GatewayTyp == 7)
                {
                   
		                if (MyWebSite.MoneyUnit == 1)
                        usAmount *= 10;
                    string _MerchantID = "";
                    string _SHA1 = "";
                    string callbackUrl = _CallBackUrl + "/Student/Payment/Tejarat";

                    string[] Params = QuameTia.Payment.GetGatewayProp(long.Parse(GatewayID)).Split('%');
                    foreach (string _param in Params)
                    {
                        if (_param.IndexOf("MerchantID") >= 0) _MerchantID = _param.Substring(_param.LastIndexOf('=') + 1);
                        if (_param.IndexOf("SHA1") >= 0) _SHA1 = _param.Substring(_param.LastIndexOf('=') + 1);
                    }

                    try
                    {
                        // This follows the same token request and post as the type 4 branch, but
                        // the form goes to TejaratPayment.TejaratSite.
                        TokensClient tc = new TokensClient();
                        tokenResponse tr = tc.MakeToken(Convert.ToInt64(usAmount).ToString(), _MerchantID, OnlinePaymentID.ToString(), "", "",
                            callbackUrl,PayType);

                        DataPost form = new DataPost();
                        form.Url = TejaratPayment.TejaratSite;
                        form.FormName = "formTejrat";
                        form.Method = "post";

                        form.AddKey("token", tr.token);
                        form.AddKey("merchantId", _MerchantID);
                        form.Post();
                    }
                    catch (Exception ex)
                    {
                        TempData["Error"] = "Error: " + ex.Message;
                        return Redirect(returnUrl);
                    }
                }

                //ملی
                if (GatewayTyp == 8)
                {
                   
		                if (MyWebSite.MoneyUnit == 1)
                        usAmount *= 10;
                    // This local variable named Request hides the controller's Request property,
                    // so the incoming request has to be reached through base.Request below.
                    MelliPaymentRequest Request = new MelliPaymentRequest();

                    // The return address is built from the live request's scheme and authority and
                    // ignores _CallBackUrl and the CallBackUrl setting.
                    if (base.Request.Url != null)
                    {
                        Request.ReturnUrl =
                            string.Format("{0}://{1}/{2}/{3}/Melli",
                                base.Request.Url.Scheme,
                                base.Request.Url.Authority,
                                "Student",
                                "Payment");
                    }

                    string[] Params = QuameTia.Payment.GetGatewayProp(long.Parse(GatewayID)).Split('%');
                    foreach (string _param in Params)
                    {
                        if (_param.IndexOf("MerchantID") >= 0) Request.MerchantId = _param.Substring(_param.LastIndexOf('=') + 1);
                        if (_param.IndexOf("TerminalID") >= 0) Request.TerminalId = _param.Substring(_param.LastIndexOf('=') + 1);
                        // MerchantKey is cut at its first '=', so the Base64 key keeps any '='
                        // padding it ends with.
                        if (_param.IndexOf("MerchantKey") >= 0) Request.MerchantKey = _param.Substring(_param.IndexOf('=') + 1);
                    }

                    try
                    {
                        Request.OrderId = OnlinePaymentID.ToString();
                        Request.Amount = Convert.ToInt64(usAmount);
                        Request.LocalDateTime = DateTime.Now;

                        // The text to sign is terminal ID, order ID and amount joined by
                        // semicolons. For example, terminal T1, order 42 and amount 250000 give
                        // "T1;42;250000".
                        byte[] merAes = Encoding.UTF8.GetBytes($"{Request.TerminalId};{Request.OrderId};{Request.Amount}");

                        // Triple DES in ECB mode with PKCS7 padding. ECB uses no IV, so the
                        // zero-filled eight-byte IV passed below has no effect on the output.
                        var tripleDesProvider = System.Security.Cryptography.SymmetricAlgorithm.Create("TripleDes");
                        tripleDesProvider.Mode = System.Security.Cryptography.CipherMode.ECB;
                        tripleDesProvider.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

                        // The key is the Base64-decoded MerchantKey, and the encrypted bytes are
                        // Base64 encoded into SignData.
                        string merAesString = Convert.ToBase64String(
                            tripleDesProvider.CreateEncryptor(
                                Convert.FromBase64String(Request.MerchantKey),
                                new byte[8]).TransformFinalBlock(merAes, 0, merAes.Length));

                        Request.SignData = merAesString;
                        // The request is sent as JSON to this API path under
                        // MelliPayment.SadadSite.
                        var reqUrl = string.Format("{0}/api/v0/Request/PaymentRequest", MelliPayment.SadadSite);

                        string reqData = JsonConvert.SerializeObject(Request);
                        var httpWebRequest = (HttpWebRequest)WebRequest.Create(reqUrl);
                        httpWebRequest.ContentType = "application/json; charset=utf-8";
                        httpWebRequest.Method = "POST";
                        using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                        {
                            streamWriter.Write(reqData);
                            streamWriter.Flush();
                        }
                        // A non-success HTTP status makes GetResponse throw, and the catch below
                        // reports the exception message.
                        var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                        using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                        {
                            var payResultData =
                                JsonConvert.DeserializeObject<PayResultData>(streamReader.ReadToEnd());

                            // A null result skips both outcomes and leads to the final
                            // Redirect(returnUrl) with no error set.
                            if (payResultData != null)
                            {
                                // ResCode "0" saves the returned token on the online payment and
                                // sends the student to the purchase page with that token.
                                if (payResultData.ResCode == "0")
                                {
                                    QuameTia.Payment.UpdateOnlinePayment_Token(OnlinePaymentID, payResultData.Token);
                                    return Redirect($"{MelliPayment.SadadSite}/Purchase/Index?token={payResultData.Token}");
                                }
                                else
                                {
                                    TempData["Error"] = "Error: " + payResultData.Description;
                                    return Redirect(returnUrl);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        TempData["Error"] = "Error: " + ex.Message;
                        return Redirect(returnUrl);
                    }
                }

                // ملی شناسه دار
                if (GatewayTyp == 10)
                {
                    if (MyWebSite.MoneyUnit == 1)
                        usAmount *= 10;
                    // Works like the type 8 branch, but uses the identity request type, signs with
                    // TerminalKey, sends PaymentIdentity, and returns to MelliIdentity.
                    MelliPaymentRequestByIdentity Request = new MelliPaymentRequestByIdentity();

                    if (base.Request.Url != null)
                    {
                        Request.ReturnUrl =
                            string.Format("{0}://{1}/{2}/{3}/MelliIdentity",
                                base.Request.Url.Scheme,
                                base.Request.Url.Authority,
                                "Student",
                                "Payment");
                    }

                    string[] Params = QuameTia.Payment.GetGatewayProp(long.Parse(GatewayID)).Split('%');
                    foreach (string _param in Params)
                    {
                        if (_param.IndexOf("MerchantID") >= 0) Request.MerchantId = _param.Substring(_param.LastIndexOf('=') + 1);
                        if (_param.IndexOf("TerminalID") >= 0) Request.TerminalId = _param.Substring(_param.LastIndexOf('=') + 1);
                        // TerminalKey and PaymentIdentity are cut at their first '=', so values
                        // that contain '=' stay whole.
                        if (_param.IndexOf("TerminalKey") >= 0) Request.TerminalKey = _param.Substring(_param.IndexOf('=') + 1);
                        if (_param.IndexOf("PaymentIdentity") >= 0) Request.PaymentIdentity = _param.Substring(_param.IndexOf('=') + 1);
                    }

                    try
                    {
                        Request.OrderId = OnlinePaymentID.ToString();
                        Request.Amount = Convert.ToInt64(usAmount);
                        Request.LocalDateTime = DateTime.Now;

                        byte[] merAes = Encoding.UTF8.GetBytes($"{Request.TerminalId};{Request.OrderId};{Request.Amount}");

                        var tripleDesProvider = System.Security.Cryptography.SymmetricAlgorithm.Create("TripleDes");
                        tripleDesProvider.Mode = System.Security.Cryptography.CipherMode.ECB;
                        tripleDesProvider.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

                        string merAesString = Convert.ToBase64String(
                            tripleDesProvider.CreateEncryptor(
                                Convert.FromBase64String(Request.TerminalKey),
                                new byte[8]).TransformFinalBlock(merAes, 0, merAes.Length));

                        Request.SignData = merAesString;
                        // Only the API path differs from the type 8 branch. The purchase redirect
                        // on success is the same.
                        var reqUrl = string.Format("{0}/api/v0/PaymentByIdentity/PaymentRequest", MelliPayment.SadadSite);

                        string reqData = JsonConvert.SerializeObject(Request);
                        var httpWebRequest = (HttpWebRequest)WebRequest.Create(reqUrl);
                        httpWebRequest.ContentType = "application/json; charset=utf-8";
                        httpWebRequest.Method = "POST";
                        using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                        {
                            streamWriter.Write(reqData);
                            streamWriter.Flush();
                        }
                        var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                        using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                        {
                            var payResultData =
                                JsonConvert.DeserializeObject<PayResultData>(streamReader.ReadToEnd());

                            if (payResultData != null)
                            {
                                if (payResultData.ResCode == "0")
                                {
                                    QuameTia.Payment.UpdateOnlinePayment_Token(OnlinePaymentID, payResultData.Token);
                                    return Redirect($"{MelliPayment.SadadSite}/Purchase/Index?token={payResultData.Token}");
                                }
                                else
                                {
                                    // This error message adds the result code after the
                                    // description, which the type 8 branch does not.
                                    TempData["Error"] = "خطا: " + payResultData.Description + " کد: " + payResultData.ResCode;
                                    return Redirect(returnUrl);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        TempData["Error"] = "Error: " + ex.Message;
                        return Redirect(returnUrl);
                    }
                }

                //پی دات آیر
                if (GatewayTyp == 9)
                {
                   
		                if (MyWebSite.MoneyUnit == 1)
                        usAmount *= 10;
                    string _API = "";
                    // The redirect base comes from the PgwPay app setting, and the transaction ID
                    // is appended to it directly.
                    string _ParseUrl = ConfigurationManager.AppSettings["PgwPay"];

                    string[] Params = QuameTia.Payment.GetGatewayProp(long.Parse(GatewayID)).Split('%');
                    foreach (string _param in Params)
                    {
                        if (_param.IndexOf("Payir_API") >= 0) _API = _param.Substring(_param.LastIndexOf('=') + 1);
                    }

                    try
                    {
                        Payment_payir pay = new Payment_payir();
                        // The gateway's JSON reply is read into Payir_Parameters. A status of 1
                        // means a transaction ID was issued.
                        Payir_Parameters output =
                            JsonConvert.DeserializeObject<Payir_Parameters>(pay.pay(_API,
                                Convert.ToInt64(usAmount).ToString(),
                                OnlinePaymentID.ToString(), _CallBackUrl + "/Student/Payment/Payir?OrderID=" + OnlinePaymentID.ToString()));

                        // The transaction ID is stored as the payment's token before the redirect,
                        // so the Payir return step can match it.
                        if (output.status == 1)
                        {
                            QuameTia.Payment.UpdateOnlinePayment_Token(OnlinePaymentID, output.transId);
                            return Redirect(_ParseUrl + output.transId);
                        }
                        else
                        {
                            TempData["Error"] = "کدخطا : " + output.errorCode + "<br />پیغام خطا : " + output.errorMessage;
                            return Redirect(returnUrl);
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure, including an unreadable reply, shows one general message
                        // without the exception text.
                        TempData["Error"] = "خطا در اتصال به درگاه پرداخت";
                        return Redirect(returnUrl);
                    }
                }

                //آزاد
                if (GatewayTyp == 11)
                {
                    if (MyWebSite.MoneyUnit == 1)
                        usAmount *= 10;
                    string UserName = "";
                    string Pass = "";
                    string UnitCode = "";
                    string BoxCode = "";

                    string[] Params = QuameTia.Payment.GetGatewayProp(long.Parse(GatewayID)).Split('%');
                    foreach (string _param in Params)
                    {
                        // Besides the credentials, UnitCode and CalculateBoxCode from the stored
                        // properties fill the instanceid and calculationBox fields.
                        if (_param.IndexOf("Username") >= 0) UserName = _param.Substring(_param.LastIndexOf('=') + 1);
                        if (_param.IndexOf("Password") >= 0) Pass = _param.Substring(_param.LastIndexOf('=') + 1);
                        if (_param.IndexOf("UnitCode") >= 0) UnitCode = _param.Substring(_param.LastIndexOf('=') + 1);
                        if (_param.IndexOf("CalculateBoxCode") >= 0) BoxCode = _param.Substring(_param.LastIndexOf('=') + 1);
                    }

                    try
                    {
                        Pub_Customer Customer = Pub_Customer.SelectPub_Customer(string.Empty, CompanyId, CustomerId);
                        WebClient wc = new WebClient();
                        NameValueCollection val = new NameValueCollection();
                        val.Add("username", UserName);
                        val.Add("password", Pass);
                        val.Add("amount", usAmount.ToString());
                        val.Add("type", "1");
                        val.Add("instanceid", UnitCode);
                        val.Add("ownerid", Customer.Customer_NCode);
                        // The calculation box is JSON built by hand, holding one row with the same
                        // amount and the configured box code.
                        val.Add("calculationBox", "{rows:[{\"amount\":" + usAmount + ",\"code\":\"" + BoxCode + "\"}]}");
                        val.Add("serial", Customer.Customer_FName + " " + Customer.Customer_LName + " " + PayType);

                        byte[] response = wc.UploadValues(System.Configuration.ConfigurationManager.AppSettings["AzadSite"] + "/acc/rest/payid/gen", val);
                        // The reply bytes are decoded with Encoding.Default, and the text before
                        // the first '/' is taken as the pay ID. It is stored as the payment's
                        // token.
                        string payId = Encoding.Default.GetString(response).Split('/')[0];
                        QuameTia.Payment.UpdateOnlinePayment_Token(OnlinePaymentID, payId);

                        string azadReturnUrl = _CallBackUrl + "/Student/Payment/Azad?OrderID=" + OnlinePaymentID.ToString();
                        // The return address, which carries the online payment ID as OrderID, is
                        // Base64 encoded from its UTF-8 bytes so it fits as a single path segment.
                        var encodedUrl = Convert.ToBase64String(Encoding.UTF8.GetBytes(azadReturnUrl));

                        // The redirect path carries pay ID, amount and the encoded return address,
                        // in this order, after the AzadSite app setting.
                        return Redirect(System.Configuration.ConfigurationManager.AppSettings["AzadSite"] + "/#/pay/" + payId + "/" + usAmount + "/" + encodedUrl);
                    }
                    catch (Exception ex)
                    {
                        TempData["Error"] = "خطا در اتصال به درگاه پرداخت: " + ex.Message;
                        return Redirect(returnUrl);
                    }
                }

                //سپهر
                if (GatewayTyp == 12)
                {
                   
		                if (MyWebSite.MoneyUnit == 1)
                        usAmount *= 10;
                    string _TerminalID = "";

                    string[] Params = QuameTia.Payment.GetGatewayProp(long.Parse(GatewayID)).Split('%');
                    foreach (string _param in Params)
                    {
                        if (_param.IndexOf("MerchantID") >= 0)
                        {
                            string _MerchantID = _param.Substring(_param.LastIndexOf('=') + 1);
                        }
                        // Only TerminalID is kept from the stored properties. It is parsed as
                        // Int64 when the token request is built, so an empty or non-numeric value
                        // throws and the catch reports it.
                        if (_param.IndexOf("TerminalID") >= 0) _TerminalID = _param.Substring(_param.LastIndexOf('=') + 1);
                    }

                    try
                    {
                        BypassCertificateError();

                        var _CallbackUrl = _CallBackUrl + "/Student/Payment/Sepehr";

                        var request = new Solmedex.SepehrToken.TokenRequest()
                        {
                            Amount = Convert.ToInt64(usAmount),
                            InvoiceId = OnlinePaymentID.ToString(),
                            TerminalId = Int64.Parse(_TerminalID),
                            CallbackUrl = _CallbackUrl
                        };

                        Solmedex.SepehrToken.TokenClient Sepehr_Token = new Solmedex.SepehrToken.TokenClient();

                        Solmedex.SepehrToken.TokenResponse response = Sepehr_Token.GetToken(request);

                        // Status 0 posts the access token and terminal ID to the gateway page.
                        if (response.Status == 0)
                        {
                            DataPost form = new DataPost();
                            form.Url = SepehrPayment.PwgSepehr;
                            form.FormName = "formSepehr";
                            form.Method = "post";

                            form.AddKey("token", response.Accesstoken);
                            form.AddKey("terminalID", _TerminalID);

                            form.Post();
                        }
                        else
                        {
                            // On any other status the message from RetSepehrErrorMessage is
                            // stored, but there is no return here, so the final
                            // Redirect(returnUrl) shows it.
                            SepehrPayment srp = new SepehrPayment();
                            TempData["Error"] = srp.RetSepehrErrorMessage(response.Status.ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                        TempData["Error"] = "Error: " + ex.Message;
                        return Redirect(returnUrl);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures outside the gateway branches, such as unreadable IDs, a failed lookup
                // or an unknown gateway, land here with their exception message.
                TempData["Error"] = ex.Message;
            }

            // This is reached after a form Post, after a failure without its own return, and when
            // the gateway type matches no branch. In the last case the payment record already
            // exists and no error is set.
            return Redirect(returnUrl);
        }
        #endregion
    }
}
