// Stand-in for Stimulsoft Reports' MVC viewer and designer and its PDF export, which are not served
// here: the viewer shows a plain page naming the report, its variables and its data; the report in
// view or in design is kept in the session, as the real viewer keeps it between requests.
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Mvc;
using Stimulsoft.Report.Dictionary;
using Stimulsoft.Report.Export;

namespace Stimulsoft.Report.Mvc
{
    public static class StiMvcViewer
    {
        /// <summary>The values the viewer's page sent: query string, then form.</summary>
        public static NameValueCollection GetFormValues()
        {
            NameValueCollection values = new NameValueCollection(HttpContext.Current.Request.QueryString);
            values.Add(HttpContext.Current.Request.Form);
            return values;
        }

        public static ActionResult GetReportResult(StiReport report)
        {
            HttpContext.Current.Session["StiMvcViewer"] = report;
            return new ContentResult { Content = Page(report, ""), ContentType = "text/html" };
        }

        public static StiReport GetReportObject()
        {
            return (StiReport)HttpContext.Current.Session["StiMvcViewer"];
        }

        public static ActionResult PrintReportResult()
        {
            return new ContentResult { Content = Page(GetReportObject(), "<script>window.print();</script>"), ContentType = "text/html" };
        }

        public static ActionResult ExportReportResult(StiReport report)
        {
            MemoryStream pdf = new MemoryStream();
            new StiPdfExportService().ExportPdf(report, pdf);
            return new FileContentResult(pdf.ToArray(), "application/pdf") { FileDownloadName = Path.GetFileNameWithoutExtension(report.ReportFile) + ".pdf" };
        }

        /// <summary>
        /// Gives an empty result in this stub, whereas the real viewer uses this result to answer
        /// the requests its page sends while showing, paging and exporting a report.
        /// </summary>
        public static ActionResult ViewerEventResult()
        {
            return new EmptyResult();
        }

        internal static string Page(StiReport report, string script)
        {
            StringBuilder html = new StringBuilder("<html><head><meta charset=\"utf-8\"></head><body><h3>");
            html.Append(HttpUtility.HtmlEncode(Path.GetFileNameWithoutExtension(report.ReportFile))).Append("</h3><ul>");
            foreach (StiVariable variable in report.Dictionary.Variables)
                html.Append("<li>").Append(HttpUtility.HtmlEncode(variable.Name + ": " + (variable.Value ?? variable.ValueObject))).Append("</li>");
            foreach (StiDataSource source in report.Dictionary.DataSources)
                html.Append("<li>").Append(HttpUtility.HtmlEncode(source.Name)).Append(": ").Append(source.Count).Append("</li>");
            return html.Append("</ul>").Append(script).Append("</body></html>").ToString();
        }
    }

    public static class StiMvcDesigner
    {
        public static ActionResult GetReportResult(StiReport report)
        {
            HttpContext.Current.Session["StiMvcDesigner"] = report;
            return new ContentResult { Content = StiMvcViewer.Page(report, ""), ContentType = "text/html" };
        }

        public static StiReport GetReportObject()
        {
            return (StiReport)HttpContext.Current.Session["StiMvcDesigner"];
        }

        public static ActionResult SaveReportResult()
        {
            return new EmptyResult();
        }

        /// <summary>
        /// Empty here, as SaveReportResult is; in the real designer these results answer the
        /// designer page's requests and its saving of the report.
        /// </summary>
        public static ActionResult DesignerEventResult()
        {
            return new EmptyResult();
        }
    }

    public static class StiMvcDesignerFx
    {
        public static StiReport GetReportObject()
        {
            return StiMvcDesigner.GetReportObject();
        }
    }
}

namespace Stimulsoft.Report.Export
{
    public class StiPdfExportService
    {
        public void ExportPdf(StiReport report, string fileName)
        {
            using (FileStream file = File.Create(fileName))
                ExportPdf(report, file);
        }

        /// <summary>Writes a PDF of one blank page.</summary>
        public void ExportPdf(StiReport report, Stream stream)
        {
            string[] objects = {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] >>" };
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            StringBuilder xref = new StringBuilder("xref\n0 4\n0000000000 65535 f \n");
            for (int i = 0; i < objects.Length; i++)
            {
                xref.Append(pdf.Length.ToString("0000000000")).Append(" 00000 n \n");
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int start = pdf.Length;
            pdf.Append(xref).Append("trailer\n<< /Size 4 /Root 1 0 R >>\nstartxref\n").Append(start).Append("\n%%EOF\n");
            byte[] bytes = Encoding.ASCII.GetBytes(pdf.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
