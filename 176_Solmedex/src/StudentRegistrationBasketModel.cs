/*
 * Carries BasketClasses and Edu_ClassStuffRel lists together. Both start empty, and nothing here
 * relates the two lists.
 */
using QuameTia;
using System.Collections.Generic;

public class StudentRegistrationBasketModel
{
    public StudentRegistrationBasketModel()
    {
        ClassList = new List<BasketClasses>();

        StuffList = new List<Edu_ClassStuffRel>();
    }

    public List<BasketClasses> ClassList { get; set; }

    public List<Edu_ClassStuffRel> StuffList { get; set; }
}
