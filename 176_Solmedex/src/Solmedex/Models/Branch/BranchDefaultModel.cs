/*
 * Holds a year list and a branch list, both created empty, so a new instance has no items but no
 * null lists either.
 */
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Models.Branch
{
    public class BranchDefaultModel
    {
        public BranchDefaultModel()
        {
            YearList = new List<Pub_Year>();
            BranchList = new List<Pub_Branch>();
        }
        public List<Pub_Year> YearList { get; set; }
        public List<Pub_Branch> BranchList { get; set; }
    }
}
