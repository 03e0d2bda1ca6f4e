/*
 * Sends an SMS through the HTTP gateway configured on a branch. The constructor loads that branch
 * once, and SendSMS starts a new thread for each message and returns at once. The thread builds a
 * query string from the branch's parameter names and values, sends the request and ends quietly on
 * any exception.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace QuameTia
{
    public class Sms
    {
        public Pub_Branch branch;
        public Sms(long branchId)
        {
            branch = Pub_Branch.SelectPub_Branch(branchId);
        }
        public void SendSMS(string Mobile, string Message)
        {
            var t1 = new Thread(() => SendSmsThread(Mobile, Message));
            t1.Start();
        }
        private void SendSmsThread(string Mobile, string Message)
        {
            try
            {
                // Only the message is URL-escaped. A part whose parameter name is empty is
                // dropped, and the From part carries its own trailing '&'.
                var Auth = (string.IsNullOrEmpty(branch.Branch_SmsUserNameParam) ? "" : branch.Branch_SmsUserNameParam + "=" + branch.Branch_SmsUserName)
                    + "&" + (string.IsNullOrEmpty(branch.Branch_SmsPasswordParam) ? "" : branch.Branch_SmsPasswordParam + "=" + branch.Branch_SmsPassword)
                    + "&" + (string.IsNullOrEmpty(branch.Branch_SmsFromParam) ? "" : branch.Branch_SmsFromParam + "=" + branch.Branch_SmsFrom + "&")
                    + branch.Branch_SmsToParam + "=" + Mobile
                    + "&" + branch.Branch_SmsTextParam + "=" + Uri.EscapeDataString(Message ?? "")
                    + (string.IsNullOrEmpty(branch.Branch_SmsOtherParams) ? "" : "&" + branch.Branch_SmsOtherParams);
                // Removes any '&' left at the ends by empty leading parts. For example, empty user
                // name and password names give "&&to=...&text=...", which is trimmed to
                // "to=...&text=...".
                Auth = Auth.Trim('&');
                byte[] Newdata = Encoding.UTF8.GetBytes(Auth);
                WebRequest request = WebRequest.Create(branch.Branch_SmsUrl + "?" + Auth);
                WebResponse response = request.GetResponse();
                Stream responseStream = response.GetResponseStream();
                StreamReader Reader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8"));
                string Result = Reader.ReadToEnd();
                response.Close();
            }
            catch (Exception)
            {
                return;
            }
        }
    }
}
