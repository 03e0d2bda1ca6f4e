/*
 * Mutable data holder with five get/set properties and no validation; a new instance holds zero in
 * the long and byte fields and null in ResCode.
 */
namespace PaymentModel
{
  public class OtherRequest
  {
    private long orderID;
    private long saleOrderID;
    private long saleReferenceID;
    private byte actionID;
    private int? resCode;

    public long OrderID
    {
      get { return orderID; }
      set { orderID = value; }
    }
    public long SaleOrderID
    {
      get { return saleOrderID; }
      set { saleOrderID = value; }
    }
    public long SaleReferenceID
    {
      get { return saleReferenceID; }
      set { saleReferenceID = value; }
    }
    public byte ActionID
    {
      get { return actionID; }
      set { actionID = value; }
    }
    /// <summary>
    /// Nullable, unlike CallBackParam.ResCode, so an unset code stays null and is not confused with
    /// a code of 0.
    /// </summary>
    public int? ResCode
    {
      get { return resCode; }
      set { resCode = value; }
    }
  }
}
