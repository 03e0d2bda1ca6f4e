/*
 * Exposes payment gateway settings read from appSettings and turns gateway status codes into
 * Persian messages for display. Each static property reads its key again on every access, so a
 * missing key shows up as null where it is used, not at startup.
 */
using System.Configuration;

public class Zarin
{
    /// <summary>
    /// The properties below all work the same way: each returns the appSettings value whose key
    /// equals the property's name, or null when that key is absent.
    /// </summary>
    public static string ZarinGetway
    {
        get { string mystrCom = ConfigurationManager.AppSettings["ZarinGetway"]; return mystrCom; }
    }
    public static string ZarinCallbackPage
    {
        get { string mystrCom = ConfigurationManager.AppSettings["ZarinCallbackPage"]; return mystrCom; }
    }
    public static string ZarinCallbackPageDue
    {
        get { string mystrCom = ConfigurationManager.AppSettings["ZarinCallbackPageDue"]; return mystrCom; }
    }
    public static string ZarinCallbackPageWait
    {
        get { string mystrCom = ConfigurationManager.AppSettings["ZarinCallbackPageWait"]; return mystrCom; }
    }
    public static string ZarinCallbackPlcExam
    {
        get { string mystrCom = ConfigurationManager.AppSettings["ZarinCallbackPlcExam"]; return mystrCom; }
    }
    public static string ZarinCallbackPageGuestReg
    {
        get { string mystrCom = ConfigurationManager.AppSettings["ZarinCallbackPageGuestReg"]; return mystrCom; }
    }
    public static string ZarinCallbackPageGuestWait
    {
        get { string mystrCom = ConfigurationManager.AppSettings["ZarinCallbackPageGuestWait"]; return mystrCom; }
    }
    public static string ZarinCallbackExamGuest
    {
        get { string mystrCom = ConfigurationManager.AppSettings["ZarinCallbackExamGuest"]; return mystrCom; }
    }
    public static string ZarinCallbackExam
    {
        get { string mystrCom = ConfigurationManager.AppSettings["ZarinCallbackExam"]; return mystrCom; }
    }
    /// <summary>
    /// Unlike the static settings above, this is an instance method, so a caller needs a Zarin
    /// object to use it. Codes 100 and 101 map to success messages, with 101 saying verification
    /// was already done, and the negative codes map to error messages. Any unlisted code, such as 0
    /// or 200, leaves the initial empty string, so the caller gets no text rather than an
    /// exception.
    /// </summary>
    public string ZarinError(int status)
    {
        string status_error = "";

        switch (status)
        {
            // Cases are matched by value, so their order has no effect, and a new code needs only
            // its own case.
            case 101:
                status_error = "عمليات پرداخت موفق بوده و قبلا PaymentVerification تراكنش انجام شده است.";
                break;
            case 100:
                status_error = "عمليات با موفقيت انجام گرديده است.";
                break;
            case -54:
                status_error = "درخواست مورد نظر آرشيو شده است.";
                break;
            case -42:
                status_error = "مدت زمان معتبر طول عمر شناسه پرداخت بايد بين 30 دقيه تا 45 روز مي باشد";
                break;
            case -41:
                status_error = "اطلاعات ارسال شده مربوط به AditionalData معتبر نمی باشد";
                break;
            case -40:
                status_error = "اجازه دسترسي به متد مربوطه وجود ندارد.";
                break;
            case -33:
                status_error = "رقم تراكنش با رقم پرداخت شده مطابقت ندارد.";
                break;
            case -34:
                status_error = "سقف تقسيم تراكنش از لحاظ تعداد يا رقم عبور نموده است";
                break;
            case -21:
                status_error = "هيچ نوع عمليات مالي براي اين تراكنش يافت نشد.";
                break;
            case -22:
                status_error = "تراكنش نا موفق ميباشد";
                break;
            case -11:
                status_error = "درخواست مورد نظر يافت نشد.";
                break;
            case -12:
                status_error = "امكان ويرايش درخواست ميسر نمي باشد.";
                break;
            case -3:
                status_error = "با توجه به محدوديت هاي شاپرك امكان پرداخت با رقم درخواست شده ميسر نمي باشد.";
                break;
            case -4:
                status_error = "سطح تاييد پذيرنده پايين تر از سطح نقره اي است.";
                break;
            case -2:
                status_error = "و يا مرچنت كد پذيرنده صحيح نيست. IP";
                break;
            case -1:
                status_error = "اطلاعات ارسال شده ناقص است.";
                break;
        }

        return status_error;
    }
}
