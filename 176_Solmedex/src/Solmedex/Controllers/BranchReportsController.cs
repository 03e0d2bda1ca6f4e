/*
 * Handles a branch user's custom Stimulsoft report records: listing them by type, creating or
 * editing their details, and deleting them along with their .mrt files. Every action reads the
 * company and branch IDs from the decrypted "Solmedex" cookie. Each ID defaults to 0 when the
 * cookie or value is missing, and the IDs scope or check ownership of Pub_Report rows. Delete and
 * Register always end by redirecting to the Data list for a report type, with the outcome carried
 * as a TempData Message or Error. Any exception becomes that Error instead of propagating.
 */
using Solmedex.Models;
using QuameTia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Mvc;
using System.Xml.Serialization;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using System.Dynamic;
using Stimulsoft.Report.Dictionary;

namespace Solmedex.Controllers
{
    public class BranchReportsController : Controller
    {
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0)
        {
            // Stays "0" until the report passes the access check, so the early redirects and any
            // failure before the type is read from the record land on the unfiltered list.
            string _ReportType = "0";
            try
            {
                #region Check Can Delete

                // Runs before the ownership check, so dependency errors are reported for any ID. A
                // non-empty result describes the blocking uses, with surrounding dashes and spaces
                // trimmed for display.
                string Error = QuameTia.Pub_Report.CanDeleteReport(ID);
                if (!string.IsNullOrEmpty(Error))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Error.Trim(new char[] { '-', ' ' });
                    return Redirect("/Branch/Reports/Data/" + _ReportType);
                }

                #endregion

                long _CompanyID = 0;
                long _BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var _WorkLogin = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_WorkLogin["CompanyID"])) _CompanyID = long.Parse(_WorkLogin["CompanyID"]);
                    if (!string.IsNullOrEmpty(_WorkLogin["BranchID"])) _BranchID = long.Parse(_WorkLogin["BranchID"]);
                }

                var _Report = QuameTia.Pub_Report.SelectPub_Report(ID);
                // Locked reports and reports of another company or branch are refused. With no
                // cookie both IDs are 0, so only rows referenced to company 0 and branch 0 would
                // pass.
                if (_Report.Report_Company_Ref != _CompanyID || _Report.Report_Branch_Ref != _BranchID || _Report.Report_Locked == true)
                {
                    TempData["Error"] = "دسترسی به این گزارش وجود ندارد.";
                    return Redirect("/Branch/Reports/Data/" + _ReportType);
                }
                // Report_File is stored with a leading slash and placed under the company folder.
                // For example, company 5 and "/Custom/12.mrt" give "/Mrt/5/Custom/12.mrt". The
                // file is removed before the row, and a file that does not exist is skipped.
                if (System.IO.File.Exists(Server.MapPath("/Mrt/" + _CompanyID + _Report.Report_File))) System.IO.File.Delete(Server.MapPath("/Mrt/" + _CompanyID + _Report.Report_File));

                // Captured so the final redirect returns to the list the deleted report belonged
                // to.
                _ReportType = _Report.Report_Type.ToString();

                Pub_Report.DeletePub_Report(ID);

                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Branch/Reports/Data/" + _ReportType);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(string ID = "0")
        {
            List<QuameTia.Pub_Report> _List = new List<QuameTia.Pub_Report>();

            try
            {
                long _CompanyID = 0;
                long _BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var _WorkLogin = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_WorkLogin["CompanyID"])) _CompanyID = long.Parse(_WorkLogin["CompanyID"]);
                    if (!string.IsNullOrEmpty(_WorkLogin["BranchID"])) _BranchID = long.Parse(_WorkLogin["BranchID"]);
                }

                byte? Report_Type = null;

                // "0" means no type filter (null). Any other value must parse as a byte, otherwise
                // the catch leaves the list empty.
                if (ID != "0")
                    Report_Type = byte.Parse(ID);

                #region Fill List

                _List = QuameTia.Pub_Report.SelectAllPub_Report(_CompanyID, _BranchID, Report_Type, true);

                #endregion
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // On error the partial still renders, with an empty list and the message in TempData.
            return PartialView("~/Views/Branch/Report/Data.cshtml", _List);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            return View("~/Views/Branch/Report/Index.cshtml");
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Report_ID = "0", string Report_Name = "", string Report_LName = "", string Report_Type = "0", string Report_Description = "", string Report_Language = "")
        {
            try
            {
                #region Fill Data

                // Loaded before branching on Report_ID, so the update and insert paths both work
                // on this same object, whose editable fields are overwritten from the form below.
                var Data = QuameTia.Pub_Report.SelectPub_Report(long.Parse(Report_ID));

                // Each text field gets the same normalisation before storing: Persian or Arabic
                // digits become English digits and Arabic letters become their Persian forms.
                string _Report_Name = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Report_Name));
                string _Report_LName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Report_LName));
                string _Report_Description = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Report_Description));

                Data.Report_Name = _Report_Name;
                Data.Report_LName = _Report_LName;
                Data.Report_Description = _Report_Description;
                Data.Report_Type = byte.Parse(Report_Type);
                Data.Report_Language = Report_Language;

                #endregion

                if (Report_ID != "0")
                {
                    long _CompanyID = 0;
                    long _BranchID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        var _WorkLogin = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(_WorkLogin["CompanyID"])) _CompanyID = long.Parse(_WorkLogin["CompanyID"]);
                        if (!string.IsNullOrEmpty(_WorkLogin["BranchID"])) _BranchID = long.Parse(_WorkLogin["BranchID"]);
                    }

                    // Editing is allowed only for reports of the cookie's company and branch; the
                    // lock flag is not consulted on this path.
                    if (Data.Report_Company_Ref != _CompanyID || Data.Report_Branch_Ref != _BranchID)
                    {
                        TempData["Error"] = "دسترسی به این گزارش وجود ندارد.";
                        return Redirect("/Branch/Reports/Data/" + Report_Type);
                    }

                    Pub_Report.UpdatePub_Report(Data);
                }
                else
                {
                    long _CompanyID = 0;
                    long _BranchID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        var _WorkLogin = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(_WorkLogin["CompanyID"])) _CompanyID = long.Parse(_WorkLogin["CompanyID"]);
                        if (!string.IsNullOrEmpty(_WorkLogin["BranchID"])) _BranchID = long.Parse(_WorkLogin["BranchID"]);
                    }

                    // A new report is owned by the current company and branch, starts unlocked and
                    // marked for branch use, and has an empty file path until its ID is known.
                    Data.Report_Company_Ref = _CompanyID;
                    Data.Report_Branch_Ref = _BranchID;
                    Data.Report_Locked = false;
                    Data.Report_File = "";
                    Data.Report_ForBranch = true;

                    // Passed by ref so the generated Report_ID is available afterwards. The file
                    // name depends on that ID, which is why the row is inserted first and updated
                    // again at the end.
                    Pub_Report.InsertPub_Report(ref Data);

                    // For example, a new ID of 12 gives "/Custom/12.mrt".
                    Data.Report_File = "/Custom/" + Data.Report_ID + ".mrt";

                    #region Create Mrt File

                    StiReport _Report = new StiReport();

                    // Type "8" starts from the company's certificate template; every other type is
                    // saved as an empty report definition.
                    if (Report_Type == "8")
                    {
                        _Report.Load(Server.MapPath("~/Mrt/" + _CompanyID + "/Custom/CertificateBranchTemplate.mrt"));
                    }

                    // For company 5 this writes "~/Mrt/5/Custom/12.mrt". If saving throws, the
                    // inserted row remains with an empty Report_File.
                    _Report.Save(Server.MapPath("~/Mrt/" + _CompanyID + Data.Report_File));

                    #endregion

                    // Persists the file path that was set once the ID was known.
                    Pub_Report.UpdatePub_Report(Data);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Branch/Reports/Data/" + Report_Type);
        }
    }
}
