namespace zarinpal
{
    using System.Web.Services;
    using System.Web.Services.Protocols;

    /// <summary>
    /// The older site's web reference to the ZarinPal gateway: PaymentRequest (an authority for the
    /// payment page) and PaymentVerification (the reference id of a paid one); both answer a status,
    /// 100 for success. Url: appSettings "zarinpal.PaymentGateway".
    /// </summary>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [WebServiceBindingAttribute(Name="PaymentGatewayImplementationServiceBinding", Namespace="http://zarinpal.com/")]
    public class PaymentGatewayImplementationService : SoapHttpClientProtocol
    {
        public PaymentGatewayImplementationService()
        {
            this.Url = System.Configuration.ConfigurationManager.AppSettings["zarinpal.PaymentGateway"];
        }

        [SoapDocumentMethodAttribute("#PaymentRequest", RequestNamespace="http://zarinpal.com/", ResponseNamespace="http://zarinpal.com/")]
        [return: System.Xml.Serialization.XmlElementAttribute("Status")]
        public int PaymentRequest(string MerchantID, int Amount, string Description, string Email, string Mobile, string CallbackURL, out string Authority)
        {
            object[] results = this.Invoke("PaymentRequest", new object[] { MerchantID, Amount, Description, Email, Mobile, CallbackURL });
            Authority = ((string)(results[1]));
            return ((int)(results[0]));
        }

        [SoapDocumentMethodAttribute("#PaymentVerification", RequestNamespace="http://zarinpal.com/", ResponseNamespace="http://zarinpal.com/")]
        [return: System.Xml.Serialization.XmlElementAttribute("Status")]
        public int PaymentVerification(string MerchantID, string Authority, int Amount, out long RefID)
        {
            object[] results = this.Invoke("PaymentVerification", new object[] { MerchantID, Authority, Amount });
            RefID = ((long)(results[1]));
            return ((int)(results[0]));
        }
    }
}
