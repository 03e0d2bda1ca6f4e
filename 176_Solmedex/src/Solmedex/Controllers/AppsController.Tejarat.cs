/*
 * Handles the return from a third gateway, which sends token, merchantId, resultCode,
 * InvoiceNumber and referenceId. It loads the stored online payment row by InvoiceNumber and takes
 * the SHA1 setting from the gateway's property string as the verification key. It calls
 * KicccPaymentsVerification only when resultCode is "100" and the returned token equals the stored
 * one. A positive result equal to the expected amount marks the payment paid and then inserts the
 * credit. Any other result is turned into a message by TejaratPayment.RetTejaratErrorMessage.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

using QuameTia;
using System.Data;
using System.Web.Configuration;


namespace Solmedex.Controllers {
  public partial class AppsController : Controller {
    public ActionResult Tejarat() {
      ViewBag.SpanColor = "color-danger";
      ViewBag.CardColor = "card-danger";
      ViewBag.Icon = "fa-close";

      // The Request indexer searches query string, form, cookies and server variables in turn, so
      // these values may arrive either by GET or by POST.
      string token = Request["token"];
      string merchantId = Request["merchantId"];
      string resultCode = Request["resultCode"];
      string orderId = Request["InvoiceNumber"];
      string referenceId = Request["referenceId"];

      long branchRef = 0, customerRef = 0, companyRef = 0, gatewayRef = 0;
      long? departmentRef = null;
      long? termRef = null;
      decimal amount = 0;
      string successMessage = "";
      // storedToken is declared outside the try so that the token check after the lookup can
      // compare against it.
      string storedToken = "";

      // بازيافت اطلاعات سفارش
      SqlConnection conn = new SqlConnection(WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
      try {
        SqlCommand cmd = new SqlCommand("Portal_SelectOnlinePayment", conn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@OnlinePayment_ID", orderId);

        conn.Open();
        SqlDataReader rstOnlinePayment = cmd.ExecuteReader();

        // As in the other callbacks, only Department and Term may be NULL. A NULL in any other
        // column throws and ends in the general catch.
        if (rstOnlinePayment.Read()) {
          if (rstOnlinePayment["OnlinePayment_Department_Ref"] != DBNull.Value)
            departmentRef = Convert.ToInt64(rstOnlinePayment["OnlinePayment_Department_Ref"]);
          if (rstOnlinePayment["OnlinePayment_Term_Ref"] != DBNull.Value)
            termRef = Convert.ToInt64(rstOnlinePayment["OnlinePayment_Term_Ref"]);
          branchRef = Convert.ToInt64(rstOnlinePayment["OnlinePayment_Branch_Ref"]);
          customerRef = Convert.ToInt64(rstOnlinePayment["OnlinePayment_Customer_Ref"]);
          companyRef = Convert.ToInt64(rstOnlinePayment["Branch_Company_Ref"]);
          gatewayRef = Convert.ToInt64(rstOnlinePayment["OnlinePayment_Gateway_Ref"]);
          DateTime paymentDate = Convert.ToDateTime(rstOnlinePayment["OnlinePayment_Date"]);
          amount = Convert.ToDecimal(rstOnlinePayment["OnlinePayment_Price"]);
          storedToken = Convert.ToString(rstOnlinePayment["OnlinePayment_Token"]);
          rstOnlinePayment.Close();
          string MoneyUnit = QuameTia.MyWebSite.GetCompanyMoneyUnit(companyRef).ToString();
        }
        else {
          ViewBag.Message = "اطلاعات این سفارش ناقص می باشد";
          ViewBag.SpanColor = "color-danger";
          ViewBag.CardColor = "card-danger";
          ViewBag.Icon = "fa-close";
          return View("~/Views/Apps/Callback.cshtml");
        }

        conn.Close();
      }
      catch (SqlException ex) {
        ViewBag.Message = "خطاي پايگاه داده: " + ex.Message;
        ViewBag.SpanColor = "color-danger";
        ViewBag.CardColor = "card-danger";
        ViewBag.Icon = "fa-close";
        return View("~/Views/Apps/Callback.cshtml");
      }
      catch (Exception ex) {
        ViewBag.Message = ex.Message;
        ViewBag.SpanColor = "color-danger";
        ViewBag.CardColor = "card-danger";
        ViewBag.Icon = "fa-close";
        return View("~/Views/Apps/Callback.cshtml");
      }
      finally {
        // Runs on every path, including the early returns above.
        conn.Close();
      }

      // بازيافت اطلاعات دروازه بانک تجارت
      string strTejaratKey = "";
      // Any part containing SHA1 gives the text after its last '=', and a later match overwrites
      // an earlier one. With no match, an empty key is sent.
      foreach (string strProp in QuameTia.Payment.GetGatewayProp(gatewayRef).Split('%')) {
        if (strProp.IndexOf("SHA1") >= 0) strTejaratKey = strProp.Substring(strProp.LastIndexOf('=') + 1);
      }

      // The using block disposes the verification client when the block ends, even if the call
      // throws.
      using (Tejarat_Verify.VerifyClient client = new Tejarat_Verify.VerifyClient()) {
        // All three must hold before the bank is asked: resultCode must be non-empty, it must
        // equal "100", and the callback's token must equal the one stored for this InvoiceNumber.
        if (!string.IsNullOrEmpty(resultCode) && resultCode == "100" && token == storedToken) {
          long verifyResult = client.KicccPaymentsVerification(token, merchantId, referenceId, strTejaratKey);

          // The expected value is the stored amount times 10 when MyWebSite.MoneyUnit is 1, and
          // the amount itself otherwise. For example, 5000 with MoneyUnit 1 needs a result of
          // 50000, and a result of 5000 goes to the error branch.
          if (verifyResult > 0 && verifyResult == (QuameTia.MyWebSite.MoneyUnit == 1 ? amount * 10 : amount)) {
            // The payment is marked paid with referenceId first. The credit is inserted only after
            // that update succeeds, and it must return a positive value.
            if (QuameTia.Payment.UpdateOnlinePayment(Convert.ToInt64(orderId), true, referenceId)) {
              ViewBag.OrderID = orderId;
              ViewBag.BankRef = referenceId;
              if (QuameTia.Payment.InsertCachAndCredit(companyRef, branchRef, departmentRef, termRef,
                customerRef, referenceId, amount, gatewayRef, Convert.ToInt64(orderId)) > 0) {
                successMessage = "پرداخت شما با موفقیت انجام شد و مبلغ "
                  + amount.ToString("N0") + " " + QuameTia.MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد. شماره پیگیری:"
                  + referenceId;
                ViewBag.SpanColor = "color-success";
                ViewBag.CardColor = "card-success";
                ViewBag.Icon = "fa-check";
                ViewBag.Message = successMessage;
              }
              else {
                ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است";
                ViewBag.SpanColor = "color-danger";
                ViewBag.CardColor = "card-danger";
                ViewBag.Icon = "fa-close";
              }
            }
            else {
              ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است";
              ViewBag.SpanColor = "color-danger";
              ViewBag.CardColor = "card-danger";
              ViewBag.Icon = "fa-close";
            }
          }
          else {
            // A non-positive result and an amount mismatch both come here. The raw verify result
            // is passed as text to choose the message.
            ViewBag.Message = TejaratPayment.RetTejaratErrorMessage(verifyResult.ToString());
            ViewBag.SpanColor = "color-warning";
            ViewBag.CardColor = "card-warning";
            ViewBag.Icon = "fa-check";
          }
        }
        else {
          // When resultCode is "100" but the token did not match, an empty code is passed. In
          // every other case the gateway's own resultCode is passed.
          ViewBag.Message = TejaratPayment.RetTejaratErrorMessage(resultCode == "100" ? "" : resultCode.ToString());
          ViewBag.SpanColor = "color-warning";
          ViewBag.CardColor = "card-warning";
          ViewBag.Icon = "fa-check";
        }
      }

      return View("~/Views/Apps/Callback.cshtml");
    }
  }
}
