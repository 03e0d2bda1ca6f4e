namespace SEP2
{
    using System.Web.Services;
    using System.Web.Services.Protocols;

    /// <summary>
    /// The older site's web reference to the Saman (SEP) reference service: verifyTransaction, which
    /// answers the paid amount or a negative error code. Url: appSettings "SEP2.PaymentIFBinding".
    /// </summary>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [WebServiceBindingAttribute(Name="PaymentIFBinding", Namespace="http://tempuri.org/")]
    public class PaymentIFBinding : SoapHttpClientProtocol
    {
        public PaymentIFBinding()
        {
            this.Url = System.Configuration.ConfigurationManager.AppSettings["SEP2.PaymentIFBinding"];
        }

        [SoapDocumentMethodAttribute("", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/")]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public double verifyTransaction(string refNum, string merchantId)
        {
            object[] results = this.Invoke("verifyTransaction", new object[] { refNum, merchantId });
            return ((double)(results[0]));
        }
    }
}
