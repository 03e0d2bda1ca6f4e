/*
 * Plain holder for an order id, token, result code and verification data, with no behavior.
 */
using System;



public class PurchaseResult
{
    public PurchaseResult()
    {
        
    }

    public String OrderId { get; set; }
    public String Token { get; set; }
    public String ResCode { get; set; }
    public VerifyResultData VerifyResultData { get; set; }
}
