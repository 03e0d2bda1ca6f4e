using System.Web;

/// <summary>
/// Summary description for Trxs
/// </summary>
public class Trxs
{

    public Trxs()
    {
       
    }

    /// <summary>
    /// The amount is a decimal, unlike the double amount in Payir_Parameters. This avoids rounding
    /// on money values.
    /// </summary>
    public decimal amount { get; set; }

    public string gencode { get; set; }

    public int type { get; set; }

    /// <summary>
    /// isPayed is a per-transaction flag. AzadConfirmData carries its own flag as well.
    /// </summary>
    public bool isPayed { get; set; }

}
