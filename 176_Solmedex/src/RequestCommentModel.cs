/*
 * Pairs one Req_Request in Data with a Req_RequestComment list. Both are created non-null by the
 * constructor.
 */
using QuameTia;
using System.Collections.Generic;

public class RequestCommentModel
{
    public RequestCommentModel()
    {
        Data = new QuameTia.Req_Request();
        CommentList = new List<Req_RequestComment>();
    }

    public QuameTia.Req_Request Data { get; set; }

    public List<Req_RequestComment> CommentList { get; set; }
}
