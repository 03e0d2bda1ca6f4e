/*
 * Holds class-type and term lists, each created empty by the constructor, so both can be
 * enumerated before anything is loaded.
 */
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Models.Branch
{
    public class BranchClassFiltersModel
    {
        public BranchClassFiltersModel()
        {
            CourseClassTypeList = new List<CourseClassType>();
            TermList = new List<Edu_Term>();
        }

        public List<CourseClassType> CourseClassTypeList { get; set; }
        public List<Edu_Term> TermList { get; set; }
    }
}
