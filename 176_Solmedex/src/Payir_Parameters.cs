using System.Web;

/// <summary>
/// Summary description for Payir_Parameters
/// </summary>
public class Payir_Parameters
{
    /// <summary>
    /// The lowercase names match the field names in the gateway's JSON reply, so that a
    /// deserializer can map them by name.
    /// </summary>
    public int    status { set; get; }
    public string transId { set; get; }
    public double amount { set; get; }
    public string errorCode { set; get; }
    public string errorMessage { set; get; }
}
