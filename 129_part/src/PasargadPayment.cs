/*
 * Groups the configuration lookups and result-code messages used around one payment flow. Each
 * static property is a thin wrapper that reads one app setting by its literal key on every access,
 * so edits to the configuration are seen on the next read, and a missing key comes back as null.
 * RetPasargadErrorMessage does not depend on those settings and turns a result code string into a
 * Persian message. The class holds no state, and the empty constructor exists only so that method
 * can be called on an instance.
 */
using System.Configuration;

public class PasargadPayment
{
    /// <summary>
    /// Reads the "pepSite" key, whose spelling differs from the property name. PepCheck, PepVerify
    /// and PepRefund repeat this one-key pattern with their own lower-case-first keys.
    /// </summary>
    public static string PepSite
    {
        get
        {
            string key = ConfigurationManager.AppSettings["pepSite"];
            return key;
        }
    }
    public static string PepCheck
    {
        get
        {
            string key = ConfigurationManager.AppSettings["pepCheck"];
            return key;
        }
    }
    public static string PepVerify
    {
        get
        {
            string key = ConfigurationManager.AppSettings["pepVerify"];
            return key;
        }
    }
    public static string PepRefund
    {
        get
        {
            string key = ConfigurationManager.AppSettings["pepRefund"];
            return key;
        }
    }
    /// <summary>
    /// This property and the callback properties below follow the same pattern, each with a key
    /// identical to its property name. None of them checks that the value is present or well formed
    /// before returning it.
    /// </summary>
    public static string PasargadcallbackPage
    {
        get
        {
            string key = ConfigurationManager.AppSettings["PasargadcallbackPage"];
            return key;
        }
    }
    public static string PasargadcallbackPageDue
    {
        get
        {
            string key = ConfigurationManager.AppSettings["PasargadcallbackPageDue"];
            return key;
        }
    }
    public static string PasargadcallbackPageWait
    {
        get
        {
            string key = ConfigurationManager.AppSettings["PasargadcallbackPageWait"];
            return key;
        }
    }
    public static string PasargadcallbackPlcExam
    {
        get
        {
            string key = ConfigurationManager.AppSettings["PasargadcallbackPlcExam"];
            return key;
        }
    }
    public static string PasargadcallbackPageGuestReg
    {
        get
        {
            string key = ConfigurationManager.AppSettings["PasargadcallbackPageGuestReg"];
            return key;
        }
    }
    public static string PasargadcallbackPageGuestWait
    {
        get
        {
            string key = ConfigurationManager.AppSettings["PasargadcallbackPageGuestWait"];
            return key;
        }
    }
    public static string PasargadCallBackExamGuest
    {
        get
        {
            string key = ConfigurationManager.AppSettings["PasargadCallBackExamGuest"];
            return key;
        }
    }
    /// <summary>
    /// The constructor does nothing; no property or method reads instance state.
    /// </summary>
    public PasargadPayment()
    {
    }
    /// <summary>
    /// Uses the same code-to-message table as RetMelliErrorMessage in MelliPayment, entry for
    /// entry, so an edit to one table does not carry over to the other.
    /// </summary>
    public string RetPasargadErrorMessage(string errCode)
    {
        // Returned unchanged for any code the switch does not list, for a null code, and for a
        // padded code such as "011" or " 12", because matching is exact string equality.
        string message = "خطای نامشخص";
        switch (errCode)
        {
            // Only "0" maps to a success message. A caller holding an int code must first turn it
            // into its decimal string, for example 12 into "12".
            case "0": message = "تراکنش با موفقیت انجام شد"; break;
            case "11": message = "شماره كارت نامعتبر است"; break;
            case "12": message = "موجودي كافي نيست"; break;
            case "13": message = "رمز نادرست است"; break;
            case "14": message = "تعداد دفعات وارد كردن رمز بيش از حد مجاز است"; break;
            case "15": message = "كارت نامعتبر است"; break;
            case "16": message = "دفعات برداشت وجه بيش از حد مجاز است"; break;
            case "17": message = "كاربر از انجام تراكنش منصرف شده است"; break;
            case "18": message = "تاريخ انقضاي كارت گذشته است"; break;
            case "19": message = "مبلغ برداشت وجه بيش از حد مجاز است"; break;
            case "111": message = "صادر كننده كارت نامعتبر است"; break;
            case "112": message = "خطاي سوييچ صادر كننده كارت"; break;
            case "113": message = "پاسخي از صادر كننده كارت دريافت نشد"; break;
            case "114": message = "دارنده كارت مجاز به انجام اين تراكنش نيست"; break;
            case "21": message = "پذيرنده نامعتبر است"; break;
            case "23": message = "خطاي امنيتي رخ داده است"; break;
            case "24": message = "اطلاعات كاربري پذيرنده نامعتبر است"; break;
            case "25": message = "مبلغ نامعتبر است"; break;
            case "31": message = "پاسخ نامعتبر است"; break;
            case "32": message = "فرمت اطلاعات وارد شده صحيح نمي باشد"; break;
            case "33": message = "حساب نامعتبر است"; break;
            case "34": message = "خطاي سيستمي"; break;
            case "35": message = "تاريخ نامعتبر است"; break;
            case "41": message = "شماره درخواست تكراري است"; break;
            case "42": message = "يافت نشد Sale تراكنش"; break;
            case "43": message = "داده شده است Verify قبلا درخواست"; break;
            case "44": message = "يافت نشد Verfiy درخواست"; break;
            case "45": message = "شده است Settle تراكنش"; break;
            case "46": message = "نشده است Settle تراكنش"; break;
            case "47": message = "يافت نشد Settle تراكنش"; break;
            case "48": message = "شده است Reverse تراكنش"; break;
            case "49": message = "يافت نشد Refund تراكنش"; break;
            case "412": message = "شناسه قبض نادرست است"; break;
            case "413": message = "شناسه پرداخت نادرست است"; break;
            case "414": message = "سازمان صادر كننده قبض نامعتبر است"; break;
            case "415": message = "زمان جلسه كاري به پايان رسيده است"; break;
            case "416": message = "خطا در ثبت اطلاعات"; break;
            case "417": message = "شناسه پرداخت كننده نامعتبر است"; break;
            case "418": message = "اشكال در تعريف اطلاعات مشتري"; break;
            case "419": message = "تعداد دفعات ورود اطلاعات از حد مجاز گذشته است"; break;
            case "421": message = "نامعتبر است IP"; break;
            case "51": message = "تراكنش تكراري است"; break;
            case "54": message = "تراكنش مرجع موجود نيست"; break;
            case "55": message = "تراكنش نامعتبر است"; break;
            case "61": message = "خطا در واريز"; break;
        }
        // Always a non-null string, because the fallback was assigned before the switch.
        return message;
    }
}
