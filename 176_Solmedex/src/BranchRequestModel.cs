/*
 * Carries the request type and request status lists, both created empty in the constructor so that
 * unfilled lists enumerate as zero items.
 */
using QuameTia;
using System.Collections.Generic;

public class BranchRequestModel
{
    public BranchRequestModel()
    {
        TypeList = new List<Req_RequestType>();
        StatusList = new List<Req_RequestStatus>();
    }
    public List<Req_RequestType> TypeList { get; set; }
    public List<Req_RequestStatus> StatusList { get; set; }
}
