using System;

/// <summary>
/// The payment request sent as JSON to the Sadad (Melli) gateway; SignData is the TripleDES
/// signature of "TerminalId;OrderId;Amount" made with MerchantKey.
/// </summary>
public class MelliPaymentRequest
{
    public string MerchantId { get; set; }
    public string TerminalId { get; set; }
    public string MerchantKey { get; set; }
    public string OrderId { get; set; }
    public long Amount { get; set; }
    public string ReturnUrl { get; set; }
    public DateTime LocalDateTime { get; set; }
    public string SignData { get; set; }
}

/// <summary>
/// The Sadad payment request by payment identity, signed with TerminalKey.
/// </summary>
public class MelliPaymentRequestByIdentity : MelliPaymentRequest
{
    public string TerminalKey { get; set; }
    public string PaymentIdentity { get; set; }
}
