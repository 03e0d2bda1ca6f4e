/*
 * Talks to an external payment service through form-encoded POSTs to the three addresses held on
 * PasargadPayment. ReadPaymentResult looks up a transaction by the "tref" query-string value and
 * returns the raw reply. VerifyPayment and DoRefund each build a '#'-delimited string, sign it
 * with an RSA key given as XML, post the fields with the signature, and read a true/false "result"
 * from the XML reply.
 */
using Newtonsoft.Json;
using Solmedex.Models;
using System;
using System.Text;
using System.Web.Mvc;
using System.IO;
using System.Web.UI;
using Stimulsoft.Report.Mvc;
using System.Web;
using Newtonsoft.Json.Linq;
using System.Web.Hosting;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Xml;
using System.Data;
using System.Security.Authentication;
using System.ServiceModel;
using System.Web.UI.WebControls;
using System.Net;

namespace Solmedex.Controllers
{
    public partial class AppsController : Controller
    {
        /// <summary>
        /// Returns the reply body unparsed, so any parsing is left to the caller.
        /// </summary>
        string ReadPaymentResult()
        {
            System.Net.HttpWebRequest wReq = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(PasargadPayment.PepCheck);
            // A missing "tref" parameter concatenates as empty, so "invoiceUID=" is posted with no
            // value.
            string postData = "invoiceUID=" + Request.QueryString["tref"];
            byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(postData);
            wReq.Method = "POST";
            wReq.ContentType = "application/x-www-form-urlencoded";
            wReq.ContentLength = byteArray.Length;
            System.IO.Stream newStream = wReq.GetRequestStream();
            newStream.Write(byteArray, 0, byteArray.Length);
            System.Net.WebResponse wResp = wReq.GetResponse();
            System.IO.Stream respStream = wResp.GetResponseStream();
            System.IO.StreamReader reader = new System.IO.StreamReader(respStream);
            return reader.ReadToEnd();
        }

        /// <summary>
        /// Signs and posts the verify request, then returns the service's verdict.
        /// </summary>
        bool VerifyPayment(string invoiceNumber, string invoiceDate, string PrivateKey, string merchantCode, string terminalCode, decimal onlinePaymentPrice)
        {
            // Convert.ToInt64 rounds to the nearest whole number, with ties going to the even one.
            // For example, 1500.5 becomes "1500" and 1501.5 becomes "1502".
            string Amount = Convert.ToInt64(onlinePaymentPrice).ToString();
            // This is local time. The '/' in this format is replaced by the current culture's date
            // separator. The same string is both signed and posted, so the two always agree.
            string Timestamp = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");

            RSACryptoServiceProvider rsa = new System.Security.Cryptography.RSACryptoServiceProvider();
            rsa.FromXmlString(PrivateKey);

            // With merchant M, terminal T, invoice 5, date D and amount 1500, this gives
            // "#M#T#5#D#1500#<timestamp>#". The field order must match what the service re-signs.
            string strC = "#" + merchantCode + "#" + terminalCode + "#" + invoiceNumber + "#" + invoiceDate + "#" + Amount + "#" + Timestamp + "#";

            byte[] data = Encoding.UTF8.GetBytes(strC);

            SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();

            // SignData hashes the bytes with SHA-1 and signs the digest with the private key.
            byte[] shadata = rsa.SignData(data, sha);

            string signeddata = System.Convert.ToBase64String(shadata);

            System.Net.HttpWebRequest wReq = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(PasargadPayment.PepVerify);
            // Only the timestamp and signature are URL-encoded. Base64 '+' and '/' and the
            // timestamp's space would otherwise be altered in transit.
            string postData = "InvoiceNumber=" + invoiceNumber + "&InvoiceDate=" + invoiceDate + "&MerchantCode=" + merchantCode + "&TerminalCode=" + terminalCode + "&Amount=" + Amount + "&TimeStamp=" + HttpUtility.UrlEncode(Timestamp) + "&Sign=" + HttpUtility.UrlEncode(signeddata);
            byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(postData);
            wReq.Method = "POST";
            wReq.ContentType = "application/x-www-form-urlencoded";
            wReq.ContentLength = byteArray.Length;
            System.IO.Stream newStream = wReq.GetRequestStream();
            newStream.Write(byteArray, 0, byteArray.Length);

            System.Net.WebResponse wResp = wReq.GetResponse();
            System.IO.Stream respStream = wResp.GetResponseStream();
            System.IO.StreamReader reader = new System.IO.StreamReader(respStream);
            string respText = reader.ReadToEnd();

            System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
            // With no resolver, LoadXml fetches no external DTDs or entities.
            xdoc.XmlResolver = null;

            xdoc.LoadXml(respText);

            // This throws if no "result" element exists, because SelectSingleNode returns null. It
            // also throws if the text is not "true" or "false".
            return Convert.ToBoolean(xdoc.SelectSingleNode("//result").InnerText);
        }

        /// <summary>
        /// Matches VerifyPayment except for the endpoint and the action code 1004.
        /// </summary>
        bool DoRefund(string invoiceNumber, string invoiceDate, string PrivateKey, string merchantCode, string terminalCode, decimal onlinePaymentPrice)
        {
            string Amount = Convert.ToInt64(onlinePaymentPrice).ToString();
            string Timestamp = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");

            RSACryptoServiceProvider rsa = new System.Security.Cryptography.RSACryptoServiceProvider();
            rsa.FromXmlString(PrivateKey);

            // The action code 1004 sits between the amount and the timestamp, both here and in the
            // posted fields.
            string strC = "#" + merchantCode + "#" + terminalCode + "#" + invoiceNumber + "#" + invoiceDate + "#" + Amount + "#1004#" + Timestamp + "#";

            byte[] data = Encoding.UTF8.GetBytes(strC);

            SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();

            byte[] shadata = rsa.SignData(data, sha);

            string signeddata = System.Convert.ToBase64String(shadata);

            System.Net.HttpWebRequest wReq = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(PasargadPayment.PepRefund);
            string postData = "InvoiceNumber=" + invoiceNumber + "&InvoiceDate=" + invoiceDate + "&MerchantCode=" + merchantCode + "&TerminalCode=" + terminalCode + "&Amount=" + Amount + "&action=1004&TimeStamp=" + HttpUtility.UrlEncode(Timestamp) + "&Sign=" + HttpUtility.UrlEncode(signeddata);
            byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(postData);
            wReq.Method = "POST";
            wReq.ContentType = "application/x-www-form-urlencoded";
            wReq.ContentLength = byteArray.Length;
            System.IO.Stream newStream = wReq.GetRequestStream();
            newStream.Write(byteArray, 0, byteArray.Length);

            System.Net.WebResponse wResp = wReq.GetResponse();
            System.IO.Stream respStream = wResp.GetResponseStream();
            System.IO.StreamReader reader = new System.IO.StreamReader(respStream);
            string respText = reader.ReadToEnd();

            System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
            xdoc.XmlResolver = null;

            xdoc.LoadXml(respText);

            // Returns the service's result for the refund request.
            return Convert.ToBoolean(xdoc.SelectSingleNode("//result").InnerText);
        }
    }
}
