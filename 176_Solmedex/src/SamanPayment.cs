/*
 * Supplies the gateway address, seven callback page addresses, a merchant identifier and a
 * password from appSettings, and maps gateway result codes to Persian messages. Each property
 * reads its key on access and returns null when that key is missing. RetSamanErrorMessage is an
 * instance method that accepts two kinds of code in one switch: negative numbers sent as strings
 * and English status phrases. Both kinds are matched as exact, case-sensitive text. Anything else,
 * including null, gets a generic unknown-error text.
 */
using System.Web;

/// <summary>
/// Summary description for SamanPayment
/// </summary>
public class SamanPayment
{

    public static string PgwSep
    {
        get { return System.Configuration.ConfigurationManager.AppSettings["PgwSep"]; }
    }
    /// <summary>
    /// The callback properties differ only in the key they read and return the stored text as is.
    /// </summary>
    public static string SamancallbackPage
    {
        get { return System.Configuration.ConfigurationManager.AppSettings["SamancallbackPage"]; }
    }
    public static string SamancallbackPageDue
    {
        get { return System.Configuration.ConfigurationManager.AppSettings["SamancallbackPageDue"]; }
    }
    public static string SamancallbackPageWait
    {
        get { return System.Configuration.ConfigurationManager.AppSettings["SamancallbackPageWait"]; }
    }

    public static string SamancallbackPageGuestReg
    {
        get { return System.Configuration.ConfigurationManager.AppSettings["SamancallbackPageGuestReg"]; }
    }
    public static string SamancallbackPageGuestWait
    {
        get { return System.Configuration.ConfigurationManager.AppSettings["SamancallbackPageGuestWait"]; }
    }

    public static string SamanCallbackExamGuest
    {
        get { return System.Configuration.ConfigurationManager.AppSettings["SamanCallbackExamGuest"]; }
    }
    public static string SamanCallbackExam
    {
        get { return System.Configuration.ConfigurationManager.AppSettings["SamanCallbackExam"]; }
    }
    /// <summary>
    /// MID and SEPPass come from the same appSettings store as the addresses and are returned as
    /// stored text, with no decoding.
    /// </summary>
    public static string MID{
        get { return System.Configuration.ConfigurationManager.AppSettings["MID"]; }
    }

    public static string SEPPass
    {
        get { return System.Configuration.ConfigurationManager.AppSettings["SEPPass"]; }
    }  

    /// <summary>
    /// Example: "-4" gives the text for a wrong password or merchant code. "Canceled By User" gives
    /// the buyer-cancelled text, but "canceled by user" or the same phrase with a trailing space
    /// falls through to the fallback.
    /// </summary>
    public string RetSamanErrorMessage(string errCode)
    {
        string _errMessage = "خطای نامشخص";
        switch (errCode)
        {

            // The numeric codes run from -1 to -18 without gaps, so every value in that range has
            // its own text.
            case "-1":
                _errMessage = "خطای داخلی شبکه مالی";
                break;
            case "-2":
                _errMessage = "سپرده ها برابر نیستند ";
                break;
            case "-3":
                _errMessage = "ورودی ها حاوی کاراکتر غیر مجاز است";
                break;
            case "-4":
                _errMessage = "کلمه عبور یا کد فروشنده اشتباه است";
                break;
            case "-5":
                _errMessage = "خطای بانک اطلاعاتی";
                break;
            case "-6":
                _errMessage = "سند قبلا برگشت کامل یافته است";
                break;

            case "-7":
                _errMessage = "رسید دیجیتالی تهی است";
                break;
            case "-8":
                _errMessage = "طول ورودی ها بیشتر از حد مجاز است";
                break;
            case "-9":
                _errMessage = "وجود کاراکترهای غیر مجاز در مبلغ برگشتی";
                break;
            case "-10":
                _errMessage = "رسید دیجیتالی بصورت Base64 نیست";
                break;
            case "-11":
                _errMessage = "طول ورودی ها کمتر از حد مجاز است";
                break;
            case "-12":
                _errMessage = "مبلغ برگشتی منفی است";
                break;
            case "-13":
                _errMessage = "مبلغ برگشتي براي برگشت جزئي بیش از مبلغ برگشت نخورده رسید دیجیتالی است";
                break;
            case "-14":
                _errMessage = "چنین تراکنشی تعریف نشده است";
                break;
            case "-15":
                _errMessage = "مبلغ برگشتی بصورت اعشاری داده شده است";
                break;
            case "-16":
                _errMessage = "خطاي داخلی سیستم";
                break;
            case "-17":
                _errMessage = "برگشت زدن جزیي تراکنشي که با کارت بانکی غیر از سامان انجام پذیرفته است ";
                break;
            case "-18":
                _errMessage = "آی پی آدرس فروشنده نامعتبر است";
                break;





            // Phrase codes are compared as whole strings, spaces and capitals included, so the
            // caller must pass the state text exactly as received.
            case "Canceled By User":
                _errMessage = "تراکنش توسط خریدار کنسل شده است.";
                break;
            case "Invalid Amount":
                _errMessage = "مبلغ سند برگشتي، از مبلغ تراکنش اصلي بیشتر است";
                break;

            case "Invalid Transaction":
                _errMessage = "درخواست برگشت یک تراکنش رسیده است، در حالي که تراکنش اصلي پیدا نمي شود";
                break;
            case "Invalid Card Number":
                _errMessage = "شماره کارت اشتباه است";
                break;
            case "No Such Issuer":
                _errMessage = "چنین صادر کننده کارتي وجود ندارد";
                break;
            case "Expired Card Pick Up":
                _errMessage = "از تاریخ انقضاي کارت گذشته است و کارت دیگر معتبر نیست";
                break;

            case "Allowable PIN Tries Exceeded Pick Up":
                _errMessage = "رمز کارت (۳ (PIN مرتبه اشتباه وارد شده است در نتیجه کارت غیر فعال خواهد شد";
                break;
            case "Incorrect PIN":
                _errMessage = "خریدار رمز کـارت (PIN) را اشـتباه وارد کـرده";
                break;
            case "Exceeds Withdrawal Amount Limit":
                _errMessage = "مبلغ بیش از سقف برداشت مي باشد.";
                break;
            // This phrase covers a transaction that was authorised, with PIN and PAN correct, but
            // could not be posted.
            case "Transaction Cannot Be Completed":
                _errMessage = "تراکنش Authorize شده است ( شـماره PIN وPAN درست هستند) ولي امکان سند خوردن وجود ندارد";
                break;

            case "Response Received Too Late":
                _errMessage = "تــراکنش در شــبکه بــانکي Timeout خــورده است";
                break;
            case "Suspected Fraud Pick Up":
                _errMessage = "خریدار یا فیلد CVV2 و یا فیلد ExpDate را اشتباه زده است. (یا اصال وارد نکرده است)";
                break;
            case "No Sufficient Funds":
                _errMessage = "موجودي به اندازي کافي در حساب وجود ندارد";
                break;
            case "Issuer Down Slm":
                _errMessage = "سیستم کـارت بانـک صـادر کننـده در وضـع یت عملیاتي نیست";
                break;
            // "TME Error" is the gateway's catch-all phrase for other bank errors. It is still
            // distinct from this method's own fallback, which is used for codes that are not
            // listed.
            case "TME Error":
                _errMessage = "کلیه خطاهاي دیگر بـانکي باعـث ایجـاد چنـین خطایي مي گردد.";
                break;




        }

        return _errMessage;
    }
}
