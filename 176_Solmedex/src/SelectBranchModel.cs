/*
 * Holds two separate Pub_Branch lists, StudentBranchList and TeacherBranchList. Each is its own
 * empty instance after construction.
 */
using QuameTia;
using System.Collections.Generic;

public class SelectBranchModel
{
    public SelectBranchModel()
    {
        StudentBranchList = new List<Pub_Branch>();
        TeacherBranchList = new List<Pub_Branch>();
    }

    public List<Pub_Branch> StudentBranchList { get; set; }
    public List<Pub_Branch> TeacherBranchList { get; set; }
}
