/*
 * Plain mutable data holder: six private fields, each exposed through a public get/set property
 * with no validation, so any value, including null strings or zero numbers, is stored and returned
 * unchanged.
 */
namespace PaymentModel
{
  public class CallBackParam
  {
    private string refID;
    private long saleOrderID;
    private long saleRefrenceID;
    private int resCode;
    private string cardHolderInfo;
    private string cardHolderPan;

    public string RefID
    {
      get { return refID; }
      set { refID = value; }
    }
    public long SaleOrderID
    {
      get { return saleOrderID; }
      set { saleOrderID = value; }
    }
    /// <summary>
    /// Spelled differently from OtherRequest.SaleReferenceID, so code that copies values between
    /// the two types by property name must map this one by hand.
    /// </summary>
    public long SaleRefrenceID
    {
      get { return saleRefrenceID; }
      set { saleRefrenceID = value; }
    }
    public int ResCode
    {
      get { return resCode; }
      set { resCode = value; }
    }
    public string CardHolderInfo
    {
      get { return cardHolderInfo; }
      set { cardHolderInfo = value; }
    }
    public string CardHolderPan
    {
      get { return cardHolderPan; }
      set { cardHolderPan = value; }
    }
  }
}
