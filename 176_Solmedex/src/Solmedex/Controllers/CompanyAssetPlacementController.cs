/*
 * Renders the placement combo box for a branch as a partial view, passing the display options
 * through ViewBag; if the lookup throws, the message goes to TempData and an empty list is
 * rendered.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyAssetPlacementController : Controller
    {
        [Authorize(Roles = "Company")]
        public PartialViewResult ComboBox(long BranchID = 0, string All = "No", string AllText = "همه", string ControlID = "Placement")
        {
            List<Ast_Placement> ResultList = new List<Ast_Placement>();
            ViewBag.All = All;
            ViewBag.AllText = AllText;
            ViewBag.ControlID = ControlID;
            ViewBag.PlacementID = 0;

            try
            {   
                ResultList = Ast_Placement.SelectAllAst_Placement(BranchID);
                // Preselects the first placement, or 0 when the branch has none, so the view
                // always gets a numeric PlacementID.
                ViewBag.PlacementID = ResultList.Count > 0 ? ResultList.First().Placement_ID : 0;
            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;
            }

            return PartialView("~/Views/BranchAsset/Placement/ComboBox.cshtml", ResultList);
        }
    }
}
