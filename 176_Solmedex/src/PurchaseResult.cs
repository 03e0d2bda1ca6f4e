/*
 * Plain settable properties: order id, token and result code as strings, plus a nested
 * VerifyResultData that stays null until assigned.
 */
using System.Web;

/// <summary>
/// Summary description for PurchaseResult
/// </summary>
public class PurchaseResult
{
    public PurchaseResult()
    {
    }

    public string OrderId { set; get; }

    public string Token { set; get; }

    public string ResCode { set; get; }

    public VerifyResultData VerifyResultData { set; get; }

}
