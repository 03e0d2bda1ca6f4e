using System;
using System.Configuration;

/// <summary>
/// Settings of the Mellat (Behpardakht) gateway, read from Web.config appSettings under the
/// property's name, and the texts of the bank's result codes.
/// </summary>
public class MellatPayment
{
    public static string TerminalId
    {
        get { return ConfigurationManager.AppSettings["TerminalId"]; }
    }
    public static string UserName
    {
        get { return ConfigurationManager.AppSettings["UserName"]; }
    }
    public static string UserPassword
    {
        get { return ConfigurationManager.AppSettings["UserPassword"]; }
    }
    public static string PgwSite
    {
        get { return ConfigurationManager.AppSettings["PgwSite"]; }
    }
    public static string MellatcallbackPage
    {
        get { return ConfigurationManager.AppSettings["MellatcallbackPage"]; }
    }
    public static string MellatcallbackPageWait
    {
        get { return ConfigurationManager.AppSettings["MellatcallbackPageWait"]; }
    }
    public static string MellatcallbackPageDue
    {
        get { return ConfigurationManager.AppSettings["MellatcallbackPageDue"]; }
    }
    public static string MellatcallbackPageGuestWait
    {
        get { return ConfigurationManager.AppSettings["MellatcallbackPageGuestWait"]; }
    }
    public static string MellatcallbackExamGuest
    {
        get { return ConfigurationManager.AppSettings["MellatcallbackExamGuest"]; }
    }
    public MellatPayment()
    {
    }
    /// <summary>The localDate of bpPayRequest: yyyyMMdd.</summary>
    public string SetDefaultDate()
    {
        return DateTime.Now.ToString("yyyyMMdd");
    }
    /// <summary>The localTime of bpPayRequest: HHmmss.</summary>
    public string SetDefaultTime()
    {
        return DateTime.Now.ToString("HHmmss");
    }
    /// <summary>The bank's result codes are the ones MelliPayment's table already holds.</summary>
    public string RetMellatErrorMessage(string errCode)
    {
        return new MelliPayment().RetMelliErrorMessage(errCode);
    }
}
