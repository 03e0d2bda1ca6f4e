/*
 * Groups students with phone, discount and tag lists; the four lists are created empty and kept as
 * separate collections, so callers fill each one on its own.
 */
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Models.Branch
{
    public class BranchStudentReportModel
    {
        public BranchStudentReportModel()
        {
            StudentList = new List<BranchCustomer>();
            PhoneList = new List<CustomerPhone>();
            DiscountList = new List<CustomerDiscount>();
            TagList = new List<CustomerTag>();
        }

        public List<BranchCustomer> StudentList { get;set; }
        public List<CustomerPhone> PhoneList { get;set; }
        public List<CustomerDiscount> DiscountList { get;set; }
        public List<CustomerTag> TagList { get;set; }
    }
}
