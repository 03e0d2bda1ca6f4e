/*
 * Holds Attendance and Registration lists side by side. Both are created empty, and this class
 * does not relate them.
 */
using QuameTia;
using System.Collections.Generic;

public class TeacherAttendanceDataModel
{
    public TeacherAttendanceDataModel()
    {
        AttendanceList = new List<Attendance>();

        RegistrationList = new List<Registration>();
    }

    public List<Attendance> AttendanceList { get; set; }

    public List<Registration> RegistrationList { get; set; }
}
