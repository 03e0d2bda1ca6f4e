using System.Web;

/// <summary>
/// Summary description for PayResultData
/// </summary>
public class PayResultData
{
    public PayResultData()
    {
    }

    /// <summary>
    /// ResCode holds the gateway code as text, so it can be passed straight to a RetXxxErrorMessage
    /// lookup.
    /// </summary>
    public string ResCode { set; get; }

    public string Token { set; get; }

    public string Description { set; get; }

}
