/*
 * Collects gateways, accounts, gateway types and departments as four lists, each created empty in
 * the constructor, so a new instance enumerates as four empty collections until callers assign or
 * add items.
 */
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Models.Branch
{
    public class BranchGatewayModel
    {
        public BranchGatewayModel()
        {
            GatewayList = new List<Csh_Gateway>();
            AccountList = new List<Csh_Account>();
            GatewayTypeList = new List<Pub_GatewayType>();
            DepartmentList = new List<Pub_Department>();

        }

        public List<Csh_Gateway> GatewayList { get; set; }
        public List<Csh_Account> AccountList { get; set; }
        public List<Pub_GatewayType> GatewayTypeList { get; set; }
        public List<Pub_Department> DepartmentList { get; set; }
    }
}
