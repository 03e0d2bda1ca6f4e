/*
 * Four independent containers built the same way: each constructor assigns a fresh empty list to
 * every property. SelectCourseModel carries terms, course groups, courses and class types; the
 * other three each carry two lists.
 */
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Models.Branch
{
    public class SelectCourseModel
    {
        public SelectCourseModel()
        {
            TermList = new List<Edu_Term>();
            CourseGroupList = new List<Edu_CourseGroup>();
            CourseList = new List<Edu_Course>();
            CourseClassTypeList = new List<CourseClassType>();
        }

        public List<Edu_Term> TermList { get; set; }
        public List<Edu_CourseGroup> CourseGroupList { get;set; }
        public List<Edu_Course> CourseList { get;set; }
        public List<CourseClassType> CourseClassTypeList { get;set; }
    }

    public class BranchCourseModel
    {
        public BranchCourseModel()
        {
            StuffList = new List<Str_Stuff>();
            // TeacherList here holds BranchCustomer items, whereas CompanyCourseModel below uses
            // Customer, so the two models cannot take each other's teacher lists without
            // conversion.
            TeacherList = new List<BranchCustomer>();
        }
        public List<Str_Stuff> StuffList { get; set; }
        public List<BranchCustomer> TeacherList { get; set; }
    }

    public class CompanyCourseModel
    {
        public CompanyCourseModel()
        {
            StuffList = new List<Str_Stuff>();
            TeacherList = new List<Customer>();
        }
        public List<Str_Stuff> StuffList { get; set; }
        public List<Customer> TeacherList { get; set; }
    }

    public class CompanyCourseGroupDataModel
    {
        public CompanyCourseGroupDataModel()
        {
            // Course groups and branches are kept as two separate lists; this class itself does
            // not relate an entry in one to an entry in the other.
            CourseGroupList = new List<Edu_CourseGroup>();
            BranchList = new List<Pub_Branch>();
        }

        public List<Edu_CourseGroup> CourseGroupList { get; set; }
        public List<Pub_Branch> BranchList { get; set; }
    }
}
