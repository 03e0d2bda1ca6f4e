/*
 * Pairs one RegistrationStudent in Data with a ScoresStudent list. Both exist as soon as the
 * object is built.
 */
using QuameTia;
using System.Collections.Generic;

public class StudentFinalScoreModel
{
    public StudentFinalScoreModel()
    {
        Data = new RegistrationStudent();

        ScoreList = new List<ScoresStudent>();
    }

    public RegistrationStudent Data { get; set; }

    public List<ScoresStudent> ScoreList { get; set; }
}
