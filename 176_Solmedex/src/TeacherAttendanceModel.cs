/*
 * Pairs one Classes object in Data with a ClassSessions list. Both are non-null after
 * construction.
 */
using QuameTia;
using System.Collections.Generic;

public class TeacherAttendanceModel
{
    public TeacherAttendanceModel()
    {
        Data = new Classes();

        ClassSessionList = new List<ClassSessions>();
    }

    public Classes Data { get; set; }

    public List<ClassSessions> ClassSessionList { get; set; }
}
