/*
 * Builds a daily activity summary for one branch and sends it to that branch's admin by SMS and
 * email, run by Quartz as a scheduled job. Execute reads the branch ID from the job data map,
 * counts contacts, advising, registrations and income over the last 24 hours, and formats these
 * into labelled lines. The SMS and email are sent in separate try blocks, so one can fail while
 * the other still goes out.
 */
using Quartz;
using QuameTia;
using System;
using System.Linq;
using System.Net.Mail;

public class BranchAdminSms : IJob
{
    public System.Threading.Tasks.Task Execute(IJobExecutionContext context)
    {
        try
        {
            var key = context.JobDetail.Key;
            // The "BranchID" value is put in the job data map by JobScheduler.Start when the job
            // is scheduled.
            var branchId = context.JobDetail.JobDataMap.GetLong("BranchID");
            var branch = Pub_Branch.SelectPub_Branch(branchId);
            var yearId = Pub_Year.SelectCurrentYear(branch.Branch_Company_Ref).Year_ID;
            // Despite its name, this is now minus one day, so every query below covers the 24
            // hours up to the run time, not the calendar day.
            var today = DateTime.Now.AddDays(-1);
            var now = DateTime.Now;
            var proInvationCount = Adv_Contact.SelectAllAdv_ContactCount(branchId, "", null, null, null, null, null, null, today, now, null, null, null, null, null, null, null);
            var advisingCount = Adv_Contact.SelectAllAdv_ContactCount(branchId, "", null, null, null, null, null, null, null, null, null, true, today, now, true, null, null);
            var courseStatisticsList = CourseStatistics.SelectAllCourseStatisticsReport(1, int.MaxValue, branch.Branch_Company_Ref, branchId, null, null, null, null, null, today, now);
            var newRegisterCount = courseStatisticsList.Sum(x => x.New_Count);
            var oldRegisterCount = courseStatisticsList.Sum(x => x.Old_Count);
            var waitingListCount = WaitingList.SelectAllWaitingListReportCount(branch.Branch_Company_Ref, branchId, null, null, null, null, null, null, null, null, null, null, today, now, null, null, false);
            var cashDetail = CashPaymentCredit.SelectAllCashPaymentCreditReportCount(branch.Branch_Company_Ref, branchId, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, today, now, null, null, null, null, (byte)CashKind.Income, null, false, null, null, null, false);
            var newRgisterPrice = Csh_Payment.SelectNewRegistrationPaymentPrice(branchId, today, now);
            // The registration line adds new, old and waiting-list counts. For example, 3 new, 5
            // old and 2 waiting shows 10, and the next line shows 3.
            var message = "شعبه: " + branch.Branch_Name
                + "\r\nتماس: " + proInvationCount
                + "\r\nمشاوره: " + advisingCount
                + "\r\nثبت نام: " + (newRegisterCount + oldRegisterCount + waitingListCount)
                + "\r\nثبت نام جدید: " + newRegisterCount
                + "\r\nدریافتی: " + cashDetail.TotalKind1Price.ToString("N0")
                + "\r\nدریافتی ثبت نام جدید: " + newRgisterPrice.ToString("N0")
                + "\r\n" + GlobalFunctions.PersianDateTime(DateTime.Now);
            try
            {
                if (!string.IsNullOrEmpty(branch.Branch_AdminMobile))
                {
                    var sms = new Sms(branchId);
                    sms.SendSMS(branch.Branch_AdminMobile, message);
                }
            }
            catch { }
            // A missing email address or a send failure here is swallowed without affecting the
            // SMS already sent.
            try
            {
                if (!string.IsNullOrEmpty(branch.Branch_AdminEmail))
                {
                    MailMessage mail = new MailMessage();
                    mail.IsBodyHtml = true;
                    // The body is sent as HTML, so line breaks become <br /> tags.
                    mail.Body = message.Replace("\r\n", "<br />");
                    mail.Subject = "آمار روزانه";
                    mail.To.Add(new MailAddress(branch.Branch_AdminEmail));
                    // With no arguments, SmtpClient takes its host and credentials from the
                    // application's mail settings.
                    SmtpClient smtp = new SmtpClient();
                    smtp.Send(mail);
                }
            }
            catch { }
        }
        catch { }
        // All work is synchronous, so a completed task is returned; any exception has already been
        // swallowed above.
        return System.Threading.Tasks.Task.CompletedTask;
    }
}
