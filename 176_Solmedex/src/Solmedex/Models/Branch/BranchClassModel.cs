/*
 * Gathers six lists (discount types, rooms, stuff, grades, grade-to-class-type relations and
 * reports) into one object. The constructor creates each one empty, so a caller can fill only the
 * lists it needs and the rest still enumerate as empty.
 */
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Models.Branch
{
    public class BranchClassModel
    {
        public BranchClassModel()
        {
            DiscountTypeList = new List<Pub_DiscountType>();
            RoomList = new List<Pub_Room>();
            StuffList = new List<Str_Stuff>();
            GradeList = new List<CustomerGrade>();
            GradeClassTypeList = new List<Pub_GradeClassTypeRel>();
            ReportList = new List<Pub_Report>();
        }

        public List<Pub_DiscountType> DiscountTypeList { get; set; }
        public List<Pub_Room> RoomList { get; set; }
        public List<Str_Stuff> StuffList { get; set; }
        public List<CustomerGrade> GradeList { get; set; }
        public List<Pub_GradeClassTypeRel> GradeClassTypeList { get; set; }
        public List<Pub_Report> ReportList { get; set; }
    }
}
