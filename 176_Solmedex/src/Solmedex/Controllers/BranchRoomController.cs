/*
 * Manages a branch's rooms and the stuff items linked to them: listing rooms with the branch's
 * stuff, creating, editing and deleting rooms, and adding or removing room–stuff links. The branch
 * ID comes from the decrypted "Solmedex" cookie and defaults to 0 when absent; the index also
 * reads the company and year IDs from it. Changing actions redirect back to the room page or to a
 * local return URL, reporting the result through a TempData Message or Error, with exceptions
 * caught and shown as Error. StuffData renders the link list for one room as a partial view.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using ZarinPal;
using Solmedex.Models;
using Newtonsoft.Json;
using Stimulsoft.Report;
using System.Xml.Serialization;

namespace Solmedex.Controllers
{
    public class BranchRoomController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            BranchRoomModel Model = new BranchRoomModel();

            // Set before the try so the view always has a value, even when loading fails.
            ViewBag.RoomID = 0;

            try
            {
                long _CompanyID = 0;
                long _BranchID = 0;
                long _YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var _WorkLogin = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_WorkLogin["CompanyID"])) _CompanyID = long.Parse(_WorkLogin["CompanyID"]);
                    if (!string.IsNullOrEmpty(_WorkLogin["BranchID"])) _BranchID = long.Parse(_WorkLogin["BranchID"]);
                    if (!string.IsNullOrEmpty(_WorkLogin["YearID"])) _YearID = long.Parse(_WorkLogin["YearID"]);
                }

                // The model carries both the branch's stuff for the cookie's year and the branch's
                // rooms.
                Model.StuffList = QuameTia.Str_Stuff.SelectAllBranchStuff(_CompanyID, _BranchID, _YearID, null, false, null, null);
                Model.RoomList = Pub_Room.SelectAllPub_Room(_BranchID);

                // Preselects the first room, or 0 when the branch has no rooms.
                ViewBag.RoomID = Model.RoomList.Count > 0 ? Model.RoomList.First().Room_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Branch/Room/Index.cshtml", Model);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                long _BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var _WorkLogin = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_WorkLogin["BranchID"])) _BranchID = long.Parse(_WorkLogin["BranchID"]);
                }
                // A room ID not among the current branch's rooms is ignored with a plain redirect
                // and no message.
                if (!Pub_Room.SelectAllPub_Room(_BranchID).Any(r => r.Room_ID == ID))
                    return Redirect("/Branch/Room");

                #region Check Can Delete

                // A non-empty result describes where the room is still used, with surrounding
                // dashes and spaces trimmed before display.
                string Error = QuameTia.Pub_Room.CanDeleteRoom(ID);
                if (!string.IsNullOrEmpty(Error))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Error.Trim(new char[] { '-', ' ' });
                    return Redirect("/Branch/Room");
                }

                #endregion

                Pub_Room.DeletePub_Room(ID);

                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Branch/Room");
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Room_ID = "0", string Room_Name = "", string Room_Number = "", string Room_Capacity = "", string Room_CheckConflict = "")
        {
            try
            {
                long _BranchID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var _WorkLogin = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_WorkLogin["BranchID"])) _BranchID = long.Parse(_WorkLogin["BranchID"]);
                }

                #region Fill Data

                // A fresh object is built for both insert and update. On update, every field is
                // therefore overwritten, including Room_Branch_Ref taken from the cookie.
                var Data = new QuameTia.Pub_Room();

                Data.Room_Branch_Ref = _BranchID;
                Data.Room_ID = long.Parse(Room_ID);
                Data.Room_Name = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Room_Name));
                Data.Room_Number = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Room_Number));
                // Capacity must be an integer. The empty default throws a FormatException, which
                // is shown as the error, and nothing is saved.
                Data.Room_Capacity = int.Parse(Room_Capacity);
                // Checkbox value: only the posted "on" gives true. An unchecked box posts nothing
                // and leaves the default "", giving false.
                Data.Room_CheckConflict = (Room_CheckConflict == "on");

                #endregion

                // "0" marks a new room; any other ID updates the existing row.
                if (Room_ID != "0")
                    Pub_Room.UpdatePub_Room(Data);
                else
                {
                    Pub_Room.InsertPub_Room(ref Data);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Branch/Room");
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult StuffData(long id = 0)
        {
            List<QuameTia.RoomStuff> _List = new List<QuameTia.RoomStuff>();

            // Passed to the partial so it knows which room the listed links belong to, including
            // when loading fails and the list is empty.
            ViewBag.RoomID = id;
            try
            {
                _List = QuameTia.RoomStuff.SelectAllRoomStuff(id);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Room/Stuff.cshtml", _List);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult StuffDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                Pub_RoomStuffRel.DeletePub_RoomStuffRel(ID);

                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // returnUrl is followed only when Url.IsLocalUrl accepts it, so an empty or external
            // value falls back to the room page.
            return Url.IsLocalUrl(returnUrl) ? Redirect(returnUrl) : Redirect("/Branch/Room");
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult StuffRegister(string RoomStuffRel_Stuff_Ref = "0", string RoomStuffRel_Room_Ref = "0", string returnUrl = "")
        {
            try
            {
                // Stuff refs arrive comma-separated, and one link is inserted per ID. For example,
                // "3,7" with room "2" inserts (3,2) and (7,2). A non-numeric entry throws partway,
                // leaving the earlier links inserted. No success message is set on this path.
                foreach (var _Stuff in RoomStuffRel_Stuff_Ref.Split(new char[] { ',' }))
                {
                    var _Data = new QuameTia.Pub_RoomStuffRel();
                    _Data.RoomStuffRel_Stuff_Ref = long.Parse(_Stuff);
                    _Data.RoomStuffRel_Room_Ref = long.Parse(RoomStuffRel_Room_Ref);
                    Pub_RoomStuffRel.InsertPub_RoomStuffRel(ref _Data);
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Url.IsLocalUrl(returnUrl) ? Redirect(returnUrl) : Redirect("/Branch/Room");
        }
    }
}
