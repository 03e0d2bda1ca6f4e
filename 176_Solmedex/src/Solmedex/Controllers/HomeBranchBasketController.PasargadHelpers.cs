/*
 * Posts form-encoded requests to three payment gateway endpoints held on PasargadPayment and reads
 * their replies. The check call forwards the tref query value as invoiceUID and hands back the raw
 * response text for the caller to interpret. Verify and refund sign a '#'-delimited string of
 * merchant, terminal, invoice, amount and timestamp with the RSA key passed as XML, send the same
 * fields plus the Base64 signature, and read the reply's result element as a boolean. The methods
 * share no state, and each opens its own request.
 */
using QuameTia;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using Stimulsoft.Report.Export;
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Xml;

namespace Solmedex.Controllers
{
    public partial class HomeBranchBasketController : Controller
    {
        private string PasargadReadPaymentResult()
        {
            var request = (HttpWebRequest)WebRequest.Create(PasargadPayment.PepCheck);
            // A missing tref concatenates as an empty string, so the body becomes "invoiceUID="
            // with no value.
            string rd = "invoiceUID=" + Request.QueryString["tref"];
            byte[] sentData = Encoding.UTF8.GetBytes(rd);

            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            // ContentLength must equal the byte count written next and be set before the request
            // stream is opened.
            request.ContentLength = sentData.Length;
            request.GetRequestStream().Write(sentData, 0, sentData.Length);

            // GetResponse throws WebException on error statuses, so gateway failures propagate to
            // the caller.
            var respons = (HttpWebResponse)request.GetResponse();

            var reader = new StreamReader(respons.GetResponseStream());
            return reader.ReadToEnd();
        }

        private bool PasargadVerifyPayment(string invoiceNumber, string invoiceDate, decimal invoicePrice,
            string PrivateKey, string merchantCode, string terminalCode)
        {
            // Convert.ToInt64 rounds half to even, e.g. 1250.5m becomes "1250" and 1251.5m becomes
            // "1252"; values beyond the long range throw OverflowException.
            string amount = Convert.ToInt64(invoicePrice).ToString();
            // The '/' and ':' in this format take the current culture's separators; the same
            // string goes into both the signed data and the TimeStamp field, so they stay equal.
            string timeStamp = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            var rsaCsp = new RSACryptoServiceProvider();
            rsaCsp.FromXmlString(PrivateKey);
            // Field order here must match what the gateway expects, e.g. "#M1#T1#55#D#150000#TS#".
            string data = "#" + merchantCode + "#" + terminalCode + "#" + invoiceNumber +
                          "#" + invoiceDate + "#" + amount + "#" + timeStamp + "#";
            var signMassage = rsaCsp.SignData(Encoding.UTF8.GetBytes(data), new SHA1CryptoServiceProvider());
            string sign = Convert.ToBase64String(signMassage);

            var request = (HttpWebRequest)WebRequest.Create(PasargadPayment.PepVerify);
            string rd = "InvoiceNumber=" + invoiceNumber +
                        "&InvoiceDate=" + invoiceDate +
                        "&MerchantCode=" + merchantCode +
                        "&TerminalCode=" + terminalCode +
                        "&Amount=" + amount +
                        "&TimeStamp=" + timeStamp +
                        "&Sign=" + sign;
            byte[] sentData = Encoding.UTF8.GetBytes(rd);

            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = sentData.Length;
            request.GetRequestStream().Write(sentData, 0, sentData.Length);

            var respons = (HttpWebResponse)request.GetResponse();

            var reader = new StreamReader(respons.GetResponseStream());
            string result = reader.ReadToEnd();

            var doc = new XmlDocument();
            // With no resolver, the parser does not fetch external DTDs or entities referenced by
            // the reply.
            doc.XmlResolver = null;
            doc.LoadXml(result);
            // The first result element anywhere is read; if there is none, the null node throws,
            // and text other than true or false (any case) throws FormatException.
            return Convert.ToBoolean(doc.SelectSingleNode("//result").InnerText);
        }

        private bool PasargadDoRefund(string invoiceNumber, string invoiceDate, decimal invoicePrice, string PrivateKey,
            string merchantCode, string terminalCode)
        {
            string amount = Convert.ToInt64(invoicePrice).ToString();
            string timeStamp = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            var rsaCsp = new RSACryptoServiceProvider();
            rsaCsp.FromXmlString(PrivateKey);
            // Refund inserts the action code 1004 between amount and timestamp, matching the
            // action field sent in the form body.
            string data = "#" + merchantCode + "#" + terminalCode + "#" + invoiceNumber + "#" +
                          invoiceDate + "#" + amount + "#1004#" + timeStamp + "#";
            var signMassage = rsaCsp.SignData(Encoding.UTF8.GetBytes(data), new SHA1CryptoServiceProvider());
            string sign = Convert.ToBase64String(signMassage);

            var request = (HttpWebRequest)WebRequest.Create(PasargadPayment.PepRefund);
            string rd = "InvoiceNumber=" + invoiceNumber +
                        "&InvoiceDate=" + invoiceDate +
                        "&MerchantCode=" + merchantCode +
                        "&TerminalCode=" + terminalCode +
                        "&Amount=" + amount +
                        "&action=1004" +
                        "&TimeStamp=" + timeStamp +
                        "&Sign=" + sign;
            byte[] sentData = Encoding.UTF8.GetBytes(rd);

            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = sentData.Length;
            request.GetRequestStream().Write(sentData, 0, sentData.Length);

            var respons = (HttpWebResponse)request.GetResponse();

            var reader = new StreamReader(respons.GetResponseStream());
            string result = reader.ReadToEnd();

            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(result);
            return Convert.ToBoolean(doc.SelectSingleNode("//result").InnerText);
        }
    }
}
