/*
 * Serves the branch-level coding screens: it lists groups and codings, creates, updates, extends
 * and deletes codings, manages Tafsily groups and Tafsily entries and the relations between
 * codings and them, and feeds a selection modal. Every action rebuilds its context from the
 * encrypted request cookie, taking company, branch and year ids from it and using 0 for any key
 * that is absent. Most actions then turn the year id into a year number through Pub_Year before
 * querying. Read actions return partial views and fall back to an empty model on failure. Write
 * actions catch every exception, leave either a success text in TempData["Message"] or an error in
 * TempData["Error"], and redirect to a listing so the next request can show it.
 */
using System;
using System.Web.Mvc;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using BotDetect.Web.Mvc;
using BotDetect;
using BotDetect.Web;
using QuameTia;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using System.Web.Security;
using Stimulsoft.Report.Export;
using System.Net;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing.Imaging;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Every action requires the Branch role. The class keeps no fields, so nothing carries over
    /// between requests except the cookie and TempData.
    /// </summary>
    public class BranchAccountingCodingController : System.Web.Mvc.Controller
    {
        /// <summary>
        /// Decrypts the cookie and parses the named key as a long. It returns 0 when the cookie is
        /// missing or the key is empty. long.Parse throws on non-numeric text, and callers let
        /// their own try blocks catch that.
        /// </summary>
        private long CookieValue(string Key)
        {
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(Cookie[Key]))
                {
                    return long.Parse(Cookie[Key]);
                }
            }

            return 0;
        }

        /// <summary>
        /// Keeps redirects on this site. Any returnUrl that Url.IsLocalUrl rejects becomes the root
        /// path "/", and that includes the empty default.
        /// </summary>
        private string LocalReturnUrl(string returnUrl)
        {
            return Url.IsLocalUrl(returnUrl) ? returnUrl : "/";
        }
        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public System.Web.Mvc.ActionResult Index()
        {
            // Starts as an empty list so the view always gets a model, even when the lookup
            // throws.
            List<Acc_Group> Acc_Group_List = new List<Acc_Group>();

            try
            {
                // Stays 0 when the cookie or its CompanyID key is absent, and that 0 is passed on
                // to the group query unchanged.
                long CompanyID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    }
                }

                Acc_Group_List = Acc_Group.SelectAllAcc_Group(CompanyID);
            }
            catch (Exception ex)
            {
                // The message is stored in TempData for a later view to show, and the view below
                // still renders with the current list.
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/BranchAccounting/Coding/Index.cshtml", Acc_Group_List);
        }

        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public PartialViewResult Data()
        {
            List<Acc_Coding> Acc_Coding_List = new List<Acc_Coding>();

            // Set before the try so the view sees 0 when loading fails as well as when the list is
            // empty.
            ViewBag.CodingID = 0;

            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                long YearID = 0;

                int YearNo;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                    {
                        BranchID = long.Parse(Cookie["BranchID"]);
                    }

                    if (!string.IsNullOrEmpty(Cookie["YearID"]))
                    {
                        YearID = long.Parse(Cookie["YearID"]);
                    }
                }

                // Codings are queried by year number rather than by the cookie's year id, so the
                // id is first resolved through Pub_Year.
                YearNo = Pub_Year.SelectPub_Year(YearID).Year_No;

                // Register, Delete and ModalData pass the same false flag and BranchID, so their
                // checks run against the same list this view shows.
                Acc_Coding_List = Acc_Coding.SelectAllAcc_Coding(CompanyID, YearNo, false, BranchID);

                // The first coding's id becomes the default selection. For example, a list whose
                // first item has Coding_ID 12 gives ViewBag.CodingID = 12, and an empty list gives
                // 0.
                ViewBag.CodingID = (Acc_Coding_List.Count > 0) ? Acc_Coding_List.First().Coding_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchAccounting/Coding/Data.cshtml", Acc_Coding_List);
        }

        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public RedirectResult Register(string Coding_ID = "0", string Coding_Coding_Ref = "0", string Coding_Code = "0",
                                       string Coding_Des = "", string Coding_GroupMain_Ref = "0", string Coding_GroupSub_Ref = "0",
                                       string Coding_Type = "0", string Coding_Kind = "0", string Coding_IsInformation = "",
                                       string Coding_IsClass = "")
        {
            // Form fields arrive as strings with "0" or empty defaults and are parsed inside this
            // try. A non-numeric value therefore ends as the shown error message instead of an
            // unhandled exception. A Coding_ID of "0" means create, and any other value means
            // update that coding.
            try
            {
                // Converts digits to English first and then Arabic characters to their Persian
                // forms, so the description is stored in one consistent form.
                Coding_Des = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Coding_Des));

                long CompanyID = 0;
                long BranchID = 0;
                long YearID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                    {
                        BranchID = long.Parse(Cookie["BranchID"]);
                    }

                    if (!string.IsNullOrEmpty(Cookie["YearID"]))
                    {
                        YearID = long.Parse(Cookie["YearID"]);
                    }
                }

                // The branches are checked in order. First, a code that matches an expired coding
                // in this branch is not saved; instead its id and code go into TempData for the
                // next request. Second, a code with no clash is saved. Otherwise a duplicate-code
                // error is set. Because the expired check comes first, such a code never reaches
                // the duplicate check.
                if (Acc_Coding.ExistsCodingCodeExpired(CompanyID, long.Parse(Coding_Code), BranchID))
                {
                    // Looks up the existing coding by its code within this company and branch,
                    // passing null as the third argument.
                    Acc_Coding ExpiredAcc_Coding = Acc_Coding.SelectAcc_Coding(CompanyID, BranchID, null, long.Parse(Coding_Code));

                    TempData["CodingID"] = ExpiredAcc_Coding.Coding_ID;
                    TempData["CodingCode"] = Coding_Code;
                }
                else if (!Acc_Coding.ExistsCodingCode(CompanyID, long.Parse(Coding_Code), long.Parse(Coding_ID), BranchID))
                {
                    Acc_Coding NewAcc_Coding = new Acc_Coding();
                    NewAcc_Coding.Coding_ID = long.Parse(Coding_ID);

                    // A Coding_Coding_Ref of "0" marks a top-level coding. It gets no parent and
                    // takes its main group, sub group, type and kind from the form. A child coding
                    // records only its parent, and those four properties are not set here.
                    if (Coding_Coding_Ref == "0")
                    {
                        NewAcc_Coding.Coding_Coding_Ref = null;
                        NewAcc_Coding.Coding_GroupMain_Ref = long.Parse(Coding_GroupMain_Ref);
                        NewAcc_Coding.Coding_GroupSub_Ref = long.Parse(Coding_GroupSub_Ref);
                        NewAcc_Coding.Coding_Type = byte.Parse(Coding_Type);
                        NewAcc_Coding.Coding_Kind = byte.Parse(Coding_Kind);
                    }
                    else
                    {
                        NewAcc_Coding.Coding_Coding_Ref = long.Parse(Coding_Coding_Ref);
                    }

                    // A ticked checkbox posts "on" and an unticked one posts nothing. Any other
                    // value, including the empty default, therefore becomes false.
                    NewAcc_Coding.Coding_IsInformation = (Coding_IsInformation == "on");
                    NewAcc_Coding.Coding_IsClass = (Coding_IsClass == "on");

                    // The entered code and the normalized description are stored in the Show
                    // properties.
                    NewAcc_Coding.Coding_ShowCode = long.Parse(Coding_Code);
                    NewAcc_Coding.Coding_ShowDes = Coding_Des;

                    // A new coding records the current year number and is bound to the cookie's
                    // company and branch. The update path does not set these three properties.
                    if (Coding_ID == "0")
                    {
                        int YearNo = Pub_Year.SelectPub_Year(YearID).Year_No;

                        NewAcc_Coding.Coding_Create = YearNo;
                        NewAcc_Coding.Coding_Company_Ref = CompanyID;
                        NewAcc_Coding.Coding_Branch_Ref = BranchID;

                        // Passed by ref, so the insert may replace the object this method holds,
                        // for example to fill in its new id. Nothing here reads it afterwards.
                        Acc_Coding.InsertAcc_Coding(ref NewAcc_Coding);
                    }
                    else
                    {
                        int YearNo = Pub_Year.SelectPub_Year(YearID).Year_No;

                        // An update is allowed only when the coding appears in the list this
                        // branch sees for the current year. Otherwise the thrown message becomes
                        // the error text.
                        if (!Acc_Coding.SelectAllAcc_Coding(CompanyID, YearNo, false, BranchID).Any(c => c.Coding_ID == NewAcc_Coding.Coding_ID))
                        {
                            throw new Exception("سرفصل یافت نشد.");
                        }

                        Acc_Coding.UpdateAcc_Coding(NewAcc_Coding);
                    }

                    // Reached only after a successful insert or update. An exception above skips
                    // it, and the catch sets the error instead.
                    TempData["Message"] = "سرفصل ثبت شد.";
                }
                else
                {
                    TempData["Error"] = "کد تکراری می باشد";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // Every outcome returns to the coding data route, so the TempData values set above are
            // still there on the next request.
            return Redirect("/Branch/Accounting/Coding/Data");
        }

        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public RedirectResult Extend(long ID = 0)
        {
            try
            {
                // Extends the coding with the given id. ID is 0 when the parameter is missing, and
                // any failure from the call becomes the error message. On success it reuses the
                // register success text.
                Acc_Coding.ExtendAcc_Coding(ID);

                TempData["Message"] = "سرفصل ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Branch/Accounting/Coding/Data");
        }

        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                long YearID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(Cookie["YearID"]))
                    {
                        YearID = long.Parse(Cookie["YearID"]);
                    }
                }

                // The year number is used twice: to build the visible list for the check, and as
                // the scope passed to the delete.
                int YearNo = Pub_Year.SelectPub_Year(YearID).Year_No;

                // Company and branch come from CookieValue, which decrypts the cookie once per
                // key. The result matches the inline parsing used for YearID above.
                if (!Acc_Coding.SelectAllAcc_Coding(CookieValue("CompanyID"), YearNo, false, CookieValue("BranchID")).Any(c => c.Coding_ID == ID))
                {
                    throw new Exception("سرفصل یافت نشد.");
                }

                // Runs only after the id has been found among this branch's codings for the
                // current year.
                Acc_Coding.DeleteAcc_Coding(ID, YearNo);

                TempData["Message"] = "سرفصل حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Branch/Accounting/Coding/Data");
        }

        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public PartialViewResult TafsilyGroupData()
        {
            // Starts empty so the partial view always gets a list.
            List<Acc_TafsilyGroup> Acc_TafsilyGroup_List = new List<Acc_TafsilyGroup>();

            ViewBag.TafsilyGroupID = 0;

            try
            {
                long CompanyID = 0;
                long BranchID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                    {
                        BranchID = long.Parse(Cookie["BranchID"]);
                    }
                }

                // Groups are scoped by company and branch only; the year plays no part here.
                Acc_TafsilyGroup_List = Acc_TafsilyGroup.SelectAllAcc_TafsilyGroup(CompanyID, BranchID);

                // Uses the same default-selection rule as Data: the first group's id, or 0 when
                // there are none.
                ViewBag.TafsilyGroupID = (Acc_TafsilyGroup_List.Count > 0) ? Acc_TafsilyGroup_List.First().TafsilyGroup_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchAccounting/Coding/TafsilyGroup.cshtml", Acc_TafsilyGroup_List);
        }

        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public RedirectResult TafsilyGroupDelete(long ID = 0)
        {
            try
            {
                // The id must be among the groups this company and branch can list. If it is not,
                // the not-found message is thrown and caught below.
                if (!Acc_TafsilyGroup.SelectAllAcc_TafsilyGroup(CookieValue("CompanyID"), CookieValue("BranchID")).Any(g => g.TafsilyGroup_ID == ID))
                {
                    throw new Exception("گروه یافت نشد.");
                }

                // An empty result lets the delete go ahead. Any other text blocks it and is added
                // to the error message.
                string CheckDelete = Acc_TafsilyGroup.CanDeleteTafsilyGroup(ID);

                if (!string.IsNullOrEmpty(CheckDelete))
                {
                    // Only leading and trailing dashes and spaces are trimmed. For example, "- A -
                    // B - " becomes "A - B".
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + CheckDelete.Trim(new char[] { '-', ' ' });
                }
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

            // Both outcomes return to the Tafsily group listing route rather than the coding
            // route.
            return Redirect("/Branch/Accounting/Tafsily/Group/Data");
        }

        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public RedirectResult TafsilyGroupRegister(string TafsilyGroup_ID = "0", string TafsilyGroup_Name = "")
        {
            try
            {
                // The local variable has the same name as its type. C# still resolves the static
                // Insert and Update calls below to the type, because the local is of that same
                // type.
                Acc_TafsilyGroup Acc_TafsilyGroup = new Acc_TafsilyGroup();

                Acc_TafsilyGroup.TafsilyGroup_ID = long.Parse(TafsilyGroup_ID);

                // Normalized in the same way as coding descriptions: digits first, then
                // characters.
                Acc_TafsilyGroup.TafsilyGroup_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(TafsilyGroup_Name));

                // Only new groups are bound to the cookie's company and branch. An update sends
                // just the id and the name.
                if (TafsilyGroup_ID == "0")
                {
                    long CompanyID = 0;
                    long BranchID = 0;

                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                        if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                        {
                            CompanyID = long.Parse(Cookie["CompanyID"]);
                        }

                        if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                        {
                            BranchID = long.Parse(Cookie["BranchID"]);
                        }
                    }

                    Acc_TafsilyGroup.TafsilyGroup_Company_Ref = CompanyID;
                    Acc_TafsilyGroup.TafsilyGroup_Branch_Ref = BranchID;

                    // Passed by ref, so the insert may replace the local object, for example to
                    // fill in its id.
                    Acc_TafsilyGroup.InsertAcc_TafsilyGroup(ref Acc_TafsilyGroup);
                }
                else
                {
                    Acc_TafsilyGroup.UpdateAcc_TafsilyGroup(Acc_TafsilyGroup);
                }

                TempData["Message"] = "گروه ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Branch/Accounting/Tafsily/Group/Data");
        }

        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public PartialViewResult TafsilyData(long ID = 0)
        {
            List<Acc_Tafsily> Acc_Tafsily_List = new List<Acc_Tafsily>();

            // Set before the try, so the requested group id reaches the view even when loading
            // fails.
            ViewBag.TafsilyGroupID = ID;

            // An empty string means no code is suggested.
            ViewBag.NewCode = "";

            try
            {
                long BranchID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                    {
                        BranchID = long.Parse(Cookie["BranchID"]);
                    }
                }

                // Entries are listed by group and branch; company is not read in this action.
                Acc_Tafsily_List = Acc_Tafsily.SelectAllAcc_Tafsily(ID, BranchID);

                // Suggests the next code: a maximum of 105 gives "106". When the maximum is 0 or
                // less, NewCode stays empty and no suggestion is shown.
                long NewCode = Acc_Tafsily.SelectAcc_TafsilyMaxCode(ID, BranchID);

                if (NewCode > 0)
                {
                    ViewBag.NewCode = (NewCode + 1).ToString();
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchAccounting/Coding/Tafsily.cshtml", Acc_Tafsily_List);
        }

        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public RedirectResult TafsilyDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // Both values are 0 when the cookie lacks them, and in that case the check below
                // finds nothing and throws.
                long CompanyID = CookieValue("CompanyID");
                long BranchID = CookieValue("BranchID");

                // Goes through every group of this company and branch and asks whether any of its
                // entries has this id. Any stops at the first match, but each group visited costs
                // one more list query.
                if (!Acc_TafsilyGroup.SelectAllAcc_TafsilyGroup(CompanyID, BranchID).Any(g => Acc_Tafsily.SelectAllAcc_Tafsily(g.TafsilyGroup_ID, BranchID).Any(t => t.Tafsily_ID == ID)))
                {
                    throw new Exception("تفصیلی یافت نشد.");
                }

                // Follows the same rule as group deletion: non-empty text means the entry is in
                // use, and nothing is deleted.
                string CheckDelete = Acc_Tafsily.CanDeleteTafsily(ID);

                if (!string.IsNullOrEmpty(CheckDelete))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + CheckDelete.Trim(new char[] { '-', ' ' });
                }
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

            // Returns to the caller's page when returnUrl is local, and to the site root
            // otherwise.
            return Redirect(LocalReturnUrl(returnUrl));
        }

        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public RedirectResult TafsilyRegister(string Tafsily_ID = "0", string Tafsily_TafsilyGroup_Ref = "0", string Tafsily_Code = "0",
                                              string Tafsily_Des = "", string CustomerBranchRel_ID = "0",
                                              string returnUrl = "")
        {
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                long YearID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                    {
                        BranchID = long.Parse(Cookie["BranchID"]);
                    }

                    if (!string.IsNullOrEmpty(Cookie["YearID"]))
                    {
                        YearID = long.Parse(Cookie["YearID"]);
                    }
                }

                // Resolved for every save, but only the insert path uses the year number.
                int YearNo = Pub_Year.SelectPub_Year(YearID).Year_No;

                // On a code clash it returns early with an error. Nothing is saved, and the
                // customer link below is not touched.
                if (QuameTia.Acc_Tafsily.ExistsTafsilyCode(CompanyID, long.Parse(Tafsily_ID), long.Parse(Tafsily_Code), BranchID))
                {
                    TempData["Error"] = "کد تکراری می باشد";

                    return Redirect(LocalReturnUrl(returnUrl));
                }

                Acc_Tafsily Acc_Tafsily = new Acc_Tafsily();

                Acc_Tafsily.Tafsily_ID = long.Parse(Tafsily_ID);

                Acc_Tafsily.Tafsily_TafsilyGroup_Ref = long.Parse(Tafsily_TafsilyGroup_Ref);
                Acc_Tafsily.Tafsily_Code = long.Parse(Tafsily_Code);
                // Normalized in the same way as the coding and group text.
                Acc_Tafsily.Tafsily_Des = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Tafsily_Des));

                // An id of "0" inserts and binds the entry to this company and branch. Any other
                // id updates it without setting those references.
                if (Tafsily_ID == "0")
                {
                    Acc_Tafsily.Tafsily_Company_Ref = CompanyID;
                    Acc_Tafsily.Tafsily_Branch_Ref = BranchID;

                    // Unlike the coding insert, this insert takes the year number as an argument.
                    Acc_Tafsily.InsertAcc_Tafsily(ref Acc_Tafsily, YearNo);
                }
                else
                {
                    Acc_Tafsily.UpdateAcc_Tafsily(Acc_Tafsily);
                }

                // When a CustomerBranchRel_ID other than "0" is posted, that link gets this
                // entry's code as its account code. This happens only after the insert or update
                // has succeeded.
                if (CustomerBranchRel_ID != "0")
                {
                    Pub_CustomerBranchRel UpdatePub_CustomerBranchRel = new Pub_CustomerBranchRel();

                    UpdatePub_CustomerBranchRel.CustomerBranchRel_ID = long.Parse(CustomerBranchRel_ID);
                    UpdatePub_CustomerBranchRel.CustomerBranchRel_Branch_Ref = BranchID;
                    // Reads the code from the saved object. It equals the posted Tafsily_Code
                    // unless the ref insert replaced it.
                    UpdatePub_CustomerBranchRel.CustomerBranchRel_AccCode = Acc_Tafsily.Tafsily_Code;

                    Pub_CustomerBranchRel.UpdatePub_CustomerBranchRel_AccCode(UpdatePub_CustomerBranchRel);
                }

                TempData["Message"] = "تفصیلی ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(LocalReturnUrl(returnUrl));
        }

        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public PartialViewResult RelationData(long ID = 0)
        {
            // Starts empty, so the view gets an empty list when any step below throws.
            List<Acc_Relation> Acc_Relation_List = new List<Acc_Relation>();

            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                long YearID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                    {
                        BranchID = long.Parse(Cookie["BranchID"]);
                    }

                    if (!string.IsNullOrEmpty(Cookie["YearID"]))
                    {
                        YearID = long.Parse(Cookie["YearID"]);
                    }
                }

                int YearNo = Pub_Year.SelectPub_Year(YearID).Year_No;

                // ID is passed as a fourth filter argument; ModalData calls the same method
                // without it.
                Acc_Relation_List = Acc_Relation.SelectAllAcc_Relation(YearNo, CompanyID, BranchID, ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchAccounting/Coding/Relation.cshtml", Acc_Relation_List);
        }

        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public RedirectResult RelationRegister(string Relation_Coding_Ref = "0", string Relation_Tafsily_Ref = "0", string Relation_TafsilyGroup_Ref = "0")
        {
            try
            {
                long YearID = 0;
                long BranchID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(Cookie["YearID"]))
                    {
                        YearID = long.Parse(Cookie["YearID"]);
                    }

                    if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                    {
                        BranchID = long.Parse(Cookie["BranchID"]);
                    }
                }

                int YearNo = Pub_Year.SelectPub_Year(YearID).Year_No;

                // Relations are only ever inserted in this action; there is no update path.
                Acc_Relation Acc_Relation = new Acc_Relation();

                // The branch comes from the cookie. Coding and Tafsily refs come from the form.
                Acc_Relation.Relation_Branch_Ref = BranchID;

                Acc_Relation.Relation_Coding_Ref = long.Parse(Relation_Coding_Ref);
                Acc_Relation.Relation_Tafsily_Ref = long.Parse(Relation_Tafsily_Ref);

                // A group ref of "0" is stored as null, so the relation has no group.
                if (Relation_TafsilyGroup_Ref == "0")
                {
                    Acc_Relation.Relation_TafsilyGroup_Ref = null;
                }
                else
                {
                    Acc_Relation.Relation_TafsilyGroup_Ref = long.Parse(Relation_TafsilyGroup_Ref);
                }

                // Stores the current year number, as Coding_Create does for new codings.
                Acc_Relation.Relation_Create = YearNo;

                Acc_Relation.InsertAcc_Relation(ref Acc_Relation);

                TempData["Message"] = "ارتباط تفصیلی ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Branch/Accounting/Coding/Data");
        }

        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public RedirectResult RelationDelete(long ID = 0, string GroupDelete = "False")
        {
            try
            {
                long YearID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(Cookie["YearID"]))
                    {
                        YearID = long.Parse(Cookie["YearID"]);
                    }
                }

                int YearNo = Pub_Year.SelectPub_Year(YearID).Year_No;

                // GroupDelete is true only for the exact text "True". Because the match is
                // case-sensitive, "true" gives false.
                Acc_Relation.DeleteAcc_Relation(ID, YearNo, GroupDelete == "True");

                TempData["Message"] = "ارتباط تفصیلی حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Branch/Accounting/Coding/Data");
        }

        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public PartialViewResult Modal(string Relation = "True", string SelectLeaf = "True")
        {
            // Both flags go to the view as raw strings here, while ModalData turns SelectLeaf into
            // a bool.
            ViewBag.Relation = Relation;

            ViewBag.SelectLeaf = SelectLeaf;

            return PartialView("~/Views/BranchAccounting/Coding/Modal/Index.cshtml");
        }

        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public PartialViewResult ModalData(string Relation = "True", string SelectLeaf = "True")
        {
            // Created before the try so the view always gets a model. On failure its lists keep
            // whatever values the model type starts with.
            AccountCodingModalModel AccountCodingModalModel = new AccountCodingModalModel();

            // The same string test is used for both flags: only the exact text "True" counts.
            ViewBag.SelectLeaf = (SelectLeaf == "True");

            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                long YearID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                    {
                        BranchID = long.Parse(Cookie["BranchID"]);
                    }

                    if (!string.IsNullOrEmpty(Cookie["YearID"]))
                    {
                        YearID = long.Parse(Cookie["YearID"]);
                    }
                }

                int YearNo = Pub_Year.SelectPub_Year(YearID).Year_No;

                // Uses the same branch- and year-scoped coding query as Data, so the modal lists
                // the same codings.
                AccountCodingModalModel.CodingList = Acc_Coding.SelectAllAcc_Coding(CompanyID, YearNo, false, BranchID);

                // Relations are loaded only when Relation is exactly "True". Otherwise
                // RelationList is not set in this action.
                if (Relation == "True")
                {
                    AccountCodingModalModel.RelationList = Acc_Relation.SelectAllAcc_Relation(YearNo, CompanyID, BranchID);
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchAccounting/Coding/Modal/Data.cshtml", AccountCodingModalModel);
        }
    }
}
