using System.Collections.Specialized;
using System.Text;
using System.Web;

/// <summary>
/// Sends the browser on to a bank gateway page: Post() replaces the response with a form of the
/// added keys as hidden fields, which submits itself to Url when the page loads, and ends the response (what the
/// action writes after it is not sent).
/// </summary>
public class DataPost
{
    private NameValueCollection Inputs = new NameValueCollection();

    public string Url { get; set; }
    public string Method { get; set; }
    public string FormName { get; set; }

    public void AddKey(string name, string value)
    {
        Inputs.Add(name, value);
    }

    public void Post()
    {
        StringBuilder html = new StringBuilder();
        html.Append("<html><head></head><body onload=\"document.").Append(FormName).Append(".submit()\">");
        html.AppendFormat("<form name=\"{0}\" method=\"{1}\" action=\"{2}\">", FormName, Method, HttpUtility.HtmlAttributeEncode(Url));
        foreach (string key in Inputs.Keys)
            html.AppendFormat("<input name=\"{0}\" type=\"hidden\" value=\"{1}\">", key, HttpUtility.HtmlAttributeEncode(Inputs[key]));
        html.Append("</form></body></html>");

        HttpResponse response = HttpContext.Current.Response;
        response.Clear();
        response.Write(html.ToString());
        // End() aborts the thread, which Mono's server does not survive; this sends the form and drops what follows.
        response.Flush();
        response.SuppressContent = true;
    }
}
