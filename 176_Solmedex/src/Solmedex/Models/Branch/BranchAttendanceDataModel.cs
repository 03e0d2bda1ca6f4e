/*
 * Bundles four lists (attendance, class sessions, registrations and reports) into one object; the
 * constructor fills each with an empty list, so readers never meet null unless a setter assigns
 * it.
 */
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Models.Branch
{
    public class BranchAttendanceDataModel
    {
        public BranchAttendanceDataModel()
        {
            AttendanceList = new List<Attendance>();
            ClassSessionList = new List<ClassSessions>();
            RegistrationList = new List<Registration>();
            ReportList = new List<Pub_Report>();
        }

        public List<Attendance> AttendanceList { get; set; }
        public List<ClassSessions> ClassSessionList { get; set; }
        public List<Registration> RegistrationList { get;set; }
        public List<Pub_Report> ReportList { get; set; }
    }
}
