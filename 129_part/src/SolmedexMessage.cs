/*
 * Sends notifications over two independent channels: an HTML email through a fixed SMTP server and
 * account, and an SMS by posting a form to an HTTP gateway whose account and sender come from the
 * app settings. Neither method throws: the email method returns a bool, and the SMS method returns
 * the gateway's status text or the exception message.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Net;
using System.Net.Mail;
using System.Web.Configuration;

/// <summary>
/// Summary description for SolmedexMessage
/// </summary>
public class SolmedexMessage
{
    public SolmedexMessage()
    {
    }
    public bool SendEmail(string reciepent, string subject, string body)
    {
        try
        {

            MailMessage m = new MailMessage("info@mailer.example", reciepent, subject, body);
            m.IsBodyHtml = true;
            SmtpClient smtp = new SmtpClient("webmail.mailer.example");
            smtp.Credentials = new System.Net.NetworkCredential("info@mailer.example", "SMTP_PASSWORD");
            smtp.Send(m);
            return true;
        }
        catch (Exception)
        {
            // Any failure ends here, including a malformed recipient address rejected by the
            // MailMessage constructor, and no detail is kept.
            return false;

        }

    }
    public string SendSms(string mobile, string message)
    {
        string status = "";
        try
        {
            //Create web request
            String Url = "http://www.payam-resan.com/APISend.aspx";
            WebRequest oRequest = WebRequest.Create(Url);

            //Set Properties of web request
            oRequest.Method = "POST";
            // The recipient and text are URL-encoded so characters such as & or spaces cannot
            // split the form fields.
            String PostData = "Username=" + WebConfigurationManager.AppSettings["SmsUsername"] + "&Password=" + WebConfigurationManager.AppSettings["SmsPassword"] + "&From=" + WebConfigurationManager.AppSettings["SmsFrom"] + "&To=" + HttpUtility.UrlEncode(mobile) + "&Text=" + HttpUtility.UrlEncode(message);
            byte[] ByteArray = System.Text.Encoding.UTF8.GetBytes(PostData);
            oRequest.ContentType = "application/x-www-form-urlencoded";
            // The length counts UTF-8 bytes, not characters, so non-Latin text still matches the
            // body written below.
            oRequest.ContentLength = ByteArray.Length;

            //Populate post data
            System.IO.Stream oStream = oRequest.GetRequestStream();
            oStream.Write(ByteArray, 0, ByteArray.Length);
            oStream.Close();

            //Get response
            WebResponse oResponse = oRequest.GetResponse();
            // This is the HTTP reason phrase, such as OK; error statuses make GetResponse throw,
            // so they arrive through the catch instead.
            status = ((HttpWebResponse)oResponse).StatusDescription;
            oResponse.Close();
        }
        catch (Exception ex)
        {
            status = ex.Message;
        }
        return status;

    }
}
