/*
 * Serves a company user's organization chart: a tree of chart units, each holding a list of jobs
 * tied to org levels. Every request reads the company ID from the Solmedex cookie. Data loads the
 * company's levels and chart items, flattens the items into depth-first tree order with
 * AddOrgChart, and selects the first one when the page opens. Register, Delete and the job actions
 * all redirect back to Data, or to a local return URL, and pass their result to the next page
 * through TempData "Message" or "Error". OrgJob returns a partial job list for one chart unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class CompanyOrgChartController : Controller
    {
              #region Method: Index
            [Authorize(Roles = "Company")]
            public ActionResult Index()
            {
                return View("~/Views/Company/OrgChart/Index.cshtml");
            }

            #endregion

              #region Method: Data
            [Authorize(Roles = "Company")]
            public ActionResult Data()
            {
                OrganizationChartModel model = new OrganizationChartModel();
                // Set before the try so the view always finds an OrgChartID: 0 when loading fails
                // or the company has no chart items.
                ViewBag.OrgChartID = 0;
                try
                {
                    // companyId stays 0 when the cookie or its CompanyID entry is missing. A
                    // non-numeric value makes long.Parse throw, and the catch below shows its
                    // message.
                    long companyId = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                            companyId = long.Parse(cookie["CompanyID"]);
                    }
                    // set org level list view
                    model.OrgLevelList = Pub_OrgLevel.SelectAllPub_OrgLevel(companyId);
                    // set org chart items list view
                    List<Pub_OrgChart> chartList = Pub_OrgChart.SelectAllPub_OrgChart(companyId, null);
                    // Starting from a null parentId collects the root items first, each one
                    // followed by its whole subtree.
                    AddOrgChart(ref model, chartList, null);

                    // In tree order the first entry is the first root item, so the page opens with
                    // it selected.
                    ViewBag.OrgChartID = (model.OrgChartList.Count > 0) ? model.OrgChartList.First().OrgChart_ID : 0;
                }
                catch (Exception ex)
                {
                    // On any failure the chart view is still rendered, with whatever the model
                    // held at that point.
                    TempData["Error"] = ex.Message;
                }

                return View("~/Views/Company/OrgChart/Chart.cshtml", model);
            }

            /// <summary>
            /// Add the org chart items to the model instance in tree order.
            /// </summary>
            private void AddOrgChart(ref OrganizationChartModel model, List<Pub_OrgChart> chartList, long? parentId)
            {
                // Recursive pre-order walk: each call scans the whole list for children of
                // parentId, adds a child, then descends into it before moving to the next sibling.
                // Example: A (root), B (parent A), C (root) and D (parent B) come out as A, B, D,
                // C. Items whose parent ID is not among the listed items are never reached.
                foreach (var item in chartList.Where(x => x.OrgChart_Parent_Ref == parentId).ToList())
                {
                    model.OrgChartList.Add(item);
                    AddOrgChart(ref model, chartList, item.OrgChart_ID);
                }
            }

            /// <summary>
            /// Reports whether a chart unit with this ID is among those listed for the cookie's
            /// company. It loads the company's full chart list and searches it in memory.
            /// </summary>
            private bool OwnsOrgChart(long id)
            {
                long companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = long.Parse(cookie["CompanyID"]);
                }
                return Pub_OrgChart.SelectAllPub_OrgChart(companyId, null).Any(x => x.OrgChart_ID == id);
            }
            #endregion

              #region Method: Delete
            [Authorize(Roles = "Company")]
            public RedirectResult Delete(long ID = 0)
            {
                try
                {
                    // A unit outside the caller's company is skipped silently: the redirect
                    // carries no message.
                    if (!OwnsOrgChart(ID))
                        return Redirect("/Company/OrgChart/Data");
                    // A non-empty key from CanDeleteOrgChart means other records still use the
                    // unit. The key is shown with leading and trailing dashes and spaces trimmed,
                    // so "- Jobs - " appears as "Jobs".
                    string deletekey = Pub_OrgChart.CanDeleteOrgChart(ID);
                    if (!string.IsNullOrEmpty(deletekey))
                    {
                        TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + deletekey.Trim(new char[2] { '-', ' ' });
                        return Redirect("/Company/OrgChart/Data");
                    }


                    Pub_OrgChart.DeletePub_OrgChart(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                    return Redirect("/Company/OrgChart/Data");
                }
                catch (Exception ex)
                {
                    TempData["Error"] = ex.Message;
                    return Redirect("/Company/OrgChart/Data");
                }
            }

            #endregion

            #region Method: Register

            [Authorize(Roles = "Company")]
            public RedirectResult Register(string OrgChart_ID = "0", string OrgChart_Parent_Ref = "0", string OrgChart_Name = "0")
            {
                try
                {
                    Pub_OrgChart orgChart = new Pub_OrgChart();
                    // The ID is parsed before the branch, so a non-numeric value throws and ends
                    // in the catch. The string "0" means a new unit.
                    orgChart.OrgChart_ID = long.Parse(OrgChart_ID);
                    // A parent of "0" leaves OrgChart_Parent_Ref at its default instead of parsing
                    // it.
                    if (OrgChart_Parent_Ref != "0")
                        orgChart.OrgChart_Parent_Ref = long.Parse(OrgChart_Parent_Ref);
                    // The name passes through PersianArabicNumberToEnglish and then
                    // ArabicToPersian before it is stored. When the field is omitted, the name
                    // defaults to the literal "0".
                    orgChart.OrgChart_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(OrgChart_Name));

                    if (OrgChart_ID != "0")
                    {
                        // Updates stop here, again without a message, unless the unit belongs to
                        // the cookie's company.
                        if (!OwnsOrgChart(orgChart.OrgChart_ID))
                            return Redirect("/Company/OrgChart/Data");
                        Pub_OrgChart.UpdatePub_OrgChart(orgChart);
                    }
                    else
                    {
                        long companyId = 0;
                        if (Request.Cookies["Solmedex"] != null)
                        {
                            HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                            if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                                companyId = long.Parse(cookie["CompanyID"]);
                        }
                        // A new unit takes its company from the cookie, or 0 when the cookie lacks
                        // one.
                        orgChart.OrgChart_Company_Ref = companyId;

                        // Passed by ref, so InsertPub_OrgChart can write back into orgChart.
                        Pub_OrgChart.InsertPub_OrgChart(ref orgChart);
                    }
                    return Redirect("/Company/OrgChart/Data");
                }
                catch (Exception ex)
                {
                    TempData["Error"] = ex.Message;
                    return Redirect("/Company/OrgChart/Data");
                }
            }
            #endregion

              #region Method: OrgJob
            [Authorize(Roles = "Company")]
            public PartialViewResult OrgJob(long ID = 0)
            {
                List<Pub_OrgJob> jobList = new List<Pub_OrgJob>();
                // Stored before the query, so the partial view gets the chart ID even when loading
                // the jobs throws.
                ViewBag.OrgChartID = ID;
                try
                {
                    // set org job list view
                    jobList = Pub_OrgJob.SelectAllPub_OrgJob(ID);
                }
                catch (Exception ex)
                {
                    TempData["Error"] = ex.Message;
                }
                return PartialView("~/Views/Company/OrgChart/Job.cshtml", jobList);
            }

            #endregion

            #region Method: OrgJobRegister
            [Authorize(Roles = "Company")]
            public RedirectResult OrgJobRegister(string OrgJob_ID = "0", string OrgJob_OrgChart_Ref = "0", string OrgJob_OrgLevel_Ref = "0", string OrgJob_Code = "0", string OrgJob_Name = "", string returnUrl = "")
            {
                // Url.IsLocalUrl is false for an empty value and for absolute URLs, so both fall
                // back to the Data page. The same target is used on success and on error.
                if (!Url.IsLocalUrl(returnUrl))
                    returnUrl = "/Company/OrgChart/Data";
                try
                {
                    Pub_OrgJob orgJob = new Pub_OrgJob();
                    // Every numeric field is parsed up front. A non-numeric or out-of-range value
                    // throws before any database call and is reported through TempData.
                    orgJob.OrgJob_ID = long.Parse(OrgJob_ID);
                    orgJob.OrgJob_OrgLevel_Ref = long.Parse(OrgJob_OrgLevel_Ref);
                    orgJob.OrgJob_OrgChart_Ref = long.Parse(OrgJob_OrgChart_Ref);
                    orgJob.OrgJob_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(OrgJob_Name));
                    orgJob.OrgJob_Code = int.Parse(OrgJob_Code);

                    // The raw string decides the path: "0" inserts and any other ID updates.
                    if (OrgJob_ID != "0")
                    {
                        Pub_OrgJob.UpdatePub_OrgJob(orgJob);
                    }
                    else
                    {
                        Pub_OrgJob.InsertPub_OrgJob(ref orgJob);
                    }
                    TempData["Message"] = "اطلاعات ثبت شد.";
                    return Redirect(returnUrl);
                }
                catch (Exception ex)
                {
                    TempData["Error"] = ex.Message;
                    return Redirect(returnUrl);
                }
            }
            #endregion

              #region Method: OrgJobDelete
            [Authorize(Roles = "Company")]
            public RedirectResult OrgJobDelete(long ID = 0, string returnUrl = "")
            {
                if (!Url.IsLocalUrl(returnUrl))
                    returnUrl = "/Company/OrgChart/Data";
                try
                {
                    // Deletes the job by ID directly. Any exception's message goes to TempData,
                    // and the user is still sent to returnUrl.
                    Pub_OrgJob.DeletePub_OrgJob(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                    return Redirect(returnUrl);
                }
                catch (Exception ex)
                {
                    TempData["Error"] = ex.Message;
                    return Redirect(returnUrl);
                }
            }

            #endregion

    }
}
