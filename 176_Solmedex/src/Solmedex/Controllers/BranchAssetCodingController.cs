/*
 * Serves the branch-side screens for asset coding records, their images, property values and use
 * places, all behind the "Branch" role. Company and branch IDs come from the encrypted "Solmedex"
 * cookie; they scope the lists and are stamped onto new codings, and the branch alone onto new
 * images. Listing actions return partial views, while Delete and Register actions write through
 * the static data classes and redirect to returnUrl. The outcome travels in TempData "Message" or
 * "Error". Every action catches its own exceptions into TempData["Error"], so a failure still
 * yields the normal view or redirect.
 */
using System;
using System.IO;
using System.Linq;
using QuameTia;
using System.Web;
using System.Web.Mvc;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    public class BranchAssetCodingController : Controller
    {
        #region Variables

        /// <summary>
        /// Rows per page for Data; the same value feeds both the page-count calculation and the
        /// paged query, so the two stay consistent.
        /// </summary>
        private int pageSize = 10;

        #endregion

        #region Asset Coding

        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // Created before the try so the view always gets a model, even one with empty or unset
            // lists after an exception.
            AssetCodingModel Model = new AssetCodingModel();

            try
            {
                // A missing cookie or an empty key leaves the ID at 0; a non-numeric value makes
                // Int64.Parse throw, which lands in the catch below.
                Int64 CompanyID = 0, BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie vCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(vCookie["CompanyID"]))
                        CompanyID = Int64.Parse(vCookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(vCookie["BranchID"]))
                        BranchID = Int64.Parse(vCookie["BranchID"]);
                }
                Model.StuffList = Str_Stuff.SelectAllStr_Stuff(CompanyID, BranchID, null, null, false, true);
                Model.PropertyList = Ast_Properties.SelectAllAst_Properties(CompanyID, BranchID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/BranchAsset/Coding/Index.cshtml", Model);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1)
        {

            AssetCodingDataModel Model = new AssetCodingDataModel();

            // Defaults are set before the try so the partial view still finds every ViewBag key if
            // anything below throws.
            ViewBag.BranchID = 0;
            ViewBag.AssetCodingID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = PageIndex;

            try
            {
                Int64 CompanyID = 0, BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie vCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(vCookie["CompanyID"]))
                        CompanyID = Int64.Parse(vCookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(vCookie["BranchID"]))
                        BranchID = Int64.Parse(vCookie["BranchID"]);
                }

                ViewBag.BranchID = BranchID;

                Int32 mPageIndex = PageIndex;
                Int32 PageCount = GlobalFunctions.GetPageCount(Ast_AssetCoding.SelectAllAst_AssetCodingCount(CompanyID, BranchID), pageSize);
                // The upper clamp runs before the lower one, so an empty result whose page count
                // is 0 ends on page 1, not 0. Example: PageIndex 7 with PageCount 3 becomes 3.
                if (mPageIndex > PageCount)
                    mPageIndex = PageCount;
                if (mPageIndex <= 0)
                    mPageIndex = 1;

                Model.AssetCodingList = Ast_AssetCoding.SelectAllAst_AssetCoding(mPageIndex, pageSize, CompanyID, BranchID);

                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = mPageIndex;
                // The first row's ID, or 0 when the page is empty, is handed to the view.
                ViewBag.AssetCodingID = Model.AssetCodingList.Count > 0 ? Model.AssetCodingList.First().AssetCoding_ID : 0;

                // This list is loaded by company only, not branch, and each code in it is turned
                // into a proposed next code below.
                Model.NewCodeList = Ast_AssetCoding.SelectAllAst_AssetCodingMaxCode(CompanyID);
                foreach (Ast_AssetCoding Item in Model.NewCodeList)
                {
                    if (!String.IsNullOrEmpty(Item.AssetCoding_Code))
                        Item.AssetCoding_Code = Regex.Replace(Item.AssetCoding_Code, @"\d+", m => ((Decimal.Parse(m.Value) + Decimal.One).ToString("F0")));
                }

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchAsset/Coding/Data.cshtml", Model);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(Int64 ID = 0, string returnUrl = "")
        {

            try
            {

                // A non-empty result names the records that still use this coding; the deletion is
                // then refused and nothing is removed.
                string Err = Ast_AssetCoding.CanDeleteAssetCoding(ID);
                if (!String.IsNullOrEmpty(Err))
                {
                    // Trim strips only leading and trailing dashes and spaces from the returned
                    // text before it is appended to the message.
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Err.Trim(new char[] { '-', ' ' });
                    return Redirect(returnUrl);
                }

                // Reached only when the usage check came back empty.
                Ast_AssetCoding.DeleteAst_AssetCoding(ID);

                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);

        }

        /// <summary>
        /// One action handles both insert and update: AssetCoding_ID "0" means a new record. All
        /// numeric inputs arrive as strings and are parsed inside the try, so bad input ends as an
        /// error message.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(
            string AssetCoding_ID = "0", string AssetCoding_Stuff_Ref = "0", string AssetCoding_ChargePlace_Ref = "0",
            string AssetCoding_Code = "", string AssetCoding_Name = "", string AssetCoding_Type = "0", string AssetCoding_Status = "0",
            string AssetCoding_PurchaseDate = "", string AssetCoding_Price = "0", string AssetCoding_UseDate = "", string AssetCoding_Description = "",
            string returnUrl = "")
        {

            try
            {
                Int64 CompanyID = 0, BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie vCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(vCookie["CompanyID"]))
                        CompanyID = Int64.Parse(vCookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(vCookie["BranchID"]))
                        BranchID = Int64.Parse(vCookie["BranchID"]);
                }

                // The duplicate-code check runs before anything is loaded or changed, so a clash
                // exits with no write. The current ID is passed along with stuff, company and
                // branch.
                if (Ast_AssetCoding.ExistsAssetCodingCode(Int64.Parse(AssetCoding_Stuff_Ref), Int64.Parse(AssetCoding_ID), AssetCoding_Code, CompanyID, BranchID))
                {
                    TempData["Error"] = "کد قبلاً مورد استفاده قرار گرفته است";
                    return Redirect(returnUrl);
                }

                // The same select serves both insert and update, and its result is filled in
                // either way from the request values.
                Ast_AssetCoding Model = Ast_AssetCoding.SelectAst_AssetCoding(Int64.Parse(AssetCoding_ID));
                Model.AssetCoding_Stuff_Ref = Int64.Parse(AssetCoding_Stuff_Ref);
                // "0" is the form's marker for no charge place and is stored as null instead of
                // being parsed.
                if (AssetCoding_ChargePlace_Ref == "0")
                    Model.AssetCoding_ChargePlace_Ref = null;
                else
                    Model.AssetCoding_ChargePlace_Ref = Int64.Parse(AssetCoding_ChargePlace_Ref);
                Model.AssetCoding_Code = AssetCoding_Code;
                Model.AssetCoding_Name = AssetCoding_Name;
                Model.AssetCoding_Type = Byte.Parse(AssetCoding_Type);
                Model.AssetCoding_Status = Byte.Parse(AssetCoding_Status);
                // Empty date strings become null; others go through ConvertPersianDate, as does
                // the use date below.
                if (String.IsNullOrEmpty(AssetCoding_PurchaseDate))
                    Model.AssetCoding_PurchaseDate = null;
                else
                    Model.AssetCoding_PurchaseDate = GlobalFunctions.ConvertPersianDate(AssetCoding_PurchaseDate);
                // Decimal.Parse follows the current culture's number format, so separators in the
                // posted price must match it.
                Model.AssetCoding_Price = Decimal.Parse(AssetCoding_Price);
                if (String.IsNullOrEmpty(AssetCoding_UseDate))
                    Model.AssetCoding_UseDate = null;
                else
                    Model.AssetCoding_UseDate = GlobalFunctions.ConvertPersianDate(AssetCoding_UseDate);
                Model.AssetCoding_Description = AssetCoding_Description;

                // Company and branch are assigned only on insert, so an update keeps whatever the
                // loaded record carries for them.
                if (AssetCoding_ID != "0")
                {
                    Ast_AssetCoding.UpdateAst_AssetCoding(Model);
                }
                else
                {
                    Model.AssetCoding_Company_Ref = CompanyID;
                    Model.AssetCoding_Branch_Ref = BranchID;
                    // Passed by ref so the insert can hand back the saved object.
                    Ast_AssetCoding.InsertAst_AssetCoding(ref Model);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Images(Int64 ID = 0)
        {
            // Set before the try so the view has the asset ID even if reading the cookie or the
            // list fails.
            ViewBag.AssetCodingID = ID;
            ViewBag.BranchID = 0;

            List<Ast_CodingImage> ImageList = new List<Ast_CodingImage>();
            try
            {
                // Only the branch is read here; it goes into ViewBag and does not filter the image
                // query, which is keyed by the asset coding ID.
                Int64 BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie vCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(vCookie["BranchID"]))
                        BranchID = Int64.Parse(vCookie["BranchID"]);
                }

                ViewBag.BranchID = BranchID;

                ImageList = Ast_CodingImage.SelectAllAst_CodingImage(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchAsset/Coding/Images.cshtml", ImageList);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult ImageDelete(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                Ast_CodingImage Image = Ast_CodingImage.SelectAst_CodingImage(ID);
                // GetFilesPath returns null for a stored path that resolves outside /Files/, and
                // the file step is then skipped.
                string mImageFile = GetFilesPath(Image.CodingImage_Path);
                // The file is removed before the row, so if the file deletion throws, the row
                // stays and the error is reported.
                if (mImageFile != null && System.IO.File.Exists(mImageFile))
                    System.IO.File.Delete(mImageFile);
                Ast_CodingImage.DeleteAst_CodingImage(ID);

                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);

        }

        [Authorize(Roles = "Branch")]
        public RedirectResult ImageRegister(
            string CodingImage_ID = "0", string CodingImage_AssetCoding_Ref = "0", string CodingImage_Date = "", string CodingImage_Description = "", string OldPicture = "",
            HttpPostedFileBase CodingImage_Path = null, string returnUrl = "")
        {

            try
            {
                // Again one select serves both insert (CodingImage_ID "0") and update; OldPicture
                // keeps the current path when no new file is posted.
                Ast_CodingImage Model = Ast_CodingImage.SelectAst_CodingImage(Int64.Parse(CodingImage_ID));
                Model.CodingImage_AssetCoding_Ref = Int64.Parse(CodingImage_AssetCoding_Ref);
                Model.CodingImage_Date = GlobalFunctions.ConvertPersianDate(CodingImage_Date);
                Model.CodingImage_Description = CodingImage_Description;
                Model.CodingImage_Path = OldPicture;

                if (CodingImage_Path != null)
                {
                    // Only the extension is checked, lowercased first, against a fixed list; any
                    // other extension throws before anything is written to disk.
                    if (!new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" }.Contains(System.IO.Path.GetExtension(CodingImage_Path.FileName).ToLower()))
                        throw new Exception("فرمت فایل تصویر مجاز نیست.");

                    // Uploads are grouped into year/month/day folders under /Files/, with month
                    // and day padded to two digits.
                    string mFolder = System.DateTime.Now.Year.ToString() + "/" + System.DateTime.Now.Month.ToString("00") + "/" + System.DateTime.Now.Day.ToString("00");
                    string mPath = "/Files/" + mFolder;

                    // The day folder is created on first use so that SaveAs has a directory to
                    // write into.
                    if (!System.IO.Directory.Exists(Server.MapPath(mPath)))
                        System.IO.Directory.CreateDirectory(Server.MapPath(mPath));

                    // The name is "Asset" plus hours, minutes, seconds and milliseconds of the
                    // current time, then the uploaded file's extension with its original case.
                    string FileName = "Asset" + System.DateTime.Now.Hour.ToString("00") +
                                      System.DateTime.Now.Minute.ToString("00") +
                                      System.DateTime.Now.Second.ToString("00") +
                                      System.DateTime.Now.Millisecond.ToString("000") +
                                      System.IO.Path.GetExtension(CodingImage_Path.FileName);

                    CodingImage_Path.SaveAs(Server.MapPath(mPath + "/" + FileName));

                    // The stored path is relative to /Files/ and has no leading slash;
                    // GetFilesPath adds the prefix back when it resolves the file.
                    Model.CodingImage_Path = mFolder + "/" + FileName;

                    // The old file is deleted only after the new one has been saved, so a failed
                    // save leaves the previous picture in place.
                    string mOldFile = GetFilesPath(OldPicture);
                    if (mOldFile != null && System.IO.File.Exists(mOldFile))
                        System.IO.File.Delete(mOldFile);
                }

                // The branch is stamped only on a new image; an update keeps the branch of the
                // loaded record.
                if (CodingImage_ID == "0")
                {
                    Int64 BranchID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie vCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!String.IsNullOrEmpty(vCookie["BranchID"]))
                            BranchID = Int64.Parse(vCookie["BranchID"]);
                    }

                    Model.CodingImage_Branch_Ref = BranchID;
                    Ast_CodingImage.InsertAst_CodingImage(ref Model);
                }
                else
                {
                    Ast_CodingImage.UpdateAst_CodingImage(Model);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Properties(Int64 ID = 0)
        {
            // This action reads no cookie; the list depends only on the asset coding ID.
            ViewBag.AssetCodingID = ID;

            List<Ast_CodingProperties> PropertyList = new List<Ast_CodingProperties>();
            try
            {

                PropertyList = Ast_CodingProperties.SelectAllAst_CodingProperties(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchAsset/Coding/Property.cshtml", PropertyList);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult PropertyDelete(Int64 ID = 0, string returnUrl = "")
        {

            try
            {
                // The row is deleted by ID with no usage check, unlike Delete for a coding.
                Ast_CodingProperties.DeleteAst_CodingProperties(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);

        }

        [Authorize(Roles = "Branch")]
        public RedirectResult PropertyRegister(
            string CodingProperties_ID = "0", string CodingProperties_AssetCoding_Ref = "0", string CodingProperties_Properties_Ref = "0", string CodingProperties_Value = "",
            string returnUrl = "")
        {

            try
            {
                // A new object is built here instead of loading the stored row, so only these four
                // values come from the request, and the ID "0" marks an insert.
                Ast_CodingProperties Model = new Ast_CodingProperties();
                Model.CodingProperties_ID = Int64.Parse(CodingProperties_ID);
                Model.CodingProperties_AssetCoding_Ref = Int64.Parse(CodingProperties_AssetCoding_Ref);
                Model.CodingProperties_Properties_Ref = Int64.Parse(CodingProperties_Properties_Ref);
                Model.CodingProperties_Value = CodingProperties_Value;

                if (CodingProperties_ID == "0")
                {
                    Ast_CodingProperties.InsertAst_CodingProperties(ref Model);
                }
                else
                {
                    Ast_CodingProperties.UpdateAst_CodingProperties(Model);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Places(Int64 ID = 0)
        {
            ViewBag.AssetCodingID = ID;
            ViewBag.BranchID = 0;

            // Starts empty so the view receives a list even when the query throws.
            List<Ast_UsePlace> PlaceingList = new List<Ast_UsePlace>();
            try
            {
                // The branch only goes into ViewBag; the query filters by asset coding ID alone.
                Int64 BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie vCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(vCookie["BranchID"]))
                        BranchID = Int64.Parse(vCookie["BranchID"]);
                }

                ViewBag.BranchID = BranchID;

                PlaceingList = Ast_UsePlace.SelectAllAst_UsePlace(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchAsset/Coding/Place.cshtml", PlaceingList);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult PlaceDelete(Int64 ID = 0, string returnUrl = "")
        {

            try
            {

                // The use-place row is deleted by ID with no usage check.
                Ast_UsePlace.DeleteAst_UsePlace(ID);

                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);

        }

        [Authorize(Roles = "Branch")]
        public RedirectResult PlaceRegister(
            string UsePlace_ID = "0", string UsePlace_AssetCoding_Ref = "0", string UsePlace_Placement_Ref = "0", string UsePlace_Deliverer_Ref = "0", string UsePlace_ChargePlace_Ref = "0",
            string UsePlace_Date = "", string UsePlace_Description = "", string returnUrl = "")
        {

            try
            {
                // As with the other Register actions, the loaded row is overwritten from the form,
                // and UsePlace_ID "0" selects insert.
                Ast_UsePlace Model = Ast_UsePlace.SelectAst_UsePlace(Int64.Parse(UsePlace_ID));
                Model.UsePlace_AssetCoding_Ref = Int64.Parse(UsePlace_AssetCoding_Ref);
                Model.UsePlace_Placement_Ref = Int64.Parse(UsePlace_Placement_Ref);
                // "0" means no deliverer and is stored as null, as is the charge place below.
                if (UsePlace_Deliverer_Ref == "0")
                    Model.UsePlace_Deliverer_Ref = null;
                else
                    Model.UsePlace_Deliverer_Ref = Int64.Parse(UsePlace_Deliverer_Ref);
                if (UsePlace_ChargePlace_Ref == "0")
                    Model.UsePlace_ChargePlace_Ref = null;
                else
                    Model.UsePlace_ChargePlace_Ref = Int64.Parse(UsePlace_ChargePlace_Ref);
                // Unlike the coding dates, this date has no empty-string branch and always goes
                // through ConvertPersianDate.
                Model.UsePlace_Date = GlobalFunctions.ConvertPersianDate(UsePlace_Date);
                Model.UsePlace_Description = UsePlace_Description;

                if (UsePlace_ID == "0")
                {
                    Ast_UsePlace.InsertAst_UsePlace(ref Model);
                }
                else
                {
                    Ast_UsePlace.UpdateAst_UsePlace(Model);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        #endregion

        /// <summary>
        /// Maps a path relative to /Files/ onto disk and returns it only if it stays inside that
        /// folder, otherwise null. Both delete paths in this controller rely on that null to skip
        /// the file. Example: "../web.config" resolves above /Files/ and yields null.
        /// </summary>
        private string GetFilesPath(string relativePath)
        {
            // GetFullPath normalizes the base, and a trailing separator is added so that a sibling
            // folder such as "Files2" cannot match the prefix.
            string mBase = System.IO.Path.GetFullPath(Server.MapPath("/Files/"));
            if (!mBase.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                mBase += System.IO.Path.DirectorySeparatorChar;
            // GetFullPath collapses ".." segments before the comparison, so the prefix test checks
            // where the path really ends up.
            string mFull = System.IO.Path.GetFullPath(Server.MapPath("/Files/" + relativePath));
            // The comparison ignores case, in line with Windows path matching.
            return mFull.StartsWith(mBase, StringComparison.OrdinalIgnoreCase) ? mFull : null;
        }

    }
}
