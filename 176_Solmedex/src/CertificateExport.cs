/*
 * Renders the certificate PDF for one certificate issue. It loads that issue's row and opens the
 * company's template, then registers the certificate, company and optional branch data with it.
 * The PDF goes into a year/month/day folder under /Files. The return value is the path relative to
 * /Files. It reads HttpContext.Current, so it only runs inside a web request.
 */
using Stimulsoft.Report;
using Stimulsoft.Report.Export;
using System;
using System.IO;
using System.Web;
using System.Web.Mvc;

public class CertificateExport
{
    public static string CreatePDF(long ID = 0)
    {
        // Only row 0 is read, so an ID with no row throws at the first Rows[0] access.
        var dt = QuameTia.Edu_CertificateIssue.SelectEdu_CertificateIssueDT(ID);
        long CompanyID = 0, BranchID = 0;
        if (dt.Rows[0]["CertificateIssue_Company_Ref"] != DBNull.Value)
        {
            CompanyID = Convert.ToInt64(dt.Rows[0]["CertificateIssue_Company_Ref"]);
        }
        if (dt.Rows[0]["CertificateIssue_Branch_Ref"] != DBNull.Value)
        {
            BranchID = Convert.ToInt64(dt.Rows[0]["CertificateIssue_Branch_Ref"]);
        }

        var rep = new StiReport();
        // The company ID is joined to Report_File with no separator: company 12 and Report_File
        // "X.mrt" give ~/Mrt/12X.mrt. Any folder separator must come from Report_File.
        rep.Load(HttpContext.Current.Server.MapPath("~/Mrt/" + CompanyID + dt.Rows[0]["Report_File"]));
        // The template's own connections and sources are cleared first. Rendering then uses only
        // the tables registered below, which Synchronize turns into the dictionary.
        rep.Dictionary.Databases.Clear();
        rep.Dictionary.DataSources.Clear();
        rep.RegData("SelectEdu_CertificateIssue", dt);
        rep.RegData("SelectPub_Company", QuameTia.Pub_Company.SelectPub_CompanyDT(CompanyID));
        if (BranchID != 0)
        {
            rep.RegData("SelectPub_Branch", QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID));
        }
        rep.Dictionary.Synchronize();
        rep.Dictionary.Variables["RootUrl"].Value = HttpContext.Current.Request.Url.ToString().Replace(HttpContext.Current.Request.RawUrl.ToString(), "");
        rep.Render();
        var pdfExport = new StiPdfExportService();
        var folderPath = DateTime.Now.Year + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
        var Path = "/Files/" + folderPath;
        if (!Directory.Exists(HttpContext.Current.Server.MapPath(Path)))
        {
            Directory.CreateDirectory(HttpContext.Current.Server.MapPath(Path));
        }
        // Time to the millisecond plus a new GUID keeps file names distinct within one day folder.
        var fileName = "Certificate" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + Guid.NewGuid().ToString("N") + ".pdf";
        pdfExport.ExportPdf(rep, HttpContext.Current.Server.MapPath(Path + "/" + fileName));
        return folderPath + "/" + fileName;
    }
}
