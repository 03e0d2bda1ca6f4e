/*
 * Lets Company users define the attachment file types for their company, and mark for each type
 * whether it applies to students and personnel and whether it is required. Index shows the
 * company's types, found through the CompanyID read from the encrypted Solmedex cookie. Register
 * turns the posted checkbox values into booleans, then inserts a new type or updates an existing
 * one. Delete refuses to remove a type that is still in use. Both Register and Delete redirect to
 * /Company/AttachmentType, with the result in TempData.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

using QuameTia;

namespace Solmedex.Controllers
{
    public class CompanyAttachmentTypeController : Controller
    {
        #region انواع فایل پیوست
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            // This is created before the try, so the view always receives a list even when the
            // lookup throws.
            List<Pub_AttachmentType> lstAttachmentType = new List<Pub_AttachmentType>();

            try
            {
                long CompanyID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookiesSolmedex = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookiesSolmedex["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookiesSolmedex["CompanyID"]);
                    }
                }

                // When no cookie or CompanyID is present, 0 is used as the company id for the
                // query.
                lstAttachmentType = Pub_AttachmentType.SelectAllPub_AttachmentType(CompanyID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Company/AttachmentType.cshtml", lstAttachmentType);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Register(string AttachmentType_ID = "0", string AttachmentType_Name = "", string AttachmentType_ForStudent = "", string AttachmentType_ForceForStudent = "", string AttachmentType_ForPersonnel = "", string AttachmentType_ForceForPersonnel = "", string AttachmentType_ForceForTeacher = "")
        {
            try
            {
                Pub_AttachmentType obj = new Pub_AttachmentType();

                obj.AttachmentType_ID = long.Parse(AttachmentType_ID);
                // Digits are converted to English and Arabic letters to Persian forms, so type
                // names are stored consistently.
                obj.AttachmentType_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(AttachmentType_Name));
                // A checked HTML checkbox posts "on", and an unchecked one posts nothing, so the
                // empty default gives false.
                obj.AttachmentType_ForStudent = AttachmentType_ForStudent == "on" ? true : false;
                obj.AttachmentType_ForceForStudent = AttachmentType_ForceForStudent == "on" ? true : false;
                obj.AttachmentType_ForPersonnel = AttachmentType_ForPersonnel == "on" ? true : false;
                obj.AttachmentType_ForceForPersonnel = AttachmentType_ForceForPersonnel == "on" ? true : false;
                // There is no ForTeacher input; for teachers, only the required flag is taken from
                // the form.
                obj.AttachmentType_ForceForTeacher = AttachmentType_ForceForTeacher == "on" ? true : false;

                // Only the exact string "0" inserts; any other id, including one that long.Parse
                // rejected above, never reaches this point or goes to update.
                if (AttachmentType_ID != "0")
                {
                    Pub_AttachmentType.UpdatePub_AttachmentType(obj);
                }
                else
                {
                    long CompanyID = 0;

                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie cookiesSolmedex = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(cookiesSolmedex["CompanyID"]))
                        {
                            CompanyID = long.Parse(cookiesSolmedex["CompanyID"]);
                        }
                    }

                    // The new type is tied to the cookie's company, or to 0 if none was read.
                    obj.AttachmentType_Company_Ref = CompanyID;
                    // obj is passed by ref, so the insert method can update the object it was
                    // given.
                    Pub_AttachmentType.InsertPub_AttachmentType(ref obj);
                }

                // This is set only when the parse and the save both finish without throwing.
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/AttachmentType");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // CanDeleteAttachmentType returns text describing where the type is used; an empty
                // or null result means it is free to delete.
                string canDelete = Pub_AttachmentType.CanDeleteAttachmentType(ID);
                if (!string.IsNullOrEmpty(canDelete))
                {
                    // Spaces and dashes are trimmed from both ends of that text before it is
                    // appended to the message.
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + canDelete.Trim(' ', '-');
                }
                else
                {
                    // The delete runs only after the usage check came back empty, and any
                    // exception here becomes TempData Error.
                    Pub_AttachmentType.DeletePub_AttachmentType(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/AttachmentType");
        }
        #endregion
    }
}
