/*
 * Serves the company-role pages that manage asset coding records and, under each record, its
 * images, property values and placement records. Listing actions return a main view or partial
 * views, and write actions apply form posts and then redirect. Each action takes the company ID
 * from a decrypted cookie, through GetCompanyID or an inline copy of it. That ID scopes the
 * listings and the code-uniqueness check, and OwnsAssetCoding uses it to tie delete requests to
 * records of that company. Write actions catch every exception and store the outcome in TempData
 * under "Message" or "Error" before redirecting through SafeReturnUrl. Data also offers a
 * suggested next code built from the current maximum codes.
 */
using ClosedXML.Excel;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using QuameTia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using System.Web.UI.WebControls;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    public class CompanyAssetCodingController : Controller
    {
        /// <summary>
        /// Rows per page in Data. The same value feeds both the page-count calculation and the
        /// paged query, so the clamped page index matches the rows returned.
        /// </summary>
        int pageSize = 10;

        /// <summary>
        /// مشاهده لیست کدگذاری قطعات و تجهیزات و ماشین آلات
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            // The model is created before the try so the view still renders, with whatever lists
            // were filled, if the cookie read or a query throws. The exception text is then shown
            // through TempData["Error"].
            AssetCodingModel model = new AssetCodingModel();
            try
            {
                // Stays 0 when the cookie or its CompanyID value is missing, and the queries below
                // then run with company 0. A non-numeric value makes Int64.Parse throw, which
                // lands in the catch.
                long companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        companyID = Int64.Parse(cookie["CompanyID"]);
                    }
                }
                model.StuffList = Str_Stuff.SelectAllStr_Stuff(companyID, null, null, null, false, true);
                model.PropertyList = Ast_Properties.SelectAllAst_Properties(companyID, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/CompanyAsset/Coding/Index.cshtml", model);
        }

        /// <summary>
        ///  دریافت قسمت اطلاعاتی کدگذاری قطعات و تجهیزات و ماشین آلات
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1)
        {
            AssetCodingDataModel model = new AssetCodingDataModel();
            // These ViewBag defaults are set before the try, so the partial view always has them
            // even when the count or list query fails.
            ViewBag.AssetCodingID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = PageIndex;
            try
            {
                long companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        companyID = Int64.Parse(cookie["CompanyID"]);
                    }
                }
                int pageIndex = PageIndex;
                // The requested page is clamped after the count is known. The upper bound is
                // applied first and the lower bound second, so a page count of 0 still ends at
                // page 1. Example: with PageIndex 7 and a page count of 3, pageIndex becomes 3;
                // with a page count of 0 it becomes 0 and then 1.
                int pageCount = GlobalFunctions.GetPageCount(Ast_AssetCoding.SelectAllAst_AssetCodingCount(companyID, null), pageSize);
                if (pageIndex > pageCount)
                {
                    pageIndex = pageCount;
                }
                if (pageIndex <= 0)
                {
                    pageIndex = 1;
                }

                model.AssetCodingList = Ast_AssetCoding.SelectAllAst_AssetCoding(pageIndex, pageSize, companyID, null);
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
                // The first row's ID on the page goes to the view as AssetCodingID, or 0 when the
                // page has no rows.
                ViewBag.AssetCodingID = model.AssetCodingList.Count > 0 ? model.AssetCodingList.First().AssetCoding_ID : 0;
                model.NewCodeList = Ast_AssetCoding.SelectAllAst_AssetCodingMaxCode(companyID);
                // The codes returned here are changed in place, so the view receives suggested
                // codes rather than the stored maximums.
                foreach (Ast_AssetCoding item in model.NewCodeList)
                {
                    if (!String.IsNullOrEmpty(item.AssetCoding_Code))
                    {
                        // Every run of digits in the code is replaced by its value plus one.
                        // Leading zeros are lost because the number is reformatted with F0.
                        // Example: "P12-0049" becomes "P13-50". Decimal.Parse copes with digit
                        // runs longer than a long can hold, and a run too large even for decimal
                        // throws into the catch.
                        item.AssetCoding_Code = Regex.Replace(item.AssetCoding_Code, @"\d+", m => (Decimal.Parse(m.Value) + 1).ToString("F0"));
                    }
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/CompanyAsset/Coding/Data.cshtml", model);
        }

        /// <summary>
        /// حذف اطلاعات
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Delete(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                // The coding must belong to the cookie's company before anything else runs.
                // Otherwise the thrown exception's message reaches TempData through the catch and
                // nothing is checked or deleted.
                if (!OwnsAssetCoding(ID, GetCompanyID()))
                {
                    throw new UnauthorizedAccessException("دسترسی به این اطلاعات مجاز نیست.");
                }
                // A non-empty result means other records still use this coding. Dashes and spaces
                // at its ends are trimmed before it is appended to the error, and the record is
                // kept.
                string error = Ast_AssetCoding.CanDeleteAssetCoding(ID);
                if (!String.IsNullOrEmpty(error))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + error.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    Ast_AssetCoding.DeleteAst_AssetCoding(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(SafeReturnUrl(returnUrl));
        }

        /// <summary>
        /// ثبت اطلاعات
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string AssetCoding_ID = "0", string AssetCoding_Stuff_Ref = "0", string AssetCoding_Code = "", string AssetCoding_Name = "", string AssetCoding_Type = "0", string AssetCoding_Status = "0", string AssetCoding_PurchaseDate = "", string AssetCoding_Price = "0", string AssetCoding_UseDate = "", string AssetCoding_Description = "", string returnUrl = "")
        {
            try
            {
                long companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        companyID = Int64.Parse(cookie["CompanyID"]);
                    }
                }
                // The code is checked first, together with the stuff ref, the record ID and the
                // company. On a match the action redirects with an error before any record is
                // loaded or saved. A non-numeric ID or stuff ref throws here and reaches the
                // catch.
                if (Ast_AssetCoding.ExistsAssetCodingCode(Int64.Parse(AssetCoding_Stuff_Ref), Int64.Parse(AssetCoding_ID), AssetCoding_Code, companyID,null))
                {
                    TempData["Error"] = "کد قبلاً مورد استفاده قرار گرفته است";
                    return Redirect(SafeReturnUrl(returnUrl));
                }
                // The same load serves both insert and update. For an existing ID, the company
                // check below must pass before any field is overwritten. For ID "0" that check is
                // skipped, and the company is set at insert instead.
                Ast_AssetCoding item = Ast_AssetCoding.SelectAst_AssetCoding(Int64.Parse(AssetCoding_ID));
                if (AssetCoding_ID != "0" && item.AssetCoding_Company_Ref != companyID)
                {
                    throw new UnauthorizedAccessException("دسترسی به این اطلاعات مجاز نیست.");
                }
                item.AssetCoding_Stuff_Ref = Int64.Parse(AssetCoding_Stuff_Ref);
                item.AssetCoding_Code = AssetCoding_Code;
                item.AssetCoding_Name = AssetCoding_Name;
                item.AssetCoding_Type = byte.Parse(AssetCoding_Type);
                item.AssetCoding_Status = byte.Parse(AssetCoding_Status);
                // An empty date string clears the stored date. Any other value goes through
                // ConvertPersianDate, and a failing conversion aborts the save through the catch.
                if (String.IsNullOrEmpty(AssetCoding_PurchaseDate))
                {
                    item.AssetCoding_PurchaseDate = null;
                }
                else
                {
                    item.AssetCoding_PurchaseDate = GlobalFunctions.ConvertPersianDate(AssetCoding_PurchaseDate);
                }
                // The price must parse as a decimal. An empty or malformed value throws and
                // nothing is saved.
                item.AssetCoding_Price = Decimal.Parse(AssetCoding_Price);
                if (String.IsNullOrEmpty(AssetCoding_UseDate))
                {
                    item.AssetCoding_UseDate = null;
                }
                else
                {
                    item.AssetCoding_UseDate = GlobalFunctions.ConvertPersianDate(AssetCoding_UseDate);
                }
                item.AssetCoding_Description = AssetCoding_Description;

                // Insert or update is chosen by comparing the posted ID string with "0", not by
                // its parsed value.
                if (AssetCoding_ID != "0")
                {
                    Ast_AssetCoding.UpdateAst_AssetCoding(item);
                }
                else
                {
                    // A new record gets the cookie's company and starts with no branch and no
                    // charge place. An update keeps those fields exactly as they were loaded.
                    item.AssetCoding_Company_Ref = companyID;
                    item.AssetCoding_Branch_Ref = null;
                    item.AssetCoding_ChargePlace_Ref = null;
                    Ast_AssetCoding.InsertAst_AssetCoding(ref item);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(SafeReturnUrl(returnUrl));
        }

        /// <summary>
        ///  دریافت قسمت تصاویر کدگذاری قطعات و تجهیزات و ماشین آلات
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Images(Int64 ID = 0)
        {
            List<Ast_CodingImage> model = new List<Ast_CodingImage>();
            // The coding ID is put in ViewBag before the query so the partial's forms can post
            // back to the right parent even if loading fails.
            ViewBag.AssetCodingID = ID;
            try
            {
                model = Ast_CodingImage.SelectAllAst_CodingImage(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/CompanyAsset/Coding/Images.cshtml", model);
        }

        /// <summary>
        /// حذف تصویر
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult ImageDelete(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                // Ownership is checked through the image's parent coding, so the file and the row
                // are only removed for the cookie's company.
                Ast_CodingImage item = Ast_CodingImage.SelectAst_CodingImage(ID);
                if (!OwnsAssetCoding(item.CodingImage_AssetCoding_Ref, GetCompanyID()))
                {
                    throw new UnauthorizedAccessException("دسترسی به این اطلاعات مجاز نیست.");
                }
                // The file under /Files is removed first and the row second. A file that is
                // already missing does not block the row delete, but a failing file delete leaves
                // the row in place.
                if (System.IO.File.Exists(Server.MapPath("/Files/" + item.CodingImage_Path)))
                {
                    System.IO.File.Delete(Server.MapPath("/Files/" + item.CodingImage_Path));
                }
                Ast_CodingImage.DeleteAst_CodingImage(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(SafeReturnUrl(returnUrl));
        }

        /// <summary>
        /// ثبت تصویر
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult ImageRegister(string CodingImage_ID = "0", string CodingImage_AssetCoding_Ref = "0", string CodingImage_Date = "", string CodingImage_Description = "", string OldPicture = "", HttpPostedFileBase CodingImage_Path = null, string returnUrl = "")
        {
            try
            {
                // The record is loaded so that an update without a new upload keeps its stored
                // picture path while the date and description are replaced.
                Ast_CodingImage item = Ast_CodingImage.SelectAst_CodingImage(Int64.Parse(CodingImage_ID));
                item.CodingImage_AssetCoding_Ref = Int64.Parse(CodingImage_AssetCoding_Ref);
                item.CodingImage_Date = GlobalFunctions.ConvertPersianDate(CodingImage_Date);
                item.CodingImage_Description = CodingImage_Description;
                OldPicture = item.CodingImage_Path ?? "";   // the stored picture, not the form's
                item.CodingImage_Path = OldPicture;

                if (CodingImage_Path != null)
                {
                    // Uploads go into a year/MM/dd folder under /Files, which is created on first
                    // use. The stored path is relative to /Files and starts with that folder.
                    string thisDay = DateTime.Now.Year + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string ClubFolder = "/Files/" + thisDay;

                    if (!Directory.Exists(Server.MapPath(ClubFolder)))
                    {
                        Directory.CreateDirectory(Server.MapPath(ClubFolder));
                    }
                    // The extension is lowercased before it is compared with the allowed image
                    // types. A rejected file throws before anything is saved, so the stored
                    // picture stays as it was.
                    string extension = Path.GetExtension(CodingImage_Path.FileName).ToLowerInvariant();
                    if (!new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" }.Contains(extension))
                    {
                        throw new ArgumentException("فرمت فایل تصویر مجاز نیست.");
                    }
                    // The file name is built from the time of day down to milliseconds. The
                    // original extension is appended with its casing unchanged.
                    string fileName = "Asset" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + Path.GetExtension(CodingImage_Path.FileName);
                    CodingImage_Path.SaveAs(Server.MapPath(ClubFolder + "/" + fileName));
                    item.CodingImage_Path = thisDay + "/" + fileName;
                    // The old picture is deleted only after the new file is saved, and only when
                    // its full path lies inside the Files folder. The trailing separator stops a
                    // sibling folder whose name merely starts with Files from matching. When there
                    // was no old picture, the path resolves to the Files folder itself, which
                    // fails the prefix test, so nothing is deleted.
                    string filesRoot = Path.GetFullPath(Server.MapPath("/Files")) + Path.DirectorySeparatorChar;
                    string oldFile = Path.GetFullPath(Server.MapPath("/Files/" + OldPicture));
                    if (oldFile.StartsWith(filesRoot, StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(oldFile))
                    {
                        System.IO.File.Delete(oldFile);
                    }
                }
                // A new image row is inserted with no branch. An existing one is updated with the
                // fields set above.
                if (CodingImage_ID == "0")
                {
                    item.CodingImage_Branch_Ref = null;
                    Ast_CodingImage.InsertAst_CodingImage(ref item);
                }
                else
                {
                    Ast_CodingImage.UpdateAst_CodingImage(item);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(SafeReturnUrl(returnUrl));
        }


        /// <summary>
        ///  دریافت قسمت مشخصات کدگذاری قطعات و تجهیزات و ماشین آلات
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Properties(Int64 ID = 0)
        {
            // Starts empty so the partial renders with no rows if the query throws.
            List<Ast_CodingProperties> model = new List<Ast_CodingProperties>();
            ViewBag.AssetCodingID = ID;
            try
            {
                model = Ast_CodingProperties.SelectAllAst_CodingProperties(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/CompanyAsset/Coding/Property.cshtml", model);
        }

        /// <summary>
        /// حذف مشخصات
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult PropertyDelete(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                // The property row is deleted by its ID alone, and the outcome is reported through
                // TempData.
                Ast_CodingProperties.DeleteAst_CodingProperties(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(SafeReturnUrl(returnUrl));
        }

        /// <summary>
        /// ثبت مشخصات
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult PropertyRegister(string CodingProperties_ID = "0", string CodingProperties_AssetCoding_Ref = "0", string CodingProperties_Properties_Ref = "0", string CodingProperties_Value = "", string returnUrl = "")
        {
            try
            {
                // The item is built fresh from the form rather than loaded. An update therefore
                // writes every column from the posted values, and the parsed ID selects the row to
                // update.
                Ast_CodingProperties item = new Ast_CodingProperties();
                item.CodingProperties_ID = Int64.Parse(CodingProperties_ID);
                item.CodingProperties_AssetCoding_Ref = Int64.Parse(CodingProperties_AssetCoding_Ref);
                item.CodingProperties_Properties_Ref = Int64.Parse(CodingProperties_Properties_Ref);
                item.CodingProperties_Value = CodingProperties_Value;
                if (CodingProperties_ID == "0")
                {
                    Ast_CodingProperties.InsertAst_CodingProperties(ref item);
                }
                else
                {
                    Ast_CodingProperties.UpdateAst_CodingProperties(item);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(SafeReturnUrl(returnUrl));
        }

        /// <summary>
        ///  دریافت قسمت محل استقرار کدگذاری قطعات و تجهیزات و ماشین آلات
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Places(Int64 ID = 0)
        {
            // Starts empty so the partial renders with no rows if the query throws.
            List<Ast_UsePlace> model = new List<Ast_UsePlace>();
            ViewBag.AssetCodingID = ID;
            try
            {
                model = Ast_UsePlace.SelectAllAst_UsePlace(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/CompanyAsset/Coding/Place.cshtml", model);
        }

        /// <summary>
        /// حذف محل استقرار
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult PlaceDelete(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                // The placement row is deleted by its ID alone, and the outcome is reported
                // through TempData.
                Ast_UsePlace.DeleteAst_UsePlace(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(SafeReturnUrl(returnUrl));
        }

        /// <summary>
        /// ثبت محل استقرار
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult PlaceRegister(string UsePlace_ID = "0", string UsePlace_AssetCoding_Ref = "0", string UsePlace_Placement_Ref = "0", string UsePlace_Deliverer_Ref = "0", string UsePlace_Date = "", string UsePlace_Description = "", string returnUrl = "")
        {
            try
            {
                // The record is loaded so that an update keeps its charge place while the posted
                // fields are replaced.
                Ast_UsePlace item = Ast_UsePlace.SelectAst_UsePlace(Int64.Parse(UsePlace_ID));
                item.UsePlace_AssetCoding_Ref = Int64.Parse(UsePlace_AssetCoding_Ref);
                item.UsePlace_Placement_Ref = Int64.Parse(UsePlace_Placement_Ref);
                // A deliverer of "0" means none and is stored as null. Any other value must parse
                // as a number.
                if (UsePlace_Deliverer_Ref == "0")
                {
                    item.UsePlace_Deliverer_Ref = null;
                }
                else
                {
                    item.UsePlace_Deliverer_Ref = Int64.Parse(UsePlace_Deliverer_Ref);
                }
                item.UsePlace_Date = GlobalFunctions.ConvertPersianDate(UsePlace_Date);
                item.UsePlace_Description = UsePlace_Description;
                // A new placement is inserted with no charge place. An existing one is updated in
                // place.
                if (UsePlace_ID == "0")
                {
                    item.UsePlace_ChargePlace_Ref = null;
                    Ast_UsePlace.InsertAst_UsePlace(ref item);
                }
                else
                {
                    Ast_UsePlace.UpdateAst_UsePlace(item);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(SafeReturnUrl(returnUrl));
        }

        /// <summary>
        /// Reads the company ID the same way Index, Data and Register do inline. It returns 0 when
        /// the cookie or its value is absent, and throws when the value is not numeric.
        /// </summary>
        private long GetCompanyID()
        {
            long companyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    companyID = Int64.Parse(cookie["CompanyID"]);
                }
            }
            return companyID;
        }

        /// <summary>
        /// Returns false for a null ID or when no record is found. Otherwise it compares the
        /// record's company ref with the given company.
        /// </summary>
        private bool OwnsAssetCoding(long? assetCodingID, long companyID)
        {
            if (assetCodingID == null)
            {
                return false;
            }
            Ast_AssetCoding asset = Ast_AssetCoding.SelectAst_AssetCoding(assetCodingID.Value);
            return asset != null && asset.AssetCoding_Company_Ref == companyID;
        }

        /// <summary>
        /// Only URLs that Url.IsLocalUrl accepts are used as redirect targets. Anything else,
        /// including a missing returnUrl, sends the user to Index.
        /// </summary>
        private string SafeReturnUrl(string returnUrl)
        {
            return Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index");
        }

    }
}
