/*
 * Plain settable properties: a Succeed flag and six strings, Amount among them, so callers must
 * parse amounts themselves; the constructor sets nothing.
 */
using System.Web;

/// <summary>
/// Summary description for VerifyResultData
/// </summary>
public class VerifyResultData
{
    public VerifyResultData()
    {
    }

    public bool Succeed { set; get; }

    public string ResCode { set; get; }

    public string Description { set; get; }

    public string Amount { set; get; }

    public string RetrivalRefNo { set; get; }

    public string SystemTraceNo { set; get; }

    public string OrderId { set; get; }

}
