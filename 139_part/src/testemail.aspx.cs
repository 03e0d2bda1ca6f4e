/*
 * Sends test e-mails built from HTML templates. Each of the four button handlers reads a template
 * under ~/HtmlEmail, replaces its $$Token$$ placeholders with fixed sample values, and sends the
 * result as a UTF-8 HTML message to the address typed in txtEmail. SMTP settings are read from
 * appSettings on every click. The handlers share no state except txtEmail and Response, so they
 * can be clicked in any order. Success writes a confirmation line to the response, and a failed
 * send writes the text of the whole exception chain instead.
 */
using System;
using System.Configuration;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Net;
using System.Net.Mail;
using System.IO;
using System.Text;
using System.Net.Mime;

public class TestEmail : System.Web.UI.Page
{
    /// <summary>
    /// The single recipient for every handler; MailAddressCollection.Add throws on an empty or
    /// malformed address, and because that call sits before the try block the exception leaves the
    /// handler instead of being written by its catch.
    /// </summary>
    protected TextBox txtEmail;
    protected Button Button2;
    protected Button Button3;
    protected Button Button4;
    protected Button Button5;
    protected HtmlForm form1;

    SendMessage msg = new SendMessage();
    /// <summary>
    /// All work happens in the click handlers, so every postback rebuilds the message and client
    /// from scratch.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {

    }
    /// <summary>
    /// Sends the user-account template, filling personal fields with sample text and the
    /// registration date with today's date.
    /// </summary>
    protected void Button2_Click(object sender, EventArgs e)
    {
        // MapPath turns the app-relative path into a disk path; the whole template is read into
        // memory before any substitution.
        StreamReader stream1 = new StreamReader(Server.MapPath("~/HtmlEmail/userAccount.htm"));
        String msgBody = stream1.ReadToEnd();
        stream1.Close();
        // String.Replace swaps every occurrence with an exact, case-sensitive match, so a token
        // spelled differently in the template stays as literal text in the mail, and a token the
        // template lacks is simply ignored.
        msgBody = msgBody.Replace("$$CenterName$$", "نام مرکز");
        msgBody = msgBody.Replace("$$StudentName$$", "هنرآموز");
        msgBody = msgBody.Replace("$$WebSite$$", "http://yoursite.xxx");
        msgBody = msgBody.Replace("$$NCode$$", "0123456789");
        msgBody = msgBody.Replace("$$FName$$", "نام");
        msgBody = msgBody.Replace("$$LName$$", "نام خانوادگی");
        msgBody = msgBody.Replace("$$EMail$$", "Email");
        msgBody = msgBody.Replace("$$Password$$","password");
        msgBody = msgBody.Replace("$$Phone$$", "phone");
        msgBody = msgBody.Replace("$$Mobil$$", "Mobil");
        msgBody = msgBody.Replace("$$FatherName$$", "FatherName");
        msgBody = msgBody.Replace("$$LFName$$", "LFName");
        msgBody = msgBody.Replace("$$LLName$$", "LLName");
        msgBody = msgBody.Replace("$$Shsh$$", "Shsh");
        msgBody = msgBody.Replace("$$BirthLocation$$", "BirthLocation");
        msgBody = msgBody.Replace("$$Address$$", "Address");
        // The only non-fixed value: DateTime.Now.Date drops the time part before
        // DateTimeFunctions.PersianDate formats it.
        msgBody = msgBody.Replace("$$RegDate$$", DateTimeFunctions.PersianDate(System.DateTime.Now.Date));

        MailMessage message = new MailMessage();
        // Each lookup returns null when the key is absent; a missing "Emailport" becomes 0 through
        // Convert.ToInt32, and the Port setter rejects 0 with an exception thrown outside the try
        // block.
        string FromEmail = System.Web.Configuration.WebConfigurationManager.AppSettings["FromEmail"];
        string Password = System.Web.Configuration.WebConfigurationManager.AppSettings["Password"];
        string Host = System.Web.Configuration.WebConfigurationManager.AppSettings["Host"];
        string EmailName = System.Web.Configuration.WebConfigurationManager.AppSettings["EmailName"];
        string EmailPort = System.Web.Configuration.WebConfigurationManager.AppSettings["Emailport"];
        message.To.Add(txtEmail.Text);
        // FromEmail is both the sender address and the login name below; UTF-8 display-name
        // encoding keeps a non-ASCII EmailName intact in the header.
        message.From = new MailAddress(FromEmail, EmailName, System.Text.Encoding.UTF8);
        message.Subject = "اطلاعات کاربری";
        message.SubjectEncoding = System.Text.Encoding.UTF8;
        message.Body = msgBody;
        message.BodyEncoding = System.Text.Encoding.UTF8;
        // Without this flag the template markup would arrive as visible tags.
        message.IsBodyHtml = true;
        message.Priority = MailPriority.High;
        SmtpClient client = new SmtpClient();
        client.Credentials = new NetworkCredential(FromEmail, Password);
        // Keeps the explicit credentials in use; the other handlers leave this property at its
        // default of false.
        client.UseDefaultCredentials = false;
        client.DeliveryMethod = SmtpDeliveryMethod.Network;
        client.Port = Convert.ToInt32(EmailPort);
        client.Host = Host;
        // The connection stays plain SMTP on the configured port with no TLS upgrade.
        client.EnableSsl = false;

        // Only the send is guarded; a missing template file, bad address or bad port fails earlier
        // and propagates.
        try
        {
            client.Send(message);
            Response.Write("اطلاعات کاربری ارسال شد");
        }
        catch (Exception ex)
        {
            // Walks the InnerException chain outermost first and concatenates each ToString, so
            // the deepest SMTP or socket error appears at the end of the written text.
            Exception ex2 = ex;
            string errorMessage = string.Empty;
            while (ex2 != null)
            {
                errorMessage += ex2.ToString();
                ex2 = ex2.InnerException;
            }
            Response.Write(errorMessage);

        }

    }
    /// <summary>
    /// Sends the pre-registration notice; the $$LevelName$$ token receives the sample text
    /// "LessonName".
    /// </summary>
    protected void Button3_Click(object sender, EventArgs e)
    {
        // HttpContext.Current.Server is the same server utility the page's own Server property
        // exposes during this request.
        StreamReader stream1 = new StreamReader(HttpContext.Current.Server.MapPath("~/HtmlEmail/WaitNotify.htm"));
        String msgBody = stream1.ReadToEnd();
        stream1.Close();
        msgBody = msgBody.Replace("$$CenterName$$", "CenterName");
        msgBody = msgBody.Replace("$$StudentName$$", "StudentName");
        msgBody = msgBody.Replace("$$WebSite$$", "WebSite");
        msgBody = msgBody.Replace("$$FullName$$", "FullName");
        msgBody = msgBody.Replace("$$LevelName$$", "LessonName");

        MailMessage message = new MailMessage();
        string FromEmail = System.Web.Configuration.WebConfigurationManager.AppSettings["FromEmail"];
        string Password = System.Web.Configuration.WebConfigurationManager.AppSettings["Password"];
        string Host = System.Web.Configuration.WebConfigurationManager.AppSettings["Host"];
        string EmailName = System.Web.Configuration.WebConfigurationManager.AppSettings["EmailName"];
        string EmailPort = System.Web.Configuration.WebConfigurationManager.AppSettings["Emailport"];
        message.To.Add(txtEmail.Text);
        message.From = new MailAddress(FromEmail, EmailName, System.Text.Encoding.UTF8);
        message.Subject = "اعلام پیش ثبت نام";
        message.SubjectEncoding = System.Text.Encoding.UTF8;
        message.Body = msgBody;
        message.BodyEncoding = System.Text.Encoding.UTF8;
        message.IsBodyHtml = true;
        message.Priority = MailPriority.High;
        SmtpClient client = new SmtpClient();
        client.Credentials = new NetworkCredential(FromEmail, Password);
        client.Port = Convert.ToInt32(EmailPort);
        client.Host = Host;
        client.EnableSsl = false;
        try
        {
            client.Send(message);
            Response.Write("اعلام پیش ثبت نام ارسال شد");
        }
        catch (Exception ex)
        {
            Exception ex2 = ex;
            string errorMessage = string.Empty;
            while (ex2 != null)
            {
                errorMessage += ex2.ToString();
                ex2 = ex2.InnerException;
            }
            Response.Write(errorMessage);
        }

    }
    /// <summary>
    /// Sends the final-registration notice, which adds a $$ClassCode$$ token to the WaitNotify set
    /// of tokens.
    /// </summary>
    protected void Button4_Click(object sender, EventArgs e)
    {

        StreamReader stream1 = new StreamReader(HttpContext.Current.Server.MapPath("~/HtmlEmail/RegNotify.htm"));
        String msgBody = stream1.ReadToEnd();
        stream1.Close();
        msgBody = msgBody.Replace("$$CenterName$$", "CenterName");
        msgBody = msgBody.Replace("$$StudentName$$", "StudentName");
        msgBody = msgBody.Replace("$$WebSite$$", "WebSite");
        msgBody = msgBody.Replace("$$ClassCode$$", "ClassCode");
        msgBody = msgBody.Replace("$$FullName$$", "FullName");
        msgBody = msgBody.Replace("$$LevelName$$", "LevelName");

        MailMessage message = new MailMessage();
        string FromEmail = System.Web.Configuration.WebConfigurationManager.AppSettings["FromEmail"];
        string Password = System.Web.Configuration.WebConfigurationManager.AppSettings["Password"];
        string Host = System.Web.Configuration.WebConfigurationManager.AppSettings["Host"];
        string EmailName = System.Web.Configuration.WebConfigurationManager.AppSettings["EmailName"];
        string EmailPort = System.Web.Configuration.WebConfigurationManager.AppSettings["Emailport"];
        message.To.Add(txtEmail.Text);
        message.From = new MailAddress(FromEmail, EmailName, System.Text.Encoding.UTF8);
        message.Subject = "اعلام ثبت نام قطعی";
        message.SubjectEncoding = System.Text.Encoding.UTF8;
        message.Body = msgBody;
        message.BodyEncoding = System.Text.Encoding.UTF8;
        message.IsBodyHtml = true;
        message.Priority = MailPriority.High;
        SmtpClient client = new SmtpClient();
        client.Credentials = new NetworkCredential(FromEmail, Password);
        client.Port = Convert.ToInt32(EmailPort);
        client.Host = Host;
        client.EnableSsl = false;
        try
        {
            client.Send(message);
            Response.Write("اعلام ثبت نام قطعی ارسال شد");
        }

        catch (Exception ex)
        {
            Exception ex2 = ex;
            string errorMessage = string.Empty;
            while (ex2 != null)
            {
                errorMessage += ex2.ToString();
                ex2 = ex2.InnerException;
            }
            Response.Write(errorMessage);
        }

    }
    /// <summary>
    /// Sends the admin payment notice. It fills the largest token set and is the only handler that
    /// embeds a logo URL or shortens the send timeout.
    /// </summary>
    protected void Button5_Click(object sender, EventArgs e)
    {

        // A mail client cannot resolve a relative path against the site, so the logo URL is made
        // absolute from scheme, authority (host plus any non-default port) and application path.
        // With ApplicationPath "/app" and CenterLogo "img/logo.png" the tail is
        // "/app/img/logo.png". At the site root, "/" trims to empty, which avoids a double slash.
        string logoPath = "" + HttpContext.Current.Request.Url.Scheme + "://" + HttpContext.Current.Request.Url.Authority +
            HttpContext.Current.Request.ApplicationPath.TrimEnd('/') + "/" + System.Web.Configuration.WebConfigurationManager.AppSettings["CenterLogo"];

        StreamReader stream1 = new StreamReader(HttpContext.Current.Server.MapPath("~/HtmlEmail/RegNotifyAdmin.html"));
        String msgBody = stream1.ReadToEnd();
        stream1.Close();
        msgBody = msgBody.Replace("$$CenterName$$", "CenterName");
        msgBody = msgBody.Replace("$$StudentName$$", "StudentName");
        msgBody = msgBody.Replace("$$WebSite$$", "WebSite");
        msgBody = msgBody.Replace("$$NCode$$", "NCode");
        msgBody = msgBody.Replace("$$FName$$", "FName");
        msgBody = msgBody.Replace("$$LName$$", "LName");
        msgBody = msgBody.Replace("$$EMail$$", "EMail");
        msgBody = msgBody.Replace("$$Phone$$", "Phone");
        msgBody = msgBody.Replace("$$Mobil$$", "Mobil");
        msgBody = msgBody.Replace("$$FatherName$$", "FatherName");
        // This template has one full-name token, filled with two sample words joined by a space,
        // unlike the separate $$LFName$$ and $$LLName$$ tokens in the account template.
        msgBody = msgBody.Replace("$$LFullName$$", "LFName LLName");
        // Token casing matters: this template uses $$ShSh$$, while the account template uses
        // $$Shsh$$.
        msgBody = msgBody.Replace("$$ShSh$$", "ShSh");
        msgBody = msgBody.Replace("$$BirthLocation$$", "BirthLocation");
        msgBody = msgBody.Replace("$$Address$$", "Address");
        // The registration, payment and birth dates all receive today's date, formatted the same
        // way.
        msgBody = msgBody.Replace("$$RegDate$$", DateTimeFunctions.PersianDate(System.DateTime.Now.Date));
        msgBody = msgBody.Replace("$$PayDate$$", DateTimeFunctions.PersianDate(System.DateTime.Now.Date));
        msgBody = msgBody.Replace("$$StdCode$$", "StdCode");
        msgBody = msgBody.Replace("$$BDate$$", DateTimeFunctions.PersianDate(System.DateTime.Now.Date));
        msgBody = msgBody.Replace("$$LevelName$$", "LevelName");
        msgBody = msgBody.Replace("$$Property$$", "ClassProperty");
        msgBody = msgBody.Replace("$$RefNumber$$", "RefNumber");
        // The amount is inserted as a plain digit string with no grouping or currency formatting.
        msgBody = msgBody.Replace("$$Amount$$", "1000000");
        // Replaced last, but order does not matter here because no sample value contains a $$
        // token.
        msgBody = msgBody.Replace("$$logoPath$$", logoPath);
        
        
        

        MailMessage message = new MailMessage();
        string FromEmail = System.Web.Configuration.WebConfigurationManager.AppSettings["FromEmail"];
        string Password = System.Web.Configuration.WebConfigurationManager.AppSettings["Password"];
        string Host = System.Web.Configuration.WebConfigurationManager.AppSettings["Host"];
        string EmailName = System.Web.Configuration.WebConfigurationManager.AppSettings["EmailName"];
        string EmailPort = System.Web.Configuration.WebConfigurationManager.AppSettings["Emailport"];
        message.To.Add(txtEmail.Text);
        message.From = new MailAddress(FromEmail, EmailName, System.Text.Encoding.UTF8);
        message.Subject = "اطلاع پرداخت ثبت نام";
        message.SubjectEncoding = System.Text.Encoding.UTF8;
        message.Body = msgBody;
        message.BodyEncoding = System.Text.Encoding.UTF8;
        message.IsBodyHtml = true;
        message.Priority = MailPriority.High;

        SmtpClient client = new SmtpClient();
        client.Credentials = new NetworkCredential(FromEmail, Password);
        client.Port = Convert.ToInt32(EmailPort);
        client.Host = Host;
        client.EnableSsl = false;
        try
        {
            
            // 10000 ms is 10 seconds, set only for this handler; the others keep SmtpClient's
            // default timeout. An expired send throws an SmtpException, which the catch below
            // reports.
            client.Timeout = 10000;
            client.Send(message);
            Response.Write("اطلاع پرداخت ثبت نام ارسال شد");
        }

        catch (Exception ex)
        {
            // Same chain walk as the other handlers, so a timeout shows up as the outer exception
            // text.
            Exception ex2 = ex;
            string errorMessage = string.Empty;
            while (ex2 != null)
            {
                errorMessage += ex2.ToString();
                ex2 = ex2.InnerException;
            }
            Response.Write(errorMessage);
        }
    }
}
