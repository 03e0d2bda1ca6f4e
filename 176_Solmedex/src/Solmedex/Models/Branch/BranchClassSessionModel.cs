/*
 * Carries teachers, sessions and rooms as three lists created empty by the constructor; assigning
 * a list through a setter replaces the empty one rather than merging into it.
 */
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Models.Branch
{
    public class BranchClassSessionModel
    {
        public BranchClassSessionModel()
        {
            TeacherList = new List<ClassTeachers>();
            SessionList = new List<ClassSessions>();
            RoomList = new List<Pub_Room>();
        }

        public List<ClassTeachers> TeacherList { get; set; }
        public List<ClassSessions> SessionList { get; set; }
        public List<Pub_Room> RoomList { get; set; }
    }
}
