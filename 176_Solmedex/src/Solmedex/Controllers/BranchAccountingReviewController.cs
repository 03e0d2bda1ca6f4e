/*
 * Serves the branch users' account review screens. Each action reads the company, branch and year
 * IDs from the encrypted "Solmedex" cookie. Any missing key stays 0. Index picks the first account
 * and the document date range. Relation lists the relations of one account. Data builds the chain
 * of accounts from the chosen one up to its top parent, plus optional detail rows, a previous
 * balance and totals. On any exception the message goes to TempData["Error"] and the view is still
 * returned with whatever was filled so far.
 */
using ClosedXML.Excel;
using Newtonsoft.Json;
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using BotDetect.Web.Mvc;
using System.Net.Mail;
using System.Data.OleDb;

namespace Solmedex.Controllers
{
	public class BranchAccountingReviewController : Controller
	{
		[Authorize(Roles = "Branch")]
		public ActionResult Index()
		{
			List<Acc_Coding> coding = new List<Acc_Coding>();

			// The defaults are set before the try block, so the view has values even when a lookup
			// below throws.
			ViewBag.CodingID = 0;
			ViewBag.BeginDate = DateTime.Now;
			ViewBag.EndDate = DateTime.Now;

			try
			{
				// A non-numeric cookie value makes long.Parse throw, which the catch below turns
				// into an error message.
				long CompanyID = 0, YearID = 0, BranchID = 0;
				//get from cookie
				if (Request.Cookies["Solmedex"] != null)
				{
					//cookies
					HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
					//company
					if (!string.IsNullOrEmpty(cookie["CompanyID"])) CompanyID = long.Parse(cookie["CompanyID"]);
					//branch
					if (!string.IsNullOrEmpty(cookie["BranchID"])) BranchID = long.Parse(cookie["BranchID"]);
					//year
					if (!string.IsNullOrEmpty(cookie["YearID"])) YearID = long.Parse(cookie["YearID"]);
				}

				// The year ID is turned into its year number because the coding lookup takes the
				// number, while the document date lookups take the ID.
				int YearNo = Pub_Year.SelectPub_Year(YearID).Year_No;
				coding = Acc_Coding.SelectAllAcc_Coding(CompanyID, YearNo, false, BranchID);
				// The first account is preselected, or 0 when the branch has no accounts.
				ViewBag.CodingID = coding.Count > 0 ? coding.First().Coding_ID : 0;
				ViewBag.BeginDate = Acc_Document.SelectAcc_DocumentMinDate(YearID, CompanyID, BranchID);
				ViewBag.EndDate = Acc_Document.SelectAcc_DocumentMaxDate(YearID, CompanyID, BranchID);
			}
			catch (Exception ex)
			{
				// The view is still rendered, here with the list as it stood when the exception
				// happened, possibly empty.
				TempData["Error"] = ex.Message;
			}

			return View("~/Views/BranchAccounting/Review/Index.cshtml", coding);
		}

		[Authorize(Roles = "Branch")]
		public PartialViewResult Relation(long ID = 0)
		{
			List<Acc_Relation> r = new List<Acc_Relation>();

			try
			{
				long CompanyID = 0, YearID = 0, BranchID = 0;
				//get from cookie
				if (Request.Cookies["Solmedex"] != null)
				{
					//cookies
					HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
					//company
					if (!string.IsNullOrEmpty(cookie["CompanyID"])) CompanyID = long.Parse(cookie["CompanyID"]);
					//branch
					if (!string.IsNullOrEmpty(cookie["BranchID"])) BranchID = long.Parse(cookie["BranchID"]);
					//year
					if (!string.IsNullOrEmpty(cookie["YearID"])) YearID = long.Parse(cookie["YearID"]);
				}

				int YearNo = Pub_Year.SelectPub_Year(YearID).Year_No;
				// ID selects whose relations are listed. With the default of 0, what comes back
				// depends on SelectAllAcc_Relation.
				r = Acc_Relation.SelectAllAcc_Relation(YearNo, CompanyID, BranchID, ID);
			}
			catch (Exception ex)
			{
				TempData["Error"] = ex.Message;
			}

			return PartialView("~/Views/BranchAccounting/Review/Relation.cshtml", r);
		}

