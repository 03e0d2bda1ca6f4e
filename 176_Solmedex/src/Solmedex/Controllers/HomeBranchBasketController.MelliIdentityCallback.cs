/*
 * Handles the return from a bank card gateway after a branch basket payment. It reads the token,
 * result code and order id posted back, loads the stored online payment and its detail rows, and
 * checks the token against the stored one. It then signs the token with Triple DES, using the
 * merchant key from the gateway's settings, and posts it to the gateway's verify endpoint. On
 * result code "0" it marks the payment paid, records cash and customer credit, and passes the
 * detail rows to UpdateData. Every path ends in the shared Callback view, with ViewBag or TempData
 * carrying the outcome.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json;
using System.Text;
using System.IO;
using System.Data.SqlClient;
using System.Web.Configuration;
using System.Net;
using QuameTia;

namespace Solmedex.Controllers
{
public partial class HomeBranchBasketController : Controller
{
public ActionResult MelliIdentity(long BranchID=0)
{
// The branch id is kept in TempData so it survives into the following request.
TempData["BranchID"] =BranchID;
// Failure styling is set first, so the exception paths at the end also render with it.
ViewBag.SpanColor = "color-danger";
ViewBag.CardColor = "card-danger";
ViewBag.Icon = "fa-close";
try
{
// The branch's company ref sets the money unit and is later passed when cash and credit are
// recorded.
long BranchCompanyRef = QuameTia.Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;
// Loads the company's currency, whose text MyWebSite.MoneyUnitText supplies in the success
// message.
MyWebSite.GetCompanyMoneyUnit(BranchCompanyRef);
// If any of the three posted gateway fields is missing, the request ends before any database
// lookup.
if(Request.Params["token"]==null || Request.Params["ResCode"]==null || Request.Params["OrderId"]==null)
{
  ViewBag.Message = "خطایی رخ داده است و عملیات برگشت وجه رخ خواهد داد";
  ViewBag.SpanColor = "color-danger";
  ViewBag.CardColor = "card-danger";
  ViewBag.Icon = "fa-close";   
  return View("~/Views/HomeBranch/Basket/Callback.cshtml");
  }
PurchaseResult purchaseResult = new PurchaseResult(); 
purchaseResult.OrderId = Request.Params["OrderId"];
purchaseResult.ResCode = Request.Params["ResCode"];
purchaseResult.Token = Request.Params["token"];
// These token bytes are what gets encrypted to form the signature for the verify call.
byte[] plainData = Encoding.UTF8.GetBytes(purchaseResult.Token);


// OrderId is the id of the stored online payment. A non-numeric value throws here and lands in the
// general catch.
long OnlinePayment_Ref = long.Parse(purchaseResult.OrderId);
Csh_OnlinePayment OnlinePayment = Csh_OnlinePayment.Portal_SelectOnlinePayment(OnlinePayment_Ref);
List<Csh_OnlinePaymentDtl> OnlinePaymentDtl = Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(OnlinePayment_Ref);
// Only the token kept for this order at its payment is verified for it.
if (purchaseResult.Token != OnlinePayment.OnlinePayment_Token)
{
  ViewBag.Message = "خطایی رخ داده است و عملیات برگشت وجه رخ خواهد داد";
  return View("~/Views/HomeBranch/Basket/Callback.cshtml");
}
string output = "";
MelliPaymentRequest melliPaymentRequest = new MelliPaymentRequest();
string GatewayProp = Payment.GetGatewayProp(OnlinePayment.OnlinePayment_Gateway_Ref);
// Gateway settings are one string of '%'-separated entries, and each matching entry yields the
// text after its '='. MerchantKey takes the text after the first '=' rather than the last, because
// a Base64 key can end in '=' padding: "MerchantKey=abc=" gives "abc=".
foreach (var item in GatewayProp.Split('%'))
{
 if(item.IndexOf("MerchantID") >=0)
 melliPaymentRequest.MerchantId = item.Substring(item.LastIndexOf('=') + 1);
 if(item.IndexOf("TerminalID") >=0)
  melliPaymentRequest.TerminalId = item.Substring(item.LastIndexOf('=') + 1);
 if(item.IndexOf("MerchantKey") >=0)
  melliPaymentRequest.MerchantKey = item.Substring(item.IndexOf('=') + 1);
}
System.Security.Cryptography.SymmetricAlgorithm authSymm;
authSymm = System.Security.Cryptography.SymmetricAlgorithm.Create("TripleDes");
authSymm.Mode = System.Security.Cryptography.CipherMode.ECB;
authSymm.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

// ECB mode uses no IV, so only the Base64-decoded merchant key shapes the output.
System.Security.Cryptography.ICryptoTransform encryptorAuth = authSymm.CreateEncryptor(System.Convert.FromBase64String(melliPaymentRequest.MerchantKey), new byte[8]);

// The Base64 of the encrypted token is the SignData the gateway checks alongside the token.
string SignData = System.Convert.ToBase64String(encryptorAuth.TransformFinalBlock(plainData, 0, plainData.Length));
MelliBeforeVerify BeforeVerify = new MelliBeforeVerify();
BeforeVerify.Token = purchaseResult.Token;
BeforeVerify.SignData = SignData;
string url = string.Format(@"{0}/api/v0/Advice/Verify", MelliPayment.SadadSite);
string jsonSendData = JsonConvert.SerializeObject(BeforeVerify);
var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
httpWebRequest.ContentType = "application/json; charset=utf-8";
httpWebRequest.Method = "POST";
using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
 {
  streamWriter.Write(jsonSendData);
  streamWriter.Flush();
 }
// GetResponse throws on an error status, which ends in the general catch.
var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
 {
  var result = streamReader.ReadToEnd();
  VerifyResultData ResultData = JsonConvert.DeserializeObject<VerifyResultData>(result);
  if (ResultData != null)
    {
    // Any code other than "0" shows the gateway's own Description.
    if (ResultData.ResCode == "0")
     {
      // The payment is marked paid with the retrieval reference number first, and credit is
      // recorded only if that update succeeds.
      bool RetLog = Payment.UpdateOnlinePayment(OnlinePayment_Ref, true, ResultData.RetrivalRefNo);
      if (RetLog == true)
      {
       ViewBag.OrderID = OnlinePayment_Ref.ToString();
       ViewBag.ReferenceID = ResultData.RetrivalRefNo;
       long CustomerCreditUpdateRes = Payment.InsertCachAndCredit(BranchCompanyRef, BranchID, OnlinePayment.OnlinePayment_Department_Ref, OnlinePayment.OnlinePayment_Term_Ref,
           OnlinePayment.OnlinePayment_Customer_Ref, ResultData.RetrivalRefNo, OnlinePayment.OnlinePayment_Price, OnlinePayment.OnlinePayment_Gateway_Ref, OnlinePayment_Ref);
          // InsertCachAndCredit counts as successful only when it returns a positive value.
          if (CustomerCreditUpdateRes >0)
          {
          output = "پرداخت شما با موفقیت انجام شد و مبلغ " + GlobalFunctions.GetStringMoney(OnlinePayment.OnlinePayment_Price) + " " + MyWebSite.MoneyUnitText +
              " به اعتبار شما افزوده شد<br />شماره پیگیری:" + ResultData.RetrivalRefNo + "<br />";
              // UpdateData appends to output through ref, so its text follows the credit message.
              UpdateData(OnlinePaymentDtl, OnlinePayment.OnlinePayment_Price, ref output, BranchCompanyRef, BranchID, OnlinePayment.OnlinePayment_Customer_Ref);
              ViewBag.Message = output;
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
          ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است";
          ViewBag.SpanColor = "color-danger";
          ViewBag.CardColor = "card-danger";
          ViewBag.Icon = "fa-close";
           return View("~/Views/HomeBranch/Basket/Callback.cshtml");
         }
       }
       else
       {
       ViewBag.Message = ResultData.Description;
       ViewBag.SpanColor = "color-danger";
       ViewBag.CardColor = "card-danger";
       ViewBag.Icon = "fa-close";
        return View("~/Views/HomeBranch/Basket/Callback.cshtml");
       }
     }
    }
   }
  catch(SqlException )
  {
  // Database errors give a fixed message, while other exceptions pass their own message in
  // TempData["Error"].
  TempData["Error"] ="Database Error";
  }
  catch (Exception x)
  {
  TempData["Error"] =x.Message;
  }
 // Reached after a caught exception or when the verify response deserializes to null.
 return View("~/Views/HomeBranch/Basket/Callback.cshtml");
}
}
}
