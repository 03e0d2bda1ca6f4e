/*
 * Pairs one RegistrationStudent in Data with an Edu_Exam list. Both are non-null after
 * construction.
 */
using QuameTia;
using System.Collections.Generic;

public class StudentAllScoreModel
{
    public StudentAllScoreModel()
    {
        Data = new RegistrationStudent();

        ExamList = new List<Edu_Exam>();
    }

    public RegistrationStudent Data { get; set; }

    public List<Edu_Exam> ExamList { get; set; }
}
