// Stand-in for the ZarinPal .NET client, which is not served here. It makes the gateway's REST calls at the address
// the appSettings key "ZarinPalSite" names, where the banks' gateway stand-in (stubs/BankGateway) answers: a
// payment request gets an authority and the payment page's URL; a verification answers "unpaid" (Status -21) unless
// a test has set the payment paid through that stand-in (then Status 100 and a RefID).
using System.Configuration;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZarinPal
{
    public class ZarinPal
    {
        static string Site => ConfigurationManager.AppSettings["ZarinPalSite"];

        public static ZarinPal Get()
        {
            return new ZarinPal();
        }

        public void DisableSandboxMode()
        {
        }

        public PaymentResponse InvokePaymentRequest(PaymentRequest request)
        {
            JObject answer = Call("/pg/rest/WebGate/PaymentRequest.json", request);
            return new PaymentResponse { Status = (int)answer["Status"], PaymentURL = Site + "/pg/StartPay/" + (string)answer["Authority"] };
        }

        public VerificationResponse InvokePaymentVerification(PaymentVerification verification)
        {
            JObject answer = Call("/pg/rest/WebGate/PaymentVerification.json", verification);
            return new VerificationResponse { Status = (int)answer["Status"], RefID = (string)answer["RefID"] };
        }

        static JObject Call(string path, object body)
        {
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                client.Encoding = System.Text.Encoding.UTF8;
                return JObject.Parse(client.UploadString(Site + path, JsonConvert.SerializeObject(body)));
            }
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
