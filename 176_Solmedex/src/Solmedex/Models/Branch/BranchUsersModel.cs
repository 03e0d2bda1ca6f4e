/*
 * Two user containers built the same way, with every list property given a new empty list in its
 * constructor. The branch model carries departments, discount types, accounts, request types and
 * access entries; the company model only request types and branches.
 */
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Models.Branch
{
    public class BranchUsersModel
    {
        public BranchUsersModel()
        {
            DepartmentList = new List<Pub_Department>();
            DiscountTypeList = new List<Pub_DiscountType>();
            AccountList = new List<Csh_Account>();
            RequestTypeList = new List<Req_RequestType>();
            AccessList = new List<Pub_Access>();
        }
        public List<Pub_Department> DepartmentList { get; set; }
        public List<Pub_DiscountType> DiscountTypeList { get; set; }
        public List<Csh_Account> AccountList { get; set; }
        public List<Req_RequestType> RequestTypeList { get; set; }
        public List<Pub_Access> AccessList { get; set; }
    }

    public class CompanyUsersModel
    {
        public CompanyUsersModel()
        {
            // Both models hold a Req_RequestType list, yet each creates its own, so changes to one
            // do not show in the other.
            RequestTypeList = new List<Req_RequestType>();
            BranchList = new List<Pub_Branch>();
        }
        public List<Req_RequestType> RequestTypeList { get; set; }
        public List<Pub_Branch> BranchList { get; set; }
    }
}
