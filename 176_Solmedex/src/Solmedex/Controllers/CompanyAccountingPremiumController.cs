/*
 * Lets a company view and save how its premium types and premium accounts are coded. Index reads
 * the company ID from the encrypted "Solmedex" cookie and loads both lists into one model for the
 * Premium view. Register takes both lists back as JSON array strings, deserializes each one, and
 * saves the items one at a time. It then always redirects to the Premium page. Any exception text
 * is passed to the next request through TempData["Error"].
 */
using Newtonsoft.Json;
using QuameTia;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyAccountingPremiumController : Controller
    {
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            // The model is created before the try block, so the view always gets a model, even
            // when loading throws partway through.
            AccountingPremiumModel model = new AccountingPremiumModel();

            try
            {
                // CompanyID stays 0 when the cookie is missing or has an empty CompanyID entry,
                // and both queries below then run with 0.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                }

                model.PremiumAccList = Pay_PremiumAcc.SelectAllPay_PremiumAcc(CompanyID);
                // Premium types whose PremiumType_Effect equals 2 are dropped after loading, so
                // they never reach the view.
                model.PremiumTypeList = Pay_PremiumType.SelectAllPay_PremiumType(CompanyID, null, null, 0).Where(x => x.PremiumType_Effect != 2).ToList();
            }
            catch (Exception ex)
            {
                // The view is still rendered after an error, showing whatever parts of the model
                // were filled in before it.
                TempData["Error"] = ex.Message;
            }

            return View(@"~/Views/CompanyAccounting/Premium.cshtml", model);
        }
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string PremiumTypeList = "[]", string PremiumAccList = "[]")
        {
            try
            {
                // The "[]" defaults make a missing parameter deserialize to an empty list, so its
                // loop does nothing. Types are saved before accounts, and an exception stops all
                // later updates while keeping the ones already made.
                MemoryStream stream1 = new MemoryStream(Encoding.UTF8.GetBytes(PremiumTypeList));
                DataContractJsonSerializer ser1 = new DataContractJsonSerializer(typeof(List<Pay_PremiumType>));
                List<Pay_PremiumType> PremiumTypeItems = (ser1.ReadObject(stream1) as List<Pay_PremiumType>);
                foreach (Pay_PremiumType item in PremiumTypeItems)
                {
                    Pay_PremiumType.UpdatePay_PremiumType_Coding(item);
                }

                stream1 = new MemoryStream(Encoding.UTF8.GetBytes(PremiumAccList));
                DataContractJsonSerializer ser2 = new DataContractJsonSerializer(typeof(List<Pay_PremiumAcc>));
                List<Pay_PremiumAcc> PremiumAccItems = (ser2.ReadObject(stream1) as List<Pay_PremiumAcc>);
                foreach (Pay_PremiumAcc item in PremiumAccItems)
                {
                    Pay_PremiumAcc.UpdatePay_PremiumAcc(item);
                }

                TempData["Message"] = "سرفصل ها ذخیره شد";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // The redirect happens on both success and failure, and TempData carries the message
            // across it.
            return Redirect("/Company/Accounting/Premium");
        }
    }
}
