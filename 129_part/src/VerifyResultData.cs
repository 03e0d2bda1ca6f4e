/*
 * Holds one Succeed flag and six string fields, left null until a caller sets them; Amount and the
 * reference numbers are kept as text rather than as numbers.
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
    public bool Succeed
    {
        get;
        set;
    }

    public string ResCode
    {
        get;
        set;
    }

    public string Description
    {
        get;
        set;
    }

    public string Amount
    {
        get;
        set;
    }

    public string RetrivalRefNo
    {
        get;
        set;
    }

    public string SystemTraceNo
    {
        get;
        set;
    }

    public string OrderId
    {
        get;
        set;
    }
}
