/*
 * Serves caller-ID call records for users in the Branch role as JSON, partial views and redirects.
 * Most actions read a branch id, and sometimes a company id, from the decrypted "Solmedex" cookie
 * and pass it to every data call, so a missing cookie or key leaves the id at 0. A call typically
 * flows through Register, which stores a posted JSON record and returns its GUID. Search or
 * CustomerRegister then attach a customer to that GUID, and Update copies edited call fields onto
 * the stored record. Data and History page through stored records, and Delete removes one after
 * checking that it belongs to the branch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Runtime.Serialization.Json;
using QuameTia;

namespace Solmedex.Controllers
{
    public class BranchCallerIDController : Controller
    {
        #region Properties...
        /// <summary>
        /// Rows per page for Data and History, and the page size passed to GetPageCount so the page
        /// count and the fetched page agree.
        /// </summary>
        private int pageSize = 10;
        #endregion

        #region Actions ...

        /// <summary>
        /// Returns the record for GUID in the caller's branch, filling in customer fields from the
        /// phone number when the record has no customer or phone link yet. Any exception is
        /// swallowed, so the client gets whatever item holds at that moment, possibly an empty
        /// record.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public JsonResult Search(string PhoneNumber = "", string GUID = "")
        {
            Pub_CallerID item = new Pub_CallerID();
            try
            {
                // Digits are normalised before the phone lookup, because stored phones are
                // compared as plain text.
                PhoneNumber = GlobalFunctions.PersianArabicNumberToEnglish(PhoneNumber);

                long BranchID = 0;
                HttpCookie theCookie = this.Request.Cookies["Solmedex"];
                if (theCookie != null)
                {
                    theCookie = CookieSecurityProvider.Decrypt(theCookie);
                    // BranchID stays 0 when the cookie or key is absent, and the lookups below
                    // then run with branch 0.
                    if (!string.IsNullOrEmpty(theCookie["BranchID"])) { BranchID = long.Parse(theCookie["BranchID"]); }
                }

                item = Pub_CallerID.SelectPub_CallerID(Guid.Parse(GUID), BranchID);
                // Only records that lack either link are enriched, so an existing customer
                // assignment is never overwritten here.
                if (item.CallerID_Customer_Ref == null || item.CallerID_CustomerPhoneRel_Ref == null)
                {
                    // Leading zeros are stripped, so "09121234567" is searched as "9121234567".
                    CustomerPhone _customerphone = CustomerPhone.SearchCustomerPhone(PhoneNumber.TrimStart('0'), BranchID);
                    // A customer reference of 0 is treated as no matching phone in this branch.
                    if (_customerphone.CustomerPhoneRel_Customer_Ref != 0)
                    {
                        item.CallerID_Customer_Ref = _customerphone.CustomerPhoneRel_Customer_Ref;
                        item.CallerID_CustomerPhoneRel_Ref = _customerphone.CustomerPhoneRel_ID;
                        item.PhoneType_Name = _customerphone.PhoneType_Name;

                        // First() throws if the customer has no branch link for BranchID. The
                        // catch then returns the item with only the phone fields set.
                        BranchCustomer _branchcustomer = BranchCustomer.SelectBranchCustomer(_customerphone.CustomerPhoneRel_Customer_Ref, BranchID).First();
                        item.Customer_FName = _branchcustomer.Customer_FName;
                        item.Customer_LName = _branchcustomer.Customer_LName;
                        item.Customer_LFName = _branchcustomer.Customer_LFName;
                        item.Customer_LLName = _branchcustomer.Customer_LLName;
                    }
                    // The GUID is set even when nothing matched, so the client can keep using it
                    // for later calls.
                    item.CallerID_GUID = Guid.Parse(GUID);
                }
            }
            catch (Exception) { }

            return Json(item, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Deserializes a Pub_CallerID from the JSON string in CallerID and inserts it under the
        /// cookie's branch. It returns the record's GUID as plain text. A record with an empty
        /// phone number is not inserted, and its GUID is returned as deserialized. Malformed JSON
        /// is not caught here.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Register(string CallerID = "")
        {
            long BranchID = 0;
            HttpCookie theCookie = this.Request.Cookies["Solmedex"];
            if (theCookie != null)
            {
                theCookie = CookieSecurityProvider.Decrypt(theCookie);
                if (!string.IsNullOrEmpty(theCookie["BranchID"])) { BranchID = long.Parse(theCookie["BranchID"]); }
            }

            MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(CallerID));
            Pub_CallerID item = new DataContractJsonSerializer(typeof(Pub_CallerID)).ReadObject(ms) as Pub_CallerID;
            if (!string.IsNullOrEmpty(item.CallerID_PhoneNumber))
            {
                // The branch comes from the cookie rather than the posted JSON, so a client cannot
                // store a record under another branch.
                item.CallerID_Branch_Ref = BranchID;
                // Passed by ref so values set during the insert, such as the GUID, can be read
                // back on the next line.
                Pub_CallerID.InsertPub_CallerID(ref item);
            }

            return Content(item.CallerID_GUID.ToString());
        }
        /// <summary>
        /// Renders the caller-ID page with the report list for the cookie's company and branch. On
        /// failure the exception message goes to TempData and the view gets an empty list.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            List<Pub_Report> _report = new List<Pub_Report>();

            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                HttpCookie theCookie = this.Request.Cookies["Solmedex"];
                if (theCookie != null)
                {
                    theCookie = CookieSecurityProvider.Decrypt(theCookie);
                    if (!string.IsNullOrEmpty(theCookie["CompanyID"])) { CompanyID = long.Parse(theCookie["CompanyID"]); }
                    if (!string.IsNullOrEmpty(theCookie["BranchID"])) { BranchID = long.Parse(theCookie["BranchID"]); }
                }

                _report = Pub_Report.SelectAllPub_Report(CompanyID, BranchID, null, true);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/CallerID/Index.cshtml", _report);
        }
        /// <summary>
        /// Returns one page of the branch's records, filtered by keyword and by a Persian-calendar
        /// date range. The ViewBag values let the partial view rebuild its filter and pager.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(string PageIndex = "1", string Keyword = "", string DateFrom = "", string DateTo = "")
        {
            List<Pub_CallerID> item = new List<Pub_CallerID>();

            ViewBag.Keyword = Keyword;
            ViewBag.DateFrom = DateFrom;
            ViewBag.DateTo = DateTo;
            // Defaults of 0 stay in place if anything below throws, so the view shows no pager.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                long BranchID = 0;
                HttpCookie theCookie = this.Request.Cookies["Solmedex"];
                if (theCookie != null)
                {
                    theCookie = CookieSecurityProvider.Decrypt(theCookie);
                    if (!string.IsNullOrEmpty(theCookie["BranchID"])) { BranchID = long.Parse(theCookie["BranchID"]); }
                }

                string _keyword = null;
                DateTime? _datefrom = null;
                DateTime? _dateto = null;

                if (!string.IsNullOrEmpty(Keyword))
                    _keyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                if (!string.IsNullOrEmpty(DateFrom))
                    _datefrom = GlobalFunctions.ConvertPersianDate(DateFrom);
                if (!string.IsNullOrEmpty(DateTo))
                    _dateto = GlobalFunctions.ConvertPersianDateTime(DateTo, 23, 59, 59, 996); ;

                // A non-numeric PageIndex throws, and the catch then reports the message and
                // returns an empty list.
                int PageIndexInt = int.Parse(PageIndex);
                int PageCountInt = GlobalFunctions.GetPageCount(Pub_CallerID.SelectAllPub_CallerIDCount(BranchID, _keyword, _datefrom, _dateto), pageSize);

                // Clamping order matters. With a page count of 3, a requested page 7 becomes 3.
                // With a count of 0, the index first drops to 0 and is then raised to 1.
                if (PageIndexInt > PageCountInt) { PageIndexInt = PageCountInt; }
                if (PageIndexInt <= 0) { PageIndexInt = 1; }

                // The same filters as the count query are used, so the page count and the rows
                // agree.
                item = Pub_CallerID.SelectAllPub_CallerID(PageIndexInt, pageSize, BranchID, _keyword, _datefrom, _dateto);

                ViewBag.PageCount = PageCountInt;
                ViewBag.PageIndex = PageIndexInt;
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return PartialView("~/Views/Branch/CallerID/Data.cshtml", item);
        }
        /// <summary>
        /// Pages through the branch's records for one phone number, for the history panel of a
        /// call. The phone number is passed as the keyword filter with no date range. The raw input
        /// is kept in ViewBag for redisplay.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult History(string PageIndex = "1", string PhoneNumber = "")
        {
            List<Pub_CallerID> item = new List<Pub_CallerID>();

            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            ViewBag.PhoneNumber = PhoneNumber;

            try
            {
                PhoneNumber = GlobalFunctions.PersianArabicNumberToEnglish(PhoneNumber);

                long BranchID = 0;
                HttpCookie theCookie = this.Request.Cookies["Solmedex"];
                if (theCookie != null)
                {
                    theCookie = CookieSecurityProvider.Decrypt(theCookie);
                    if (!string.IsNullOrEmpty(theCookie["BranchID"])) { BranchID = long.Parse(theCookie["BranchID"]); }
                }

                int PageIndexInt = int.Parse(PageIndex);
                int PageCountInt = GlobalFunctions.GetPageCount(Pub_CallerID.SelectAllPub_CallerIDCount(BranchID, PhoneNumber, null, null), pageSize);

                // Uses the same clamping as Data. An out-of-range page is pulled back to the last
                // page, and an empty result uses page 1.
                if (PageIndexInt > PageCountInt) { PageIndexInt = PageCountInt; }
                if (PageIndexInt <= 0) { PageIndexInt = 1; }

                item = Pub_CallerID.SelectAllPub_CallerID(PageIndexInt, pageSize, BranchID, PhoneNumber, null, null);

                ViewBag.PageCount = PageCountInt;
                ViewBag.PageIndex = PageIndexInt;
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return PartialView("~/Views/Branch/CallerID/History.cshtml", item);
        }
        /// <summary>
        /// Deletes a record by ID if it belongs to the cookie's branch, then redirects to
        /// returnUrl. Success and error messages are passed through TempData.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                long BranchID = 0;
                HttpCookie theCookie = this.Request.Cookies["Solmedex"];
                if (theCookie != null)
                {
                    theCookie = CookieSecurityProvider.Decrypt(theCookie);
                    if (!string.IsNullOrEmpty(theCookie["BranchID"])) { BranchID = long.Parse(theCookie["BranchID"]); }
                }

                // Ownership is checked by loading every record of the branch as a single page of
                // int.MaxValue rows and looking for the ID. An ID from another branch throws, the
                // error message goes to TempData, and the delete is skipped.
                if (!Pub_CallerID.SelectAllPub_CallerID(1, int.MaxValue, BranchID).Any(x => x.CallerID_ID == ID)) throw new Exception("دسترسی مجاز نیست.");
                Pub_CallerID.DeletePub_CallerID(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            // Only local URLs are followed, and any other value, including an empty one, sends the
            // user to Index.
            if (!Url.IsLocalUrl(returnUrl))
            {
                returnUrl = Url.Action("Index");
            }
            return Redirect(returnUrl);
        }
        /// <summary>
        /// Returns a record carrying GUID, with CallerID_Customer_Ref set to ID only when that
        /// customer is a Student in the caller's branch. The client can read a null reference as
        /// "not a student".
        /// </summary>
        [Authorize(Roles = "Branch")]
        public JsonResult IsStudent(long ID = 0, string GUID = "")
        {
            Pub_CallerID item = new Pub_CallerID();
            // This runs outside the try, so an invalid GUID throws instead of returning an empty
            // record.
            item.CallerID_GUID = Guid.Parse(GUID);
            try
            {
                long BranchID = 0;
                HttpCookie theCookie = this.Request.Cookies["Solmedex"];
                if (theCookie != null)
                {
                    theCookie = CookieSecurityProvider.Decrypt(theCookie);
                    if (!string.IsNullOrEmpty(theCookie["BranchID"])) { BranchID = long.Parse(theCookie["BranchID"]); }
                }

                // Filters by branch and by the Student customer type, so a student from another
                // branch gives no match.
                if (BranchCustomer.SelectBranchCustomer(ID, BranchID, (byte)CustomerType.Student).Count > 0)
                {
                    item.CallerID_Customer_Ref = ID;
                }
            }
            catch (Exception) { }

            return Json(item, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Creates a new customer from a name and phone number, links it to the branch and the
        /// phone, and attaches it to the call record for GUID. On any failure the exception is
        /// swallowed and the JSON holds whatever item had reached. Earlier inserts are not undone.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public JsonResult CustomerRegister(string PhoneNumber = "", string GUID = "", string Customer_FName = "", string Customer_LName = "")
        {
            Pub_CallerID item = new Pub_CallerID();

            try
            {
                PhoneNumber = GlobalFunctions.PersianArabicNumberToEnglish(PhoneNumber);
                Customer_FName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_FName));
                Customer_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_LName));

                long BranchID = 0, CompanyID = 0;
                HttpCookie theCookie = this.Request.Cookies["Solmedex"];
                if (theCookie != null)
                {
                    theCookie = CookieSecurityProvider.Decrypt(theCookie);
                    if (!string.IsNullOrEmpty(theCookie["CompanyID"])) { CompanyID = long.Parse(theCookie["CompanyID"]); }
                    if (!string.IsNullOrEmpty(theCookie["BranchID"])) { BranchID = long.Parse(theCookie["BranchID"]); }
                }

                // Fetches the highest existing customer code for kind 3 in this branch, so the new
                // customer can get the next code.
                string _code = Pub_CustomerBranchRel.SelectCustomerMaxCode(BranchID, 3);
                if (!string.IsNullOrEmpty(_code))
                {
                    // Each run of digits is incremented separately. "A0099" becomes "A100",
                    // because leading zeros are lost, and "12-34" becomes "13-35". An empty or
                    // null code is left as is.
                    _code = System.Text.RegularExpressions.Regex.Replace(_code, @"\d+", m => (decimal.Parse(m.Value) + 1).ToString("F0"));
                }
                // First() throws when the company and branch have no customer group of kind 3, and
                // the catch then ends the action before any insert.
                long _customerGroupId = Pub_CustomerGroup.SelectAllPub_CustomerGroup(CompanyID, BranchID, null).Where(x => x.CustomerGroup_Kind == 3).First().CustomerGroup_ID;

                // Every text field is set to an empty string and every optional reference to null.
                // Only the names, company, registration time and flags carry real values.
                Pub_Customer _customer = new Pub_Customer();
                _customer.Customer_Company_Ref = CompanyID;
                _customer.Customer_FName = Customer_FName;
                _customer.Customer_LName = Customer_LName;
                _customer.Customer_NCode = "";
                _customer.Customer_LFName = "";
                _customer.Customer_LLName = "";
                _customer.Customer_Father = "";
                _customer.Customer_Shsh = "";
                _customer.Customer_SerialSh = "";
                _customer.Customer_BirthDay = null;
                _customer.Customer_BirthLocation = "";
                _customer.Customer_ExportFrom = "";
                _customer.Customer_Sex = 0;
                _customer.Customer_MarriageType = 0;
                _customer.Customer_MarriageDate = null;
                _customer.Customer_Description = "";
                _customer.Customer_Address = "";
                _customer.Customer_PostalCode = "";
                _customer.Customer_Email = "";
                _customer.Customer_Diploma_Ref = null;
                _customer.Customer_Education_Ref = null;
                _customer.Customer_Education_Status = null;
                _customer.Customer_University = "";
                _customer.Customer_DiplomaYear = "";
                _customer.Customer_Average = "";
                _customer.Customer_Job_Ref = null;
                _customer.Customer_JobPlaceName = "";
                _customer.Customer_JobPlaceType = "";
                _customer.Customer_JobUnit = "";
                _customer.Customer_JobDeanery = "";
                _customer.Customer_JobHistory = "";
                _customer.Customer_JobPhone = "";
                _customer.Customer_JobEmail = "";
                _customer.Customer_JobAddress = "";
                _customer.Customer_Country_Ref = null;
                _customer.Customer_Religion_Ref = null;
                _customer.Customer_Province_Ref = null;
                _customer.Customer_City_Ref = null;
                _customer.Customer_RegDate = DateTime.Now;
                _customer.Customer_Active = true;
                _customer.Customer_IsCompany = false;
                _customer.Customer_IsTeacher = false;
                _customer.Customer_CompanyType = (byte)CompanyType.Noe_1;
                _customer.Customer_RFID = "";
                _customer.Customer_Barcode = "";
                _customer.Customer_Picture = "";
                _customer.Customer_Bank = "";
                _customer.Customer_AccountNo = "";
                _customer.Customer_CardNo = "";
                _customer.Customer_Sheba = "";
                _customer.Customer_InsuranceNo = "";
                // Passed by ref so the generated Customer_ID can be used by the branch link and
                // phone inserts below.
                Pub_Customer.InsertPub_Customer(ref _customer);

                Pub_CustomerBranchRel _customerbranchrel = new Pub_CustomerBranchRel();
                _customerbranchrel.CustomerBranchRel_CustomerGroup_Ref = _customerGroupId;
                _customerbranchrel.CustomerBranchRel_Customer_Ref = _customer.Customer_ID;
                _customerbranchrel.CustomerBranchRel_Branch_Ref = BranchID;
                // Kind 3 matches the kind used for the code lookup and the customer group above.
                _customerbranchrel.CustomerBranchRel_Kind = 3;
                _customerbranchrel.CustomerBranchRel_Code = _code;
                _customerbranchrel.CustomerBranchRel_AccCode = 0;
                _customerbranchrel.CustomerBranchRel_Reagent_Ref = null;
                _customerbranchrel.CustomerBranchRel_Visitor_Ref = null;
                _customerbranchrel.CustomerBranchRel_MarketingType_Ref = null;
                _customerbranchrel.CustomerBranchRel_Ok = true;
                _customerbranchrel.CustomerBranchRel_FromWeb = false;
                Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref _customerbranchrel);

                CustomerPhone _customerphone = new CustomerPhone();
                _customerphone.CustomerPhoneRel_Customer_Ref = _customer.Customer_ID;
                _customerphone.CustomerPhoneRel_Phone = PhoneNumber;
                // The phone is stored exactly as normalised above, without the leading-zero trim
                // that Search applies when looking it up.
                _customerphone.CustomerPhoneRel_PhoneType_Ref = 1;
                _customerphone.CustomerPhoneRel_PhoneCaption = "";
                // Passed by ref so the new CustomerPhoneRel_ID can be written onto the call
                // record.
                CustomerPhone.InsertPub_CustomerPhoneRel(ref _customerphone);

                item = Pub_CallerID.SelectPub_CallerID(Guid.Parse(GUID), BranchID);
                // Setting the GUID again keeps it in the response even when no stored record
                // exists for it.
                item.CallerID_GUID = Guid.Parse(GUID);
                item.CallerID_Customer_Ref = _customer.Customer_ID;
                item.CallerID_CustomerPhoneRel_Ref = _customerphone.CustomerPhoneRel_ID;
                item.Customer_FName = Customer_FName;
                item.Customer_LName = Customer_LName;
                // The call record is updated only when it exists (CallerID_ID not 0). Otherwise
                // the customer is still created and only returned to the client.
                if (item.CallerID_ID != 0)
                {
                    Pub_CallerID.UpdatePub_CallerID(item);
                }
            }
            catch (Exception) { }

            return Json(item, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Applies edited fields from a JSON record to the stored record with the same GUID in the
        /// cookie's branch. Returns the stored record, or an empty one when none matches or an
        /// error occurs.
        /// </summary>
        public JsonResult Update(string CallerID = "")
        {
            Pub_CallerID item = new Pub_CallerID();
            try
            {
                long BranchID = 0;
                HttpCookie theCookie = this.Request.Cookies["Solmedex"];
                if (theCookie != null)
                {
                    theCookie = CookieSecurityProvider.Decrypt(theCookie);
                    if (!string.IsNullOrEmpty(theCookie["BranchID"])) { BranchID = long.Parse(theCookie["BranchID"]); }
                }

                MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(CallerID));
                Pub_CallerID _item = new DataContractJsonSerializer(typeof(Pub_CallerID)).ReadObject(ms) as Pub_CallerID;

                // The lookup is scoped by branch, so a GUID from another branch returns an empty
                // record and nothing is updated.
                item = Pub_CallerID.SelectPub_CallerID(_item.CallerID_GUID, BranchID);
                if (item.CallerID_ID != 0)
                {
                    // Only the action, ring, time, description and customer links are copied.
                    // Phone number, branch and GUID keep their stored values.
                    item.CallerID_Action = _item.CallerID_Action;
                    item.CallerID_Ring = _item.CallerID_Ring;
                    item.CallerID_Time = _item.CallerID_Time;
                    item.CallerID_Description = _item.CallerID_Description;
                    item.CallerID_CustomerPhoneRel_Ref = _item.CallerID_CustomerPhoneRel_Ref;
                    item.CallerID_Customer_Ref = _item.CallerID_Customer_Ref;

                    Pub_CallerID.UpdatePub_CallerID(item);
                }
            }
            catch (Exception) { }

            return Json(item, JsonRequestBehavior.AllowGet);
        }
        #endregion
    }
}
