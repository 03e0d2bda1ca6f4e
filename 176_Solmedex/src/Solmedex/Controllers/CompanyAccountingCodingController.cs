/*
 * Serves the company-side pages for a chart of accounting codes, the detail ("Tafsily") accounts
 * and their groups, and the relations that link codings to detail accounts or detail groups. Each
 * action restricted to the Company role reads the company and the fiscal-year record ID from the
 * encrypted "Solmedex" cookie, defaulting each to 0 when the cookie or value is absent, and turns
 * the year ID into a year number through Pub_Year. List actions return partial views, and write
 * actions redirect back to a list page. Outcomes travel through TempData as "Message" or "Error",
 * so every exception, including a failed long.Parse of a form field, becomes an error message
 * rather than an error page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Actions here never throw to the caller: each wraps its work in try/catch and still returns
    /// its view or redirect, with any failure recorded in TempData["Error"].
    /// </summary>
    public class CompanyAccountingCodingController : Controller
    {
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            // Created before the try so the view gets an empty list, not null, when reading the
            // cookie or loading the groups fails.
            List<Acc_Group> AccGroups = new List<Acc_Group>();
            try
            {
                long CompanyID = 0;

                // Without the cookie, CompanyID stays 0 and the group query still runs with that
                // value.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie SolmedexCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    // An empty or missing CompanyID entry keeps the default 0, while a non-numeric
                    // one makes long.Parse throw into the catch below.
                    if (!string.IsNullOrEmpty(SolmedexCookie["CompanyID"]))
                        CompanyID = long.Parse(SolmedexCookie["CompanyID"]);
                }

                // Groups are loaded per company only, with no year filter, unlike the coding list
                // in Data.
                AccGroups = Acc_Group.SelectAllAcc_Group(CompanyID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/CompanyAccounting/Coding/Index.cshtml", AccGroups);
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult Data()
        {
            // ViewBag.CodingID is set to 0 before the try so the view always has a value, even
            // when the lookup fails.
            List<Acc_Coding> CodingList = new List<Acc_Coding>();
            ViewBag.CodingID = 0;

            try
            {
                long CompanyID = 0;
                long YearID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie SolmedexCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(SolmedexCookie["CompanyID"]))
                        CompanyID = long.Parse(SolmedexCookie["CompanyID"]);

                    if (!string.IsNullOrEmpty(SolmedexCookie["YearID"]))
                        YearID = long.Parse(SolmedexCookie["YearID"]);
                }

                // The coding list is filtered by the year number, not the year record ID stored in
                // the cookie, so the ID is first resolved through Pub_Year.
                int yearNo = Pub_Year.SelectPub_Year(YearID).Year_No;

                CodingList = Acc_Coding.SelectAllAcc_Coding(CompanyID, yearNo);

                // Gives the view the ID of the first coding in the returned order, or 0 for an
                // empty list.
                ViewBag.CodingID = CodingList.Count > 0 ? CodingList.First().Coding_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/CompanyAccounting/Coding/Data.cshtml", CodingList);
        }

        /// <summary>
        /// Handles both create and edit: Coding_ID "0" means a new coding, and any other value is
        /// the ID to update. All inputs arrive as strings and are parsed inside the try, so a
        /// non-numeric field ends as an error message.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string Coding_ID = "0", string Coding_Coding_Ref = "0", string Coding_Code = "0",
                                       string Coding_Des = "", string Coding_GroupMain_Ref = "0", string Coding_GroupSub_Ref = "0",
                                       string Coding_Type = "0", string Coding_Kind = "0", string Coding_IsInformation = "", string Coding_IsClass = "")
        {
            try
            {
                // The description is normalized before any checks, with Persian and Arabic digits
                // turned into English ones and Arabic letters mapped to Persian.
                Coding_Des = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Coding_Des));

                long CompanyID = 0;
                long YearID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie SolmedexCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(SolmedexCookie["CompanyID"]))
                        CompanyID = long.Parse(SolmedexCookie["CompanyID"]);

                    if (!string.IsNullOrEmpty(SolmedexCookie["YearID"]))
                        YearID = long.Parse(SolmedexCookie["YearID"]);
                }

                // The expired-code check runs before the duplicate check. When it matches, nothing
                // is saved; the ID of the existing coding and the entered code go to TempData for
                // the Data page to use.
                if (Acc_Coding.ExistsCodingCodeExpired(CompanyID, long.Parse(Coding_Code)))
                {
                    // The two nulls leave the other lookup criteria unset, so the existing coding
                    // is found by company and code alone.
                    Acc_Coding Coding = Acc_Coding.SelectAcc_Coding(CompanyID, null, null, long.Parse(Coding_Code));

                    TempData["CodingID"] = Coding.Coding_ID;
                    TempData["CodingCode"] = Coding_Code;
                }
                else if (Acc_Coding.ExistsCodingCode(CompanyID, long.Parse(Coding_Code), long.Parse(Coding_ID)))
                    TempData["Error"] = "کد تکراری می باشد";
                else
                {
                    Acc_Coding Coding = new Acc_Coding();

                    Coding.Coding_ID = long.Parse(Coding_ID);

                    // Coding_Coding_Ref "0" marks a top-level coding that carries its own main
                    // group, sub group, type and kind. Any other value is the parent coding's ID,
                    // and those four fields are left unset on the object.
                    if (Coding_Coding_Ref == "0")
                    {
                        Coding.Coding_Coding_Ref = null;
                        Coding.Coding_GroupMain_Ref = long.Parse(Coding_GroupMain_Ref);
                        Coding.Coding_GroupSub_Ref = long.Parse(Coding_GroupSub_Ref);
                        // Type and kind are parsed as byte, so a value above 255 or below 0 throws
                        // an OverflowException and is reported as an error.
                        Coding.Coding_Type = byte.Parse(Coding_Type);
                        Coding.Coding_Kind = byte.Parse(Coding_Kind);
                    }
                    else
                        Coding.Coding_Coding_Ref = long.Parse(Coding_Coding_Ref);

                    // HTML checkboxes post "on" only when ticked and are absent otherwise, so a
                    // missing value, which arrives as the default "", reads as false.
                    Coding.Coding_IsInformation = Coding_IsInformation == "on";
                    Coding.Coding_IsClass = Coding_IsClass == "on";
                    // The entered code and description are stored in the ShowCode and ShowDes
                    // fields.
                    Coding.Coding_ShowCode = long.Parse(Coding_Code);
                    Coding.Coding_ShowDes = Coding_Des;

                    // Only inserts get the creation year number and the company reference; updates
                    // send the object without setting them.
                    if (Coding_ID == "0")
                    {
                        int codingCreate = Pub_Year.SelectPub_Year(YearID).Year_No;
                        Coding.Coding_Create = codingCreate;
                        Coding.Coding_Company_Ref = CompanyID;

                        // The object is passed by ref, so the insert call can replace the caller's
                        // instance.
                        Acc_Coding.InsertAcc_Coding(ref Coding);
                    }
                    else
                        Acc_Coding.UpdateAcc_Coding(Coding);

                    TempData["Message"] = "سرفصل ثبت شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/Accounting/Coding/Data");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Extend(long ID = 0)
        {
            try
            {
                Acc_Coding.ExtendAcc_Coding(ID);

                TempData["Message"] = "سرفصل ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/Accounting/Coding/Data");
        }

        /// <summary>
        /// Deletion depends on the year: the coding ID is sent together with the current year
        /// number.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // With no cookie or no YearID entry, the year record ID 0 is passed to Pub_Year.
                long YearID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie SolmedexCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(SolmedexCookie["YearID"]))
                        YearID = long.Parse(SolmedexCookie["YearID"]);
                }

                int yearNo = Pub_Year.SelectPub_Year(YearID).Year_No;

                Acc_Coding.DeleteAcc_Coding(ID, yearNo);

                TempData["Message"] = "سرفصل حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/Accounting/Coding/Data");
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult TafsilyGroupData()
        {
            // The group list is held in a variable named CodingList, a name the detail and
            // relation actions below reuse for their own lists.
            List<Acc_TafsilyGroup> CodingList = new List<Acc_TafsilyGroup>();
            ViewBag.TafsilyGroupID = 0;

            try
            {
                long CompanyID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie SolmedexCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(SolmedexCookie["CompanyID"]))
                        CompanyID = long.Parse(SolmedexCookie["CompanyID"]);
                }

                CodingList = Acc_TafsilyGroup.SelectAllAcc_TafsilyGroup(CompanyID);

                ViewBag.TafsilyGroupID = CodingList.Count > 0 ? CodingList.First().TafsilyGroup_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/CompanyAccounting/Coding/TafsilyGroup.cshtml", CodingList);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult TafsilyGroupDelete(long ID = 0)
        {
            try
            {
                // CanDeleteTafsilyGroup returns text naming what still uses the group; an empty or
                // null result means deletion may go ahead.
                string error = Acc_TafsilyGroup.CanDeleteTafsilyGroup(ID);

                if (!string.IsNullOrEmpty(error))
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + error.Trim('-', ' ');
                else
                {
                    Acc_TafsilyGroup.DeleteAcc_TafsilyGroup(ID);
                    TempData["Message"] = "گروه حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/Accounting/Tafsily/Group/Data");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult TafsilyGroupRegister(string TafsilyGroup_ID = "0", string TafsilyGroup_Name = "")
        {
            try
            {
                Acc_TafsilyGroup Coding = new Acc_TafsilyGroup();

                Coding.TafsilyGroup_ID = long.Parse(TafsilyGroup_ID);
                Coding.TafsilyGroup_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(TafsilyGroup_Name));

                // The company is read from the cookie only for new groups, since an update sends
                // just the ID and name.
                if (TafsilyGroup_ID == "0")
                {
                    long CompanyID = 0;

                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie SolmedexCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                        if (!string.IsNullOrEmpty(SolmedexCookie["CompanyID"]))
                            CompanyID = long.Parse(SolmedexCookie["CompanyID"]);
                    }

                    Coding.TafsilyGroup_Company_Ref = CompanyID;

                    Acc_TafsilyGroup.InsertAcc_TafsilyGroup(ref Coding);
                }
                else
                    Acc_TafsilyGroup.UpdateAcc_TafsilyGroup(Coding);

                TempData["Message"] = "گروه ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/Accounting/Tafsily/Group/Data");
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult TafsilyData(long ID = 0)
        {
            List<Acc_Tafsily> CodingList = new List<Acc_Tafsily>();
            ViewBag.TafsilyGroupID = ID;
            ViewBag.NewCode = "";

            try
            {
                CodingList = Acc_Tafsily.SelectAllAcc_Tafsily(ID);

                // The next code is suggested as the highest code plus one, so a maximum of 1005
                // gives "1006". When the maximum is 0 or less, NewCode stays "" and the form has
                // no suggestion.
                long newCode = Acc_Tafsily.SelectAcc_TafsilyMaxCode(ID);

                if (newCode > 0)
                    ViewBag.NewCode = (newCode + 1).ToString();
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/CompanyAccounting/Coding/Tafsily.cshtml", CodingList);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult TafsilyDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // The same usage check as for groups: a non-empty result blocks the delete and is
                // shown, trimmed, as the error.
                string error = Acc_Tafsily.CanDeleteTafsily(ID);

                if (!string.IsNullOrEmpty(error))
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + error.Trim('-', ' ');
                else
                {
                    Acc_Tafsily.DeleteAcc_Tafsily(ID);
                    TempData["Message"] = "تفصیلی حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(LocalReturnUrl(returnUrl));
        }

        /// <summary>
        /// Url.IsLocalUrl accepts only relative paths on this site, so an empty, absolute or
        /// external returnUrl falls back to the detail-group data page.
        /// </summary>
        private string LocalReturnUrl(string returnUrl)
        {
            return Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Accounting/Tafsily/Group/Data";
        }

        [Authorize(Roles = "Company")]
        public RedirectResult TafsilyRegister(string Tafsily_ID = "0", string Tafsily_TafsilyGroup_Ref = "0", string Tafsily_Code = "0",
                                              string Tafsily_Des = "", string Customer_ID = "0", string returnUrl = "")
        {
            try
            {
                long CompanyID = 0;
                long YearID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie SolmedexCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(SolmedexCookie["CompanyID"]))
                        CompanyID = long.Parse(SolmedexCookie["CompanyID"]);

                    if (!string.IsNullOrEmpty(SolmedexCookie["YearID"]))
                        YearID = long.Parse(SolmedexCookie["YearID"]);
                }

                int YearNo = Pub_Year.SelectPub_Year(YearID).Year_No;

                // The duplicate check passes the current Tafsily_ID so that an edit does not
                // conflict with its own code.
                if (Acc_Tafsily.ExistsTafsilyCode(CompanyID, long.Parse(Tafsily_ID),
                                                  long.Parse(Tafsily_Code)))
                {
                    TempData["Error"] = "کد تکراری می باشد";

                    // Returns at once on a duplicate, so no insert, update or customer link takes
                    // place.
                    return Redirect(LocalReturnUrl(returnUrl));
                }

                Acc_Tafsily Coding = new Acc_Tafsily();

                Coding.Tafsily_ID = long.Parse(Tafsily_ID);
                Coding.Tafsily_TafsilyGroup_Ref = long.Parse(Tafsily_TafsilyGroup_Ref);
                Coding.Tafsily_Code = long.Parse(Tafsily_Code);
                // The description gets the same digit and letter normalization as the coding and
                // group names.
                Coding.Tafsily_Des = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Tafsily_Des));

                if (Tafsily_ID == "0")
                {
                    Coding.Tafsily_Company_Ref = CompanyID;

                    // Only the insert gets the company reference and the year number; the update
                    // call takes the object alone.
                    Acc_Tafsily.InsertAcc_Tafsily(ref Coding, YearNo);
                }
                else
                    Acc_Tafsily.UpdateAcc_Tafsily(Coding);

                // A non-zero Customer_ID stores this detail account's code on that customer's
                // branch relation, and the code is read from the saved object after the insert or
                // update.
                if (Customer_ID != "0")
                {
                    Pub_CustomerBranchRel CustBranch = new Pub_CustomerBranchRel();

                    // The relation ID and branch reference are sent as 0, and only the customer
                    // reference and account code carry data.
                    CustBranch.CustomerBranchRel_ID = 0;
                    CustBranch.CustomerBranchRel_Customer_Ref = long.Parse(Customer_ID);
                    CustBranch.CustomerBranchRel_Branch_Ref = 0;
                    CustBranch.CustomerBranchRel_AccCode = Coding.Tafsily_Code;

                    Pub_CustomerBranchRel.UpdatePub_CustomerBranchRel_AccCode(CustBranch);
                }

                TempData["Message"] = "تفصیلی ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(LocalReturnUrl(returnUrl));
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult RelationData(long ID = 0)
        {
            List<Acc_Relation> CodingList = new List<Acc_Relation>();

            try
            {
                long CompanyID = 0;
                long YearID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie SolmedexCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(SolmedexCookie["CompanyID"]))
                        CompanyID = long.Parse(SolmedexCookie["CompanyID"]);

                    if (!string.IsNullOrEmpty(SolmedexCookie["YearID"]))
                        YearID = long.Parse(SolmedexCookie["YearID"]);
                }

                int YearNo = Pub_Year.SelectPub_Year(YearID).Year_No;

                CodingList = Acc_Relation.SelectAllAcc_Relation(YearNo, CompanyID, null, ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/CompanyAccounting/Coding/Relation.cshtml", CodingList);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult RelationRegister(string Relation_Coding_Ref = "0", string Relation_Tafsily_Ref = "0", string Relation_TafsilyGroup_Ref = "0")
        {
            try
            {
                long YearID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie SolmedexCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(SolmedexCookie["YearID"]))
                        YearID = long.Parse(SolmedexCookie["YearID"]);
                }

                int YearNo = Pub_Year.SelectPub_Year(YearID).Year_No;

                Acc_Relation Coding = new Acc_Relation();

                Coding.Relation_Coding_Ref = long.Parse(Relation_Coding_Ref);
                Coding.Relation_Tafsily_Ref = long.Parse(Relation_Tafsily_Ref);

                // A group reference of "0" is stored as null instead of 0.
                if (Relation_TafsilyGroup_Ref == "0")
                    Coding.Relation_TafsilyGroup_Ref = null;
                else
                    Coding.Relation_TafsilyGroup_Ref = long.Parse(Relation_TafsilyGroup_Ref);

                // Relation_Create holds the year number, not the year record ID, matching
                // Coding_Create in Register.
                Coding.Relation_Create = YearNo;

                Acc_Relation.InsertAcc_Relation(ref Coding);

                TempData["Message"] = "ارتباط تفصیلی ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/Accounting/Coding/Data");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult RelationDelete(long ID = 0, string GroupDelete = "False")
        {
            try
            {
                long YearID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie SolmedexCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(SolmedexCookie["YearID"]))
                        YearID = long.Parse(SolmedexCookie["YearID"]);
                }

                int YearNo = Pub_Year.SelectPub_Year(YearID).Year_No;

                Acc_Relation.DeleteAcc_Relation(ID, YearNo, GroupDelete == "True");

                TempData["Message"] = "ارتباط تفصیلی حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/Accounting/Coding/Data");
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult Modal(string Relation = "True", string SelectLeaf = "True")
        {
            ViewBag.Relation = Relation;
            ViewBag.SelectLeaf = SelectLeaf;

            return PartialView("~/Views/CompanyAccounting/Coding/Modal/Index.cshtml");
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult ModalData(string Relation = "True", string SelectLeaf = "True")
        {
            AccountCodingModalModel Model = new AccountCodingModalModel();

            // Unlike Modal, SelectLeaf is turned into a bool here, and only the exact string
            // "True" gives true.
            ViewBag.SelectLeaf = SelectLeaf == "True";

            try
            {
                long CompanyID = 0;
                long YearID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie SolmedexCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(SolmedexCookie["CompanyID"]))
                        CompanyID = long.Parse(SolmedexCookie["CompanyID"]);

                    if (!string.IsNullOrEmpty(SolmedexCookie["YearID"]))
                        YearID = long.Parse(SolmedexCookie["YearID"]);
                }

                // The year number is needed both for the coding list and for the relation list
                // below.
                int YearNo = Pub_Year.SelectPub_Year(YearID).Year_No;

                Model.CodingList = Acc_Coding.SelectAllAcc_Coding(CompanyID, YearNo);

                // Relations are loaded only when Relation is exactly "True"; otherwise
                // Model.RelationList keeps whatever the model's constructor gives it.
                if (Relation == "True")
                    Model.RelationList = Acc_Relation.SelectAllAcc_Relation(YearNo, CompanyID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/CompanyAccounting/Coding/Modal/Data.cshtml", Model);
        }
    }
}
