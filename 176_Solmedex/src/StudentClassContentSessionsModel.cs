/*
 * Pairs one RegistrationStudent in Data with a ClassSessions list. The constructor creates both,
 * so neither starts null.
 */
using QuameTia;
using System.Collections.Generic;

public class StudentClassContentSessionsModel
{
    public StudentClassContentSessionsModel()
    {
        Data = new RegistrationStudent();

        SessionList = new List<ClassSessions>();
    }

    public RegistrationStudent Data { get; set; }

    public List<ClassSessions> SessionList { get; set; }
}
