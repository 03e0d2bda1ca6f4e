/*
 * Reads gateway addresses and several callback page addresses from the application's appSettings,
 * and turns a gateway result code into a Persian message for display. Each static property looks
 * up its key on every access and yields null when that key is absent. RetPasargadErrorMessage is
 * an instance method, unlike the static lookups in SaderatPayment and TejaratPayment, so callers
 * need a PasargadPayment object to use it. The lookup matches codes as exact strings and returns a
 * generic unknown-error text for any code it does not list.
 */
using System.Web;
using System.Security.Cryptography.X509Certificates;

/// <summary>
/// Summary description for PasargadPaymentLib
/// </summary>
public class PasargadPayment
{
    /// <summary>
    /// The four Pep properties differ only in the appSettings key they read; each value is returned
    /// as stored, with no check that it forms a usable URL.
    /// </summary>
    public static string PepSite
    {
        get { return System.Configuration.ConfigurationManager.AppSettings["pepSite"]; }
    }
    public static string PepCheck
    {
        get { return System.Configuration.ConfigurationManager.AppSettings["pepCheck"]; }
    }
    public static string PepVerify
    {
        get { return System.Configuration.ConfigurationManager.AppSettings["pepVerify"]; }
    }
    public static string PepRefund
    {
        get { return System.Configuration.ConfigurationManager.AppSettings["pepRefund"]; }
    }
    /// <summary>
    /// The seven callback properties follow the same pattern, one key each. Each key string must
    /// match its config entry as written here, or the property returns null.
    /// </summary>
    public static string PasargadcallbackPage
    {
        get { return System.Configuration.ConfigurationManager.AppSettings["PasargadcallbackPage"]; }
    }
    public static string PasargadcallbackPageDue
    {
        get { return System.Configuration.ConfigurationManager.AppSettings["PasargadcallbackPageDue"]; }
    }
    public static string PasargadcallbackPageWait
    {
        get { return System.Configuration.ConfigurationManager.AppSettings["PasargadcallbackPageWait"]; }
    }
    public static string PasargadcallbackPlcExam
    {
        get { return System.Configuration.ConfigurationManager.AppSettings["PasargadcallbackPlcExam"]; }
    }
    public static string PasargadcallbackPageGuestReg
    {
        get { return System.Configuration.ConfigurationManager.AppSettings["PasargadcallbackPageGuestReg"]; }
    }
    public static string PasargadcallbackPageGuestWait
    {
        get { return System.Configuration.ConfigurationManager.AppSettings["PasargadcallbackPageGuestWait"]; }
    }
    public static string PasargadCallBackExamGuest
    {
        get { return System.Configuration.ConfigurationManager.AppSettings["PasargadCallBackExamGuest"]; }
    }
    /// <summary>
    /// _errMessage starts as the fallback and is overwritten only when a case matches. Matching is
    /// exact, so "011" or " 11" fall through to the fallback. A null errCode matches no case and
    /// also yields the fallback rather than throwing. Example: "12" gives the insufficient-balance
    /// text, while "111" gives its own issuer text rather than that of "11".
    /// </summary>
    public string RetPasargadErrorMessage(string errCode)
    {
        string _errMessage = "خطای نامشخص";
        // Case order has no effect, since every label is a distinct string constant.
        switch (errCode)
        {
            // "0" is the one code here whose text reports success; every other listed code
            // describes a failure.
            case "0":
                _errMessage = "تراکنش با موفقیت انجام شد";
                break;
            case "11":
                _errMessage = "شماره كارت نامعتبر است";
                break;
            case "12":
                _errMessage = "موجودي كافي نيست";
                break;
            case "13":
                _errMessage = "رمز نادرست است";
                break;
            case "14":
                _errMessage = "تعداد دفعات وارد كردن رمز بيش از حد مجاز است";
                break;
            case "15":
                _errMessage = "كارت نامعتبر است";
                break;
            case "16":
                _errMessage = "دفعات برداشت وجه بيش از حد مجاز است";
                break;
            case "17":
                _errMessage = "كاربر از انجام تراكنش منصرف شده است";
                break;
            case "18":
                _errMessage = "تاريخ انقضاي كارت گذشته است";
                break;
            case "19":
                _errMessage = "مبلغ برداشت وجه بيش از حد مجاز است";
                break;
            // Codes 111 to 114 are labels separate from 11 to 14, not extensions of them, so a
            // caller that truncates or pads a code gets a different message.
            case "111":
                _errMessage = "صادر كننده كارت نامعتبر است";
                break;
            case "112":
                _errMessage = "خطاي سوييچ صادر كننده كارت";
                break;
            case "113":
                _errMessage = "پاسخي از صادر كننده كارت دريافت نشد";
                break;
            case "114":
                _errMessage = "دارنده كارت مجاز به انجام اين تراكنش نيست";
                break;
            case "21":
                _errMessage = "پذيرنده نامعتبر است";
                break;
            case "23":
                _errMessage = "خطاي امنيتي رخ داده است";
                break;
            case "24":
                _errMessage = "اطلاعات كاربري پذيرنده نامعتبر است";
                break;
            case "25":
                _errMessage = "مبلغ نامعتبر است";
                break;
            case "31":
                _errMessage = "پاسخ نامعتبر است";
                break;
            case "32":
                _errMessage = "فرمت اطلاعات وارد شده صحيح نمي باشد";
                break;
            case "33":
                _errMessage = "حساب نامعتبر است";
                break;
            case "34":
                _errMessage = "خطاي سيستمي";
                break;
            case "35":
                _errMessage = "تاريخ نامعتبر است";
                break;
            // Codes 41 to 49 describe the state of an earlier request: a duplicate request number,
            // a missing sale, a verify already done or not found, and a transaction already
            // settled, not settled or reversed.
            case "41":
                _errMessage = "شماره درخواست تكراري است";
                break;
            case "42":
                _errMessage = "يافت نشد Sale تراكنش";
                break;
            case "43":
                _errMessage = "داده شده است Verify قبلا درخواست";
                break;
            case "44":
                _errMessage = "يافت نشد Verfiy درخواست";
                break;
            case "45":
                _errMessage = "شده است Settle تراكنش";
                break;
            case "46":
                _errMessage = "نشده است Settle تراكنش";
                break;
            case "47":
                _errMessage = "يافت نشد Settle تراكنش";
                break;
            case "48":
                _errMessage = "شده است Reverse تراكنش";
                break;
            case "49":
                _errMessage = "يافت نشد Refund تراكنش";
                break;
            // Codes 412 to 421 cover bill and payment identifiers, the issuing organisation,
            // session timeout, data entry limits and an invalid IP.
            case "412":
                _errMessage = "شناسه قبض نادرست است";
                break;
            case "413":
                _errMessage = "شناسه پرداخت نادرست است";
                break;
            case "414":
                _errMessage = "سازمان صادر كننده قبض نامعتبر است";
                break;
            case "415":
                _errMessage = "زمان جلسه كاري به پايان رسيده است";
                break;
            case "416":
                _errMessage = "خطا در ثبت اطلاعات";
                break;
            case "417":
                _errMessage = "شناسه پرداخت كننده نامعتبر است";
                break;
            case "418":
                _errMessage = "اشكال در تعريف اطلاعات مشتري";
                break;
            case "419":
                _errMessage = "تعداد دفعات ورود اطلاعات از حد مجاز گذشته است";
                break;
            case "421":
                _errMessage = "نامعتبر است IP";
                break;
            case "51":
                _errMessage = "تراكنش تكراري است";
                break;
            case "54":
                _errMessage = "تراكنش مرجع موجود نيست";
                break;
            case "55":
                _errMessage = "تراكنش نامعتبر است";
                break;
            case "61":
                _errMessage = "خطا در واريز";
                break;
        }
        // There is no default branch; the initial assignment serves as one.
        return _errMessage;
    }
}
