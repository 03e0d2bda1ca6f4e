/*
 * Three helpers for StudentPaymentController that talk to a payment gateway through synchronous
 * form-encoded HTTP POSTs. The result reader sends the current request's "tref" query value and
 * returns the raw reply text. The verify and refund helpers build a '#'-delimited string of
 * merchant, terminal, invoice, amount and timestamp, sign it with RSA over SHA-1 using a private
 * key given as XML, and post the same fields with the base64 signature. They then read a boolean
 * from the first result element of the XML reply.
 */
using System;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Xml;

namespace Solmedex.Controllers
{
    public partial class StudentPaymentController : Controller
    {
        /// <summary>
        /// Returns the response body unparsed, so the caller must interpret its format.
        /// </summary>
        private string PasargadReadPaymentResult()
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(PasargadPayment.PepCheck);
            string queryString = "invoiceUID=" + Request.QueryString["tref"];
            byte[] postBytes = Encoding.UTF8.GetBytes(queryString);
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded";
            // ContentLength must be the UTF-8 byte count rather than the string length, because
            // non-ASCII characters take several bytes.
            req.ContentLength = postBytes.Length;
            System.IO.Stream stream = req.GetRequestStream();
            stream.Write(postBytes, 0, postBytes.Length);
            // GetResponse throws a WebException for non-success status codes, so such failures
            // reach the caller instead of returning text.
            HttpWebResponse response = (HttpWebResponse)req.GetResponse();
            System.IO.StreamReader reader = new System.IO.StreamReader(response.GetResponseStream());
            return reader.ReadToEnd();
        }

        /// <summary>
        /// Returns true only when the reply's result element reads true; a reply without that
        /// element makes the cast yield null and reading InnerText throws.
        /// </summary>
        private bool PasargadVerifyPayment(string invoiceNumber, string invoiceDate, decimal invoicePrice, string PrivateKey, string merchantCode, string terminalCode)
        {
            // Convert.ToInt64 rounds to the nearest whole number with ties to even, so 1500.5
            // becomes 1500 and 1501.5 becomes 1502.
            string amount = Convert.ToInt64(invoicePrice).ToString();
            // The stamp is computed once because the signed text and the TimeStamp field must
            // carry the identical string.
            string strUtcDate = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            RSACryptoServiceProvider rsaCsp = new RSACryptoServiceProvider();
            rsaCsp.FromXmlString(PrivateKey);
            // With merchant M, terminal T, invoice 9, date D, amount 1500 and stamp S this gives
            // "#M#T#9#D#1500#S#"; the posted fields must hold these same values for the signature
            // to match.
            string strPureData = "#" + merchantCode + "#" + terminalCode + "#" + invoiceNumber + "#" + invoiceDate +
                                 "#" + amount + "#" + strUtcDate + "#";
            // SignData hashes the UTF-8 bytes with SHA-1 and signs the hash with the private key.
            string sign = Convert.ToBase64String(rsaCsp.SignData(Encoding.UTF8.GetBytes(strPureData), new SHA1CryptoServiceProvider()));
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(PasargadPayment.PepVerify);
            string queryString = "InvoiceNumber=" + invoiceNumber + "&InvoiceDate=" + invoiceDate + "&MerchantCode=" +
                                 merchantCode + "&TerminalCode=" + terminalCode + "&Amount=" + amount + "&TimeStamp=" +
                                 strUtcDate + "&Sign=" + sign;
            byte[] postBytes = Encoding.UTF8.GetBytes(queryString);
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded";
            req.ContentLength = postBytes.Length;
            System.IO.Stream stream = req.GetRequestStream();
            stream.Write(postBytes, 0, postBytes.Length);
            HttpWebResponse response = (HttpWebResponse)req.GetResponse();
            System.IO.StreamReader reader = new System.IO.StreamReader(response.GetResponseStream());
            string xmlresult = reader.ReadToEnd();
            XmlDocument doc = new XmlDocument();
            // With a null resolver the parser does not fetch external DTDs or entities referenced
            // by the reply.
            doc.XmlResolver = null;
            doc.LoadXml(xmlresult);
            // Convert.ToBoolean accepts "true" or "false" in any letter case; any other text
            // throws a FormatException.
            return Convert.ToBoolean(((XmlElement)doc.SelectSingleNode(@"//result")).InnerText);
        }

        /// <summary>
        /// Follows the same signing and posting steps as verification, but adds action code 1004.
        /// </summary>
        private bool PasargadDoRefund(string invoiceNumber, string invoiceDate, decimal invoicePrice, string PrivateKey, string merchantCode, string terminalCode)
        {
            string amount = Convert.ToInt64(invoicePrice).ToString();
            string strUtcDate = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            RSACryptoServiceProvider rsaCsp = new RSACryptoServiceProvider();
            rsaCsp.FromXmlString(PrivateKey);
            // 1004 appears both in the signed text and in the action field, so the two must always
            // change together.
            string strPureData = "#" + merchantCode + "#" + terminalCode + "#" + invoiceNumber + "#" + invoiceDate +
                                 "#" + amount + "#1004#" + strUtcDate + "#";
            string sign = Convert.ToBase64String(rsaCsp.SignData(Encoding.UTF8.GetBytes(strPureData), new SHA1CryptoServiceProvider()));
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(PasargadPayment.PepRefund);
            string queryString = " InvoiceNumber =" + invoiceNumber + "&InvoiceDate=" + invoiceDate + "&MerchantCode=" +
                                 merchantCode + "&TerminalCode=" + terminalCode + "&Amount=" + amount + "&action=1004" + "&TimeStamp=" +
                                 strUtcDate + "&Sign=" + sign;
            byte[] postBytes = Encoding.UTF8.GetBytes(queryString);
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded";
            req.ContentLength = postBytes.Length;
            System.IO.Stream stream = req.GetRequestStream();
            stream.Write(postBytes, 0, postBytes.Length);
            HttpWebResponse response = (HttpWebResponse)req.GetResponse();
            System.IO.StreamReader reader = new System.IO.StreamReader(response.GetResponseStream());
            string xmlresult = reader.ReadToEnd();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xmlresult);
            return Convert.ToBoolean(((XmlElement)doc.SelectSingleNode(@"//result")).InnerText);
        }
    }
}
