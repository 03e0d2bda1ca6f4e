/*
 * Registers one daily Quartz job per branch that has admin SMS enabled, using the branch's
 * configured time. Shutdown clears these jobs and stops the shared default scheduler.
 */
namespace RaltaNia
{
    using Quartz;
    using Quartz.Impl;
    using QuameTia;

    public class JobScheduler
    {
        public static void Start()
        {
            // An exception, for example from a malformed time string, stops scheduling for all
            // remaining branches without any report.
            try
            {
                IScheduler scheduler = StdSchedulerFactory.GetDefaultScheduler().GetAwaiter().GetResult();
                scheduler.Start().GetAwaiter().GetResult();
                foreach (Pub_Company company in Pub_Company.SelectAllPub_Company())
                {
                    foreach (Pub_Branch branch in Pub_Branch.SelectAllPub_Branch(1, int.MaxValue, company.Company_ID))
                    {
                        if (branch.Branch_AdminSms)
                        {
                            // The time is read as two-digit hour and minute at positions 0 and 3,
                            // so "08:30" gives hour 8 and minute 30.
                            int hour = int.Parse(branch.Branch_AdminSmsTime.Substring(0, 2));
                            int minute = int.Parse(branch.Branch_AdminSmsTime.Substring(3, 2));
                            // Job and trigger names include the branch ID, so each branch has its
                            // own entry in the "BranchAdminSms" group.
                            IJobDetail jobDetail = JobBuilder.Create<BranchAdminSms>().WithIdentity("BranchAdminSms" + branch.Branch_ID, "BranchAdminSms").UsingJobData("BranchID", branch.Branch_ID).Build();
                            ITrigger trigger = TriggerBuilder.Create().WithIdentity("BranchAdminSmsTrigger" + branch.Branch_ID, "BranchAdminSms").WithDailyTimeIntervalSchedule(s => s.WithIntervalInHours(24).OnEveryDay().StartingDailyAt(TimeOfDay.HourAndMinuteOfDay(hour, minute))).Build();
                            scheduler.ScheduleJob(jobDetail, trigger).GetAwaiter().GetResult();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        public static void Shutdown()
        {
            IScheduler scheduler = StdSchedulerFactory.GetDefaultScheduler().GetAwaiter().GetResult();
            // Clear removes all jobs and triggers before shutdown.
            scheduler.Clear().GetAwaiter().GetResult();
            scheduler.Shutdown().GetAwaiter().GetResult();
        }
    }
}
