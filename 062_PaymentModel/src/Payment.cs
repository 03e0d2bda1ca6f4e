/*
 * Mutable holder for payment fields with plain get/set properties and no validation; a new
 * instance has null ID and Amount, null strings, and BankID 0.
 */
namespace PaymentModel
{
  public class Payment
  {
    private int? id;
    private string ip;
    private string agent;
    private long? amount;
    private byte bankID;
    private string serverIP;

    public int? ID
    {
      get { return id; }
      set { id = value; }
    }
    public string IP
    {
      get { return ip; }
      set { ip = value; }
    }
    public string Agent
    {
      get { return agent; }
      set { agent = value; }
    }
    public long? Amount
    {
      get { return amount; }
      set { amount = value; }
    }
    public byte BankID
    {
      get { return bankID; }
      set { bankID = value; }
    }
    /// <summary>
    /// Reads and writes the serverIP field; it is separate from IP, which has its own field.
    /// </summary>
    public string AskingCode
    {
      get { return serverIP; }
      set { serverIP = value; }
    }
  }
}
