/*
 * Carries Attendance and ClassSessions lists together. Both start empty, and the class does not
 * match attendance entries to sessions.
 */
using QuameTia;
using System.Collections.Generic;

public class StudentAttendanceModel
{
    public StudentAttendanceModel()
    {
        AttendanceList = new List<Attendance>();

        ClassSessionList = new List<ClassSessions>();
    }

    public List<Attendance> AttendanceList { get; set; }

    public List<ClassSessions> ClassSessionList { get; set; }
}