		[Authorize(Roles = "Branch")]
		public PartialViewResult Data(long Coding_ID = 0, long Tafsily_ID = 0, string BeginDate = "", string EndDate = ""
		, string SearchDate = "", string SearchDes = "", string SearchDebt = "", string SearchDemand = "", string SearchRemain = "", string SearchNumber = "", string SearchDtlDate = "")
		{
			AccountingReviewModel model = new AccountingReviewModel();

			// All request values are echoed back so the partial view can keep the current account,
			// range and search fields filled in.
			ViewBag.CodingID = Coding_ID;
			ViewBag.TafsilyID = Tafsily_ID;
			ViewBag.BeginDate = BeginDate;
			ViewBag.EndDate = EndDate;

			ViewBag.SearchDate = SearchDate;
			ViewBag.SearchDes = SearchDes;
			ViewBag.SearchDebt = SearchDebt;
			ViewBag.SearchDemand = SearchDemand;
			ViewBag.SearchRemain = SearchRemain;
			ViewBag.SearchNumber = SearchNumber;
			ViewBag.SearchDtlDate = SearchDtlDate;

			try
			{
				long CompanyID = 0, YearID = 0, BranchID = 0;
				//get from cookie
				if (Request.Cookies["Solmedex"] != null)
				{
					//cookies
					HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
					//company
					if (!string.IsNullOrEmpty(cookie["CompanyID"])) CompanyID = long.Parse(cookie["CompanyID"]);
					//year
					if (!string.IsNullOrEmpty(cookie["YearID"])) YearID = long.Parse(cookie["YearID"]);
					//branch
					if (!string.IsNullOrEmpty(cookie["BranchID"])) BranchID = long.Parse(cookie["BranchID"]);
				}

				DateTime bDate = GlobalFunctions.ConvertPersianDate(BeginDate);
				DateTime eDate = GlobalFunctions.ConvertPersianDate(EndDate);

				// With a detail ID, a row holding its code, description and relation debt/demand
				// for the range is added first. The account rows are later inserted at index 0, so
				// this row ends up last.
				if (Tafsily_ID != 0)
				{
					Acc_Tafsily at = Acc_Tafsily.SelectAcc_Tafsily(CompanyID, BranchID, Tafsily_ID);
					Acc_Relation ar = Acc_Relation.SelectAcc_RelationReview(Tafsily_ID, Coding_ID, YearID, BranchID, bDate, eDate);
					Acc_Coding ra = new Acc_Coding();
					ra.Coding_ShowCode = at.Tafsily_Code;
					ra.Coding_ShowDes = at.Tafsily_Des;
					ra.Coding_Debt = ar.Relation_Debt;
					ra.Coding_Demand = ar.Relation_Demand;
					model.CodingList.Add(ra);
				}

				// The loop walks up Coding_Coding_Ref and inserts each parent at the front. For
				// example, account C under B under A gives the list A, B, C, followed by any
				// detail row. Each entry's debt and demand are replaced with totals for bDate to
				// eDate.
				Acc_Coding cod = Acc_Coding.SelectAcc_Coding(CompanyID, BranchID, Coding_ID);
				Acc_Coding codr = Acc_Coding.SelectAcc_CodingReview(cod.Coding_ID, YearID, BranchID, bDate, eDate);
				cod.Coding_Debt = codr.Coding_Debt;
				cod.Coding_Demand = codr.Coding_Demand;
				model.CodingList.Insert(0, cod);
				while (cod.Coding_Coding_Ref != null)
				{
					cod = Acc_Coding.SelectAcc_Coding(CompanyID, BranchID, cod.Coding_Coding_Ref);
					codr = Acc_Coding.SelectAcc_CodingReview(cod.Coding_ID, YearID, BranchID, bDate, eDate);
					cod.Coding_Debt = codr.Coding_Debt;
					cod.Coding_Demand = codr.Coding_Demand;
					model.CodingList.Insert(0, cod);
				}

				// Each filter stays null unless its search string is non-empty, and null filters
				// are passed on as null to the detail and sum queries.
				long? T_ID = null;
				DateTime? S_Date = null, D_Date = null;
				string Des = null;
				decimal? Debt = null, Demand = null, Remain = null;
				int? Number = null;

				if (Tafsily_ID != 0) T_ID = Tafsily_ID;
				if (!String.IsNullOrEmpty(SearchDate)) S_Date = GlobalFunctions.ConvertPersianDate(SearchDate);
				// The description has Persian/Arabic digits turned into English digits and Arabic
				// letters turned into Persian ones.
				if (!String.IsNullOrEmpty(SearchDes)) Des = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(SearchDes));
				// Malformed numbers make decimal.Parse or int.Parse throw, so the whole model is
				// returned without detail rows.
				if (!String.IsNullOrEmpty(SearchDebt)) Debt = decimal.Parse(SearchDebt);
				if (!String.IsNullOrEmpty(SearchDemand)) Demand = decimal.Parse(SearchDemand);
				if (!String.IsNullOrEmpty(SearchRemain)) Remain = decimal.Parse(SearchRemain);
				if (!String.IsNullOrEmpty(SearchNumber)) Number = int.Parse(SearchNumber);
				if (!String.IsNullOrEmpty(SearchDtlDate)) D_Date = GlobalFunctions.ConvertPersianDate(SearchDtlDate);

				// The previous balance uses only bDate, without the search filters. The detail
				// rows and the summary get the same filters, so the totals match the rows shown.
				model.Previous = DocumentDetailReview.SelectAllDocumentDetailReviewPrevious(YearID, bDate, Coding_ID, T_ID, BranchID);
				model.DetailList = DocumentDetailReview.SelectAllDocumentDetailReviewNext(YearID, bDate, eDate, Coding_ID, T_ID, BranchID, S_Date, Des, Debt, Demand, Remain, Number, D_Date);
				model.Summary = DocumentDetailReview.SelectAllDocumentDetailReviewNextSum(YearID, bDate, eDate, Coding_ID, T_ID, BranchID, S_Date, Des, Debt, Demand, Remain, Number, D_Date);
			}
			catch (Exception ex)
			{
				TempData["Error"] = ex.Message;
			}

			return PartialView("~/Views/BranchAccounting/Review/Data.cshtml", model);
		}
	}
}
