/*
 * Returns the modal dialog partials for company users, one action per dialog. Each action renders
 * a fixed view path with no model and no data access.
 */
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class CompanyModalController : Controller
    {
        /// <summary>
        /// The role check is set on each action, so a new action needs its own attribute to stay
        /// limited to Company users.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult BranchCustomer()
        {
            return PartialView("~/Views/Company/Modal/BranchCustomer.cshtml");
        }
        [Authorize(Roles = "Company")]
        public PartialViewResult Customer()
        {
            return PartialView("~/Views/Company/Modal/Customer.cshtml");
        }
        [Authorize(Roles = "Company")]
        public PartialViewResult Class()
        {
            return PartialView("~/Views/Company/Modal/Class.cshtml");
        }
        [Authorize(Roles = "Company")]
        public PartialViewResult RFID()
        {
            return PartialView("~/Views/Company/Modal/RFID.cshtml");
        }
    }
}
