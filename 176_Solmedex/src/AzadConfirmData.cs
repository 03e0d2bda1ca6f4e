/*
 * Plain settable properties with no logic: a decimal trxAmount, two code strings, an isPayed flag,
 * askNumber and an array of Trxs items.
 */
using System.Web;

/// <summary>
/// Summary description for AzadConfirmData
/// </summary>
public class AzadConfirmData
{
    public AzadConfirmData()
    {

    }

    public decimal trxAmount { set; get; }

    public string serial { set; get; }

    public string ownerTrxPayCode { set; get; }

    public bool isPayed { set; get; }

    public int askNumber { set; get; }

    public Trxs[] trxs { set; get; }    

}
