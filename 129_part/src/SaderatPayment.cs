/*
 * Provides payment settings read from appSettings, and maps error codes and status texts from a
 * payment gateway to Persian messages for display. Every property reads its key anew on each
 * access, with no caching. The error mapping is a single string switch with a fixed default.
 */
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

public class SaderatPayment
{
    #region Fileds
    /// <summary>
    /// ConfigurationManager.AppSettings returns null for a missing key, so this property and the
    /// callback properties below return null when their setting is absent.
    /// </summary>
    public static string PgwSAD
    {
        get
        {
            string Password = System.Configuration.ConfigurationManager.AppSettings["PgwSAD"];
            return Password;
        }
    }
    /// <summary>
    /// The callback properties differ only in the key they read. A new callback needs both a new
    /// appSettings key and a matching property.
    /// </summary>
    public static string SaderatcallbackPage
    {
        get
        {
            string pagetUrl = System.Configuration.ConfigurationManager.AppSettings["SaderatcallbackPage"];
            return pagetUrl;
        }
    }
    public static string SaderatcallbackPageDue
    {
        get
        {
            string pagetUrl = System.Configuration.ConfigurationManager.AppSettings["SaderatcallbackPageDue"];
            return pagetUrl;
        }
    }
    public static string SaderatcallbackPageWait
    {
        get
        {
            string pagetUrl = System.Configuration.ConfigurationManager.AppSettings["SaderatcallbackPageWait"];
            return pagetUrl;
        }
    }
    
    public static string SaderatcallbackPageGuestReg
    {
        get
        {
            string pagetUrl = System.Configuration.ConfigurationManager.AppSettings["SaderatcallbackPageGuestReg"];
            return pagetUrl;
        }
    }
    public static string SaderatcallbackPageGuestWait
    {
        get
        {
            string pagetUrl = System.Configuration.ConfigurationManager.AppSettings["SaderatcallbackPageGuestWait"];
            return pagetUrl;
        }
    }
    
    public static string SaderatCallbackExamGuest
    {
        get
        {
            string pagetUrl = System.Configuration.ConfigurationManager.AppSettings["SaderatCallbackExamGuest"];
            return pagetUrl;
        }
    }
    public static string SaderatCallbackExam
    {
        get
        {
            string pagetUrl = System.Configuration.ConfigurationManager.AppSettings["SaderatCallbackExam"];
            return pagetUrl;
        }
    }
    #endregion
    
    /// <summary>
    /// Uses no instance state. The code is matched exactly and case-sensitively against the cases
    /// below. Anything else, including null, returns the default text set first.
    /// </summary>
    public string RetSaderatErrorMessage(string errCode)
    {
        string errorMessage = "خطای نامشخص";
        switch (errCode)
        {
            // Numeric codes -1 to -18 arrive as strings and must match exactly, so "-01" or "4"
            // falls through to the default.
            case "-1":
                errorMessage = "خطای داخلی شبکه مالی";
                break;
            case "-2":
                errorMessage = "سپرده ها برابر نیستند ";
                break;
            case "-3":
                errorMessage = "ورودی ها حاوی کاراکتر غیر مجاز است";
                break;
            case "-4":
                errorMessage = "کلمه عبور یا کد فروشنده اشتباه است";
                break;
            case "-5":
                errorMessage = "خطای بانک اطلاعاتی";
                break;
            case "-6":
                errorMessage = "سند قبلا برگشت کامل یافته است";
                break;
            case "-7":
                errorMessage = "رسید دیجیتالی تهی است";
                break;
            case "-8":
                errorMessage = "طول ورودی ها بیشتر از حد مجاز است";
                break;
            case "-9":
                errorMessage = "وجود کاراکترهای غیر مجاز در مبلغ برگشتی";
                break;
            case "-10":
                errorMessage = "رسید دیجیتالی بصورت Base64 نیست";
                break;
            case "-11":
                errorMessage = "طول ورودی ها کمتر از حد مجاز است";
                break;
            case "-12":
                errorMessage = "مبلغ برگشتی منفی است";
                break;
            case "-13":
                errorMessage = "مبلغ برگشتي براي برگشت جزئي بیش از مبلغ برگشت نخورده رسید دیجیتالی است";
                break;
            case "-14":
                errorMessage = "چنین تراکنشی تعریف نشده است";
                break;
            case "-15":
                errorMessage = "مبلغ برگشتی بصورت اعشاری داده شده است";
                break;
            case "-16":
                errorMessage = "خطاي داخلی سیستم";
                break;
            case "-17":
                errorMessage = "برگشت زدن جزیي تراکنشي که با کارت بانکی غیر از سامان انجام پذیرفته است ";
                break;
            case "-18":
                errorMessage = "آی پی آدرس فروشنده نامعتبر است";
                break;
            // Word-form statuses are compared as whole strings, so different capitals, extra
            // spaces or trailing spaces reach the default.
            case "Canceled By User":
                errorMessage = "تراکنش توسط خریدار کنسل شده است.";
                break;
            case "Invalid Amount":
                errorMessage = "مبلغ سند برگشتي، از مبلغ تراکنش اصلي بیشتر است";
                break;
            case "Invalid Transaction":
                errorMessage = "درخواست برگشت یک تراکنش رسیده است، در حالي که تراکنش اصلي پیدا نمي شود";
                break;
            case "Invalid Card Number":
                errorMessage = "شماره کارت اشتباه است";
                break;
            case "No Such Issuer":
                errorMessage = "چنین صادر کننده کارتي وجود ندارد";
                break;
            case "Expired Card Pick Up":
                errorMessage = "از تاریخ انقضاي کارت گذشته است و کارت دیگر معتبر نیست";
                break;
            case "Allowable PIN Tries Exceeded Pick Up":
                errorMessage = "رمز کارت (۳ (PIN مرتبه اشتباه وارد شده است در نتیجه کارت غیر فعال خواهد شد";
                break;
            case "Incorrect PIN":
                errorMessage = "خریدار رمز کـارت (PIN) را اشـتباه وارد کـرده";
                break;
            case "Exceeds Withdrawal Amount Limit":
                errorMessage = "مبلغ بیش از سقف برداشت مي باشد.";
                break;
            case "Transaction Cannot Be Completed":
                errorMessage = "تراکنش Authorize شده است ( شـماره PIN وPAN درست هستند) ولي امکان سند خوردن وجود ندارد";
                break;
            case "Response Received Too Late":
                errorMessage = "تــراکنش در شــبکه بــانکي Timeout خــورده است";
                break;
            case "Suspected Fraud Pick Up":
                errorMessage = "خریدار یا فیلد CVV2 و یا فیلد ExpDate را اشتباه زده است. (یا اصال وارد نکرده است)";
                break;
            case "No Sufficient Funds":
                errorMessage = "موجودي به اندازي کافي در حساب وجود ندارد";
                break;
            case "Issuer Down Slm":
                errorMessage = "سیستم کـارت بانـک صـادر کننـده در وضـع یت عملیاتي نیست";
                break;
            case "TME Error":
                errorMessage = "کلیه خطاهاي دیگر بـانکي باعـث ایجـاد چنـین خطایي مي گردد.";
                break;

        }

        return errorMessage;
    }
    
 
}
