/*
 * Sends HTML mail over SMTP in three ways, which differ in where the server, sender and
 * credentials come from. SendEmail has them fixed in the code. SendManagerMessage sends to the
 * ManagerEmail setting through a fixed host, port and SSL setting, with a password from
 * appSettings. SendHtmlMessage takes the host, port, sender and password from appSettings and lets
 * the caller choose SSL. Each method returns true when SmtpClient.Send completes and false when
 * Send throws.
 */
using System;
using System.Web;
using System.Net.Mail;
using System.Web.Configuration;

/// <summary>
/// برای ارسال ایمیل در سایت
/// </summary>
public class SendMessage
{
    /// <summary>
    /// /SendEmail برای ارسال ایمیل از طریق
    /// </summary>
    public SendMessage()
    {
    }

    /// <summary>
    /// Building the message is also inside the try, so an invalid recipient address returns false
    /// instead of throwing.
    /// </summary>
    public bool SendEmail(String reciepent, String subject, String body)
    {
        try
        {

           

            MailMessage message = new MailMessage("info@exam-site.example", reciepent, subject, body);
            message.IsBodyHtml = true;

            SmtpClient client = new SmtpClient("mail.exam-site.example");

            System.Net.NetworkCredential SMTPUserInfo = new System.Net.NetworkCredential("info@exam-site.example", "<SMTP_PASSWORD>");
            client.Credentials = SMTPUserInfo;

           

            client.Send(message);

            return true;
        }
        catch (Exception ex)
        {
            return false;
        }
    }
    /// <summary>
    /// The subject ends with DateTimeFunctions.PersianDate of today's date. Only Send is inside the
    /// try, so a missing ManagerEmail setting makes To.Add throw to the caller instead of returning
    /// false.
    /// </summary>
    public bool SendManagerMessage(string body)
    {
        bool result = false;
       

        MailMessage message = new MailMessage();
        string manageremail = WebConfigurationManager.AppSettings["ManagerEmail"];
        message.To.Add(manageremail);
        message.From = new System.Net.Mail.MailAddress("notify@mailer.example", "site.example", System.Text.Encoding.UTF8);
        message.Subject = "پیام از وب سایت نمونه - ارتباط با مدیر عامل - " + DateTimeFunctions.PersianDate(DateTime.Now.Date);
        // UTF-8 for both subject and body, because the subject carries Persian text.
        message.SubjectEncoding = System.Text.Encoding.UTF8;

        message.Body = body;
        message.BodyEncoding = System.Text.Encoding.UTF8;

        message.IsBodyHtml = true;
        message.Priority = System.Net.Mail.MailPriority.High;

        // The client is configured directly: port 587 with SSL enabled, and the password taken
        // from the ManagerSmtpPassword setting.
        SmtpClient client = new SmtpClient();//
        client.Credentials = new System.Net.NetworkCredential("notify@mailer.example", WebConfigurationManager.AppSettings["ManagerSmtpPassword"]);
        client.Port = 587;
        client.Host = "smtp.gmail.com";
        client.EnableSsl = true;

        try
        {
            client.Send(message);
            result = true;
        }
        catch (Exception ex)
        {
            result = false;
            Exception ex2 = ex; string errorMessage = string.Empty;
            while (ex2 != null)
            {
                errorMessage += ex2.ToString();
                ex2 = ex2.InnerException;
            }
        }

        return result;

    

    }

    /// <summary>
    /// The recipient and SSL choice come from the caller; host, port, sender address, display name
    /// and password come from appSettings. A missing FromEmail setting, or an Emailport value that
    /// is not a number, throws while the message or client is being built, before the try.
    /// </summary>
    public bool SendHtmlMessage(string Email, string subject, string body, bool Secure)
    {
        bool result = false;


        MailMessage message = new MailMessage();
        string manageremail = WebConfigurationManager.AppSettings["ManagerEmail"];
        message.To.Add(Email);

        string FromEmail = WebConfigurationManager.AppSettings["FromEmail"];
        
        string Password = WebConfigurationManager.AppSettings["Password"];
        string Host = WebConfigurationManager.AppSettings["Host"];
        
        string EmailName = WebConfigurationManager.AppSettings["EmailName"];
        string Emailport = WebConfigurationManager.AppSettings["Emailport"];
        
        
        message.From = new System.Net.Mail.MailAddress(FromEmail, EmailName, System.Text.Encoding.UTF8);
        
        message.Subject = subject;
        message.SubjectEncoding = System.Text.Encoding.UTF8;

        message.Body = body;
        message.BodyEncoding = System.Text.Encoding.UTF8;

        message.IsBodyHtml = true;
        message.Priority = System.Net.Mail.MailPriority.High;

        SmtpClient client = new SmtpClient();//
        client.Credentials = new System.Net.NetworkCredential(FromEmail, Password);
        client.Port = Convert.ToInt32(Emailport);
        client.Host = Host;
        client.EnableSsl = Secure;

        try
        {
            client.Send(message);
            result = true;
        }
        catch (Exception ex)
        {
            result = false;
            Exception ex2 = ex; string errorMessage = string.Empty;
            while (ex2 != null)
            {
                errorMessage += ex2.ToString();
                ex2 = ex2.InnerException;
            }
        }

        return result;

    

    }
}
