/*
 * Exposes the payment gateway's settings and turns gateway result codes into Persian messages for
 * display. Each setting is read from appSettings on every access. The static properties need no
 * instance and return null when their key is absent from configuration. RetSamanErrorMessage is an
 * instance method, so callers create a SamanPayment just to translate a code. Each callback
 * property supplies a different return page, so each kind of payment lands on its own handler.
 */
using System.Configuration;
using System.Web;

public class SamanPayment
{
    /// <summary>
    /// Nothing is cached, so a change to the configuration file is seen on the next read.
    /// </summary>
    public static string PgwSep
    {
        get {
            return System.Configuration.ConfigurationManager.AppSettings["PgwSep"];
        }
    }

    /// <summary>
    /// This and the following callback properties differ only in the appSettings key they read. A
    /// misspelled or absent key yields null rather than an error.
    /// </summary>
    public static string SamancallbackPage
    {
        get {
            return System.Configuration.ConfigurationManager.AppSettings["SamancallbackPage"];
        }
    }

    public static string SamancallbackPageDue
    {
        get {
            return System.Configuration.ConfigurationManager.AppSettings["SamancallbackPageDue"];
        }
    }

    public static string SamancallbackPageWait
    {
        get {
            return System.Configuration.ConfigurationManager.AppSettings["SamancallbackPageWait"];
        }
    }
    public static string SamancallbackPageGuestReg
    {
        get {
            return System.Configuration.ConfigurationManager.AppSettings["SamancallbackPageGuestReg"];
        }
    }
    public static string SamancallbackPageGuestWait
    {
        get
        {
            return System.Configuration.ConfigurationManager.AppSettings["SamancallbackPageGuestWait"];
        }
    }
    //بازگشت ژنرال آزمون
    public static string SamanCallbackExamGuest
    {
        get {
            return ConfigurationManager.AppSettings["SamanCallbackExamGuest"];
        }
    }

    //بازگشت داوطلب آزمون
    public static string SamanCallbackExam
    {
        get {
            return ConfigurationManager.AppSettings["SamanCallbackExam"];
        }
    }



    /// <summary>
    /// MID and SEPPass also come straight from configuration and are returned unchanged as strings.
    /// </summary>
    public static string MID
    {
        get {
            return System.Configuration.ConfigurationManager.AppSettings["MID"];
        }
    }

    public static string SEPPass
    {
        get
        {
            return System.Configuration.ConfigurationManager.AppSettings["SEPPass"];
        }
    }

    /// <summary>
    /// Looks up errCode with an exact, case-sensitive string match and returns the matching Persian
    /// text. Anything unmatched, including null, keeps the default.
    /// </summary>
    public string RetSamanErrorMessage(string errCode)
    {
        // Default message returned for any code not listed below, for example "-19", "-01" or
        // "canceled by user" in lower case.
        string RetVal = "خطای نامشخص";
        switch (errCode)
        {
            // Numeric codes arrive as strings with a leading minus sign, so "-1" matches here but
            // "1" or " -1" with a leading space does not.
            case "-1":
                RetVal = "خطای داخلی شبکه مالی";
                break;
            case "-2":
                RetVal = "سپرده ها برابر نیستند ";
                break;
            case "-3":
                RetVal = "ورودی ها حاوی کاراکتر غیر مجاز است";
                break;
            case "-4":
                RetVal = "کلمه عبور یا کد فروشنده اشتباه است";
                break;
            case "-5":
                RetVal = "خطای بانک اطلاعاتی";
                break;
            case "-6":
                RetVal = "سند قبلا برگشت کامل یافته است";
                break;
            case "-7":
                RetVal = "رسید دیجیتالی تهی است";
                break;
            case "-8":
                RetVal = "طول ورودی ها بیشتر از حد مجاز است";
                break;
            case "-9":
                RetVal = "وجود کاراکترهای غیر مجاز در مبلغ برگشتی";
                break;
            case "-10":
                RetVal = "رسید دیجیتالی بصورت Base64 نیست";
                break;
            case "-11":
                RetVal = "طول ورودی ها کمتر از حد مجاز است";
                break;
            case "-12":
                RetVal = "مبلغ برگشتی منفی است";
                break;
            case "-13":
                RetVal = "مبلغ برگشتي براي برگشت جزئي بیش از مبلغ برگشت نخورده رسید دیجیتالی است";
                break;
            case "-14":
                RetVal = "چنین تراکنشی تعریف نشده است";
                break;
            case "-15":
                RetVal = "مبلغ برگشتی بصورت اعشاری داده شده است";
                break;
            case "-16":
                RetVal = "خطاي داخلی سیستم";
                break;
            case "-17":
                RetVal = "برگشت زدن جزیي تراکنشي که با کارت بانکی غیر از سامان انجام پذیرفته است ";
                break;
            case "-18":
                RetVal = "آی پی آدرس فروشنده نامعتبر است";
                break;
            // From here on, the codes are the gateway's English state names, matched exactly as
            // spelled, including spaces and capitals.
            case "Canceled By User":
                RetVal = "تراکنش توسط خریدار کنسل شده است.";
                break;
            case "Invalid Amount":
                RetVal = "مبلغ سند برگشتي، از مبلغ تراکنش اصلي بیشتر است";
                break;
            case "Invalid Transaction":
                RetVal = "درخواست برگشت یک تراکنش رسیده است، در حالي که تراکنش اصلي پیدا نمي شود";
                break;
            case "Invalid Card Number":
                RetVal = "شماره کارت اشتباه است";
                break;
            case "No Such Issuer":
                RetVal = "چنین صادر کننده کارتي وجود ندارد";
                break;
            case "Expired Card Pick Up":
                RetVal = "از تاریخ انقضاي کارت گذشته است و کارت دیگر معتبر نیست";
                break;
            case "Allowable PIN Tries Exceeded Pick Up":
                RetVal = "رمز کارت (۳ (PIN مرتبه اشتباه وارد شده است در نتیجه کارت غیر فعال خواهد شد";
                break;
            case "Incorrect PIN":
                RetVal = "خریدار رمز کـارت (PIN) را اشـتباه وارد کـرده";
                break;
            case "Exceeds Withdrawal Amount Limit":
                RetVal = "مبلغ بیش از سقف برداشت مي باشد.";
                break;
            case "Transaction Cannot Be Completed":
                RetVal = "تراکنش Authorize شده است ( شـماره PIN وPAN درست هستند) ولي امکان سند خوردن وجود ندارد";
                break;
            case "Response Received Too Late":
                RetVal = "تــراکنش در شــبکه بــانکي Timeout خــورده است";
                break;
            case "Suspected Fraud Pick Up":
                RetVal = "خریدار یا فیلد CVV2 و یا فیلد ExpDate را اشتباه زده است. (یا اصال وارد نکرده است)";
                break;
            case "No Sufficient Funds":
                RetVal = "موجودي به اندازي کافي در حساب وجود ندارد";
                break;
            case "Issuer Down Slm":
                RetVal = "سیستم کـارت بانـک صـادر کننـده در وضـع یت عملیاتي نیست";
                break;
            case "TME Error":
                RetVal = "کلیه خطاهاي دیگر بـانکي باعـث ایجـاد چنـین خطایي مي گردد.";
                break;
        }

        // Single exit point: every branch only assigns RetVal, so the method never throws for
        // unknown input.
        return RetVal;

    }
}
