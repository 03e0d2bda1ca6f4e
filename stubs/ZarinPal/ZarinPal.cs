// Stand-in for the ZarinPal .NET client, which is not served here: no gateway is reached. A payment
// request and a verification answer "unpaid" (Status -22, an unsuccessful transaction) unless a
// test sets Status (100 is paid), PaymentURL and RefID itself.
namespace ZarinPal
{
    public class ZarinPal
    {
        public static int Status = -22;
        public static string PaymentURL = "";
        public static string RefID = "";

        public static ZarinPal Get()
        {
            return new ZarinPal();
        }

        public void DisableSandboxMode()
        {
        }

        public PaymentResponse InvokePaymentRequest(PaymentRequest request)
        {
            return new PaymentResponse { Status = Status, PaymentURL = PaymentURL };
        }

        public VerificationResponse InvokePaymentVerification(PaymentVerification verification)
        {
            return new VerificationResponse { Status = Status, RefID = RefID };
        }
    }

    public class PaymentRequest
    {
        public PaymentRequest(string merchantId, int amount, string callbackUrl, string description)
        {
            MerchantID = merchantId; Amount = amount; CallbackURL = callbackUrl; Description = description;
        }
        public string MerchantID { get; }
        public int Amount { get; }
        public string CallbackURL { get; }
        public string Description { get; }
    }

    public class PaymentResponse
    {
        public int Status { get; set; }
        public string PaymentURL { get; set; }
    }

    public class PaymentVerification
    {
        public PaymentVerification(string merchantId, int amount, string authority)
        {
            MerchantID = merchantId; Amount = amount; Authority = authority;
        }
        public string MerchantID { get; }
        public int Amount { get; }
        public string Authority { get; }
    }

    public class VerificationResponse
    {
        public int Status { get; set; }
        public string RefID { get; set; }
    }
}
