/*
 * Sends form-encoded POST requests to two endpoints built from the PayirSite app setting and
 * returns each raw response body as a string without parsing it. pay posts the api key, amount,
 * redirect and factorNumber to the send endpoint; verify posts the api key and a transId to the
 * verify endpoint. The two methods share no state beyond the endpoint fields, which are fixed when
 * an instance is created.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Net;
using System.IO;
using System.Security.Cryptography.X509Certificates;


/// <summary>
/// Summary description for Payment_payir
/// </summary>
public class Payment_payir
{
    //According to api.pay.ir
    //Methodname => Send and Verify
    private string GatewaySend = System.Configuration.ConfigurationManager.AppSettings["PayirSite"] + "/payment/send";
    /// <summary>
    /// Both endpoint addresses are built at construction by appending a fixed path to the PayirSite
    /// setting.
    /// </summary>
    private string GatewayResult = System.Configuration.ConfigurationManager.AppSettings["PayirSite"] + "/payment/verify";

    /// <summary>
    /// Amount is passed through as text, so its formatting is left to the caller; the response body
    /// is returned unchanged.
    /// </summary>
    public string pay(string Api, string Amount, string factorNumber, string Redirect)
    {
        string result = "";
        string postData = "";
        Dictionary<String, String> Parameters = new Dictionary<String, String>();
        Parameters.Add("api", Api);
        Parameters.Add("amount", Amount);
        Parameters.Add("redirect", Redirect);
        Parameters.Add("factorNumber", factorNumber);

        foreach (KeyValuePair<string, string> entry in Parameters)
        {
            // Values are URL-encoded but keys are not. A value "a b&c" becomes "a+b%26c", so an &
            // inside a value cannot split fields.
            postData += entry.Key + "=" + System.Web.HttpUtility.UrlEncode(entry.Value) + "&";
        }

        // Each pair appends a trailing '&', and trimming removes the last one, giving
        // "k1=v1&k2=v2".
        postData = postData.TrimEnd(new Char[] { '&' });
        var httpWebRequest = (HttpWebRequest)WebRequest.Create(GatewaySend);
        httpWebRequest.Method = "POST";
        // The character count equals the byte count because every character left after URL
        // encoding is ASCII.
        httpWebRequest.ContentLength = postData.Length;
        httpWebRequest.ContentType = "application/x-www-form-urlencoded";

        var sw = new StreamWriter(httpWebRequest.GetRequestStream());
        sw.Write(postData);
        // Closing the writer flushes the body and closes the request stream, which has to happen
        // before GetResponse is called.
        sw.Close();

        // GetResponse throws WebException for error statuses, so a failing gateway reaches the
        // caller as an exception rather than as a returned string.
        var response = (HttpWebResponse)httpWebRequest.GetResponse();
        var responseStream = response.GetResponseStream();

        using (StreamReader streamReader = new StreamReader(responseStream))
        {
            result = streamReader.ReadToEnd();
            streamReader.Close();
        }
        return result;
    }

    /// <summary>
    /// Follows the same post-and-read sequence as pay, with only api and transId in the body and
    /// the verify endpoint as the target.
    /// </summary>
    public string verify(string Api, string TransID)
    {
        string result = "";
        string postData = "";
        Dictionary<String, String> Parameters = new Dictionary<String, String>();
        Parameters.Add("api", Api);
        Parameters.Add("transId", TransID);
        

        foreach (KeyValuePair<string, string> entry in Parameters)
        {
            postData += entry.Key + "=" + System.Web.HttpUtility.UrlEncode(entry.Value) + "&";
        }
        postData = postData.TrimEnd(new Char[] { '&' });

        var httpWebRequest = (HttpWebRequest)WebRequest.Create(GatewayResult);
        httpWebRequest.Method = "POST";
        httpWebRequest.ContentLength = postData.Length;
        httpWebRequest.ContentType = "application/x-www-form-urlencoded";

        var sw = new StreamWriter(httpWebRequest.GetRequestStream());
        sw.Write(postData);
        sw.Close();

        var response = (HttpWebResponse)httpWebRequest.GetResponse();
        var responseStream = response.GetResponseStream();

        using (StreamReader streamReader = new StreamReader(responseStream))
        {
            result = streamReader.ReadToEnd();
            streamReader.Close();
        }
        return result;
    }
}
