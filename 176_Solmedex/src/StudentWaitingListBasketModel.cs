/*
 * Carries BasketWaiting and CourseStuff lists together. Each starts empty, and the class does not
 * link them.
 */
using QuameTia;
using System.Collections.Generic;

public class StudentWaitingListBasketModel
{
    public StudentWaitingListBasketModel()
    {
        CourseList = new List<BasketWaiting>();

        StuffList = new List<CourseStuff>();
    }

    public List<BasketWaiting> CourseList { get; set; }

    public List<CourseStuff> StuffList { get; set; }
}
