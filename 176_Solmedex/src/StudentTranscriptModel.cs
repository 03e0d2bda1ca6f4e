/*
 * Gathers a RegistrationStudent, a BranchCustomer, a Pub_Branch and an Edu_Exam as single objects,
 * together with a ScoresStudent list. The constructor creates all five, so none starts null.
 */
using QuameTia;
using System.Collections.Generic;

public class StudentTranscriptModel
{
    public StudentTranscriptModel()
    {
        Data = new RegistrationStudent();

        Student = new BranchCustomer();

        Branch = new Pub_Branch();

        Exam = new Edu_Exam();

        ScoreList = new List<ScoresStudent>();
    }

    public RegistrationStudent Data { get; set; }

    public BranchCustomer Student { get; set; }

    public Pub_Branch Branch { get; set; }

    public Edu_Exam Exam { get; set; }

    public List<ScoresStudent> ScoreList { get; set; }
}
