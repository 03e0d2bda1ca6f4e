/*
 * Sends a plain mail message on a background thread so the caller returns at once. SendEmail
 * captures the request's application path before starting the thread. SendEmailThread uses that
 * path to open the web configuration, takes the sender address from its mail settings and sends
 * through an SmtpClient configured from the same file.
 */
using System;
using System.Configuration;
using System.Net.Mail;
using System.Net.Configuration;
using System.Web.Configuration;

namespace QuameTia
{
    public class Email
    {
        public void SendEmail(string To, string Message, string Subject)
        {
            // HttpContext.Current is bound to the request thread, so the path must be read here
            // rather than inside the new thread; outside a request it is null.
            string applicationPath = System.Web.HttpContext.Current != null ? System.Web.HttpContext.Current.Request.ApplicationPath : null;
            System.Threading.Thread threadEmail = new System.Threading.Thread(delegate() { SendEmailThread(To, Message, Subject, applicationPath); });
            threadEmail.Start();
        }

        private void SendEmailThread(string To, string Message, string Subject, string applicationPath)
        {
            // Any failure while reading configuration or sending is swallowed, so the caller never
            // learns whether the mail went out.
            try
            {
                // Get the Web application configuration object.
                Configuration configuration = WebConfigurationManager.OpenWebConfiguration(applicationPath);
                // Get the section related object.
                MailSettingsSectionGroup mailSettings = (MailSettingsSectionGroup)configuration.GetSectionGroup("system.net/mailSettings");
                SmtpClient oSmtpClient = new SmtpClient();
                MailMessage oMailMessage = new MailMessage(mailSettings.Smtp.From, To, Subject, Message);

                oSmtpClient.Send(oMailMessage);
            }
            catch (Exception ex)
            {
            }
        }
    }
}
