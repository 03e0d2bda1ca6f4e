/*
 * Holds the teachers on a class, course-teacher-class-type relations and two BranchCustomer lists
 * of candidate teachers, all four created empty by the constructor.
 */
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Models.Branch
{
    public class BranchClassTeacherModel
    {
        public BranchClassTeacherModel()
        {
            ClassTeacherList = new List<ClassTeachers>();
            CourseTeacherClassTypeList = new List<Edu_CourseTeacherClassTypeRel>();
            // PossibleTeacherList and PossibleTeacherTimeList are distinct list objects of one
            // element type, so adding to one leaves the other unchanged.
            PossibleTeacherList = new List<BranchCustomer>();
            PossibleTeacherTimeList = new List<BranchCustomer>();
        }

        public List<ClassTeachers> ClassTeacherList { get; set; }
        public List<Edu_CourseTeacherClassTypeRel> CourseTeacherClassTypeList { get; set; }
        public List<BranchCustomer> PossibleTeacherList { get;set; }
        public List<BranchCustomer> PossibleTeacherTimeList { get;set; }
    }
}
