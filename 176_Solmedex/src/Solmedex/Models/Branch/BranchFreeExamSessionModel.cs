/*
 * Bundles supervisors, free exam sessions and rooms into three lists that the constructor starts
 * empty; callers may replace any of them through its setter.
 */
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Models.Branch
{
    public class BranchFreeExamSessionModel
    {
        public BranchFreeExamSessionModel()
        {
            SupervisorList = new List<BranchCustomer>();
            SessionList = new List<Edu_FreeExamSession>();
            RoomList = new List<Pub_Room>();
        }

        public List<BranchCustomer> SupervisorList { get; set; }
        public List<Edu_FreeExamSession> SessionList { get; set; }
        public List<Pub_Room> RoomList { get; set; }
    }
}
