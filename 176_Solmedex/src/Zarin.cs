/*
 * Maps a numeric status to a Persian message through one static switch on int. Unlike the
 * string-based lookups in the other payment classes, it starts from an empty string, so any status
 * not listed returns "" rather than a fallback text. Every listed negative value describes a
 * failure; 100 and 101 are the only listed positive values.
 */
using System.Web;

/// <summary>
/// Summary description for Zarin
/// </summary>
public class Zarin
{
    /// <summary>
    /// Example: ZarinError(100) returns the success text, and ZarinError(101) returns the text
    /// saying the payment succeeded and was already verified. ZarinError(-5) returns "" because -5
    /// is not listed.
    /// </summary>
    public static string ZarinError(int status)
    {        
        string _errMessage = "";

        switch (status)
        {
            case -1:
                _errMessage = "اطلاعات ارسال شده ناقص است.";
                break;
            case -2:
                _errMessage = "و يا مرچنت كد پذيرنده صحيح نيست. IP";
                break;
            case -3:
                _errMessage = "با توجه به محدوديت هاي شاپرك امكان پرداخت با رقم درخواست شده ميسر نمي باشد.";
                break;
            case -4:
                _errMessage = "سطح تاييد پذيرنده پايين تر از سطح نقره اي است.";
                break;
            case -11:
                _errMessage = "درخواست مورد نظر يافت نشد.";
                break;
            case -12:
                _errMessage = "امكان ويرايش درخواست ميسر نمي باشد.";
                break;
            case -21:
                _errMessage = "هيچ نوع عمليات مالي براي اين تراكنش يافت نشد.";
                break;
            case -22:
                _errMessage = "تراكنش نا موفق ميباشد";
                break;
            case -33:
                _errMessage = "رقم تراكنش با رقم پرداخت شده مطابقت ندارد.";
                break;
            case -34:
                _errMessage = "سقف تقسيم تراكنش از لحاظ تعداد يا رقم عبور نموده است";
                break;
            case -40:
                _errMessage = "اجازه دسترسي به متد مربوطه وجود ندارد.";
                break;
            case -41:
                _errMessage = "اطلاعات ارسال شده مربوط به AditionalData معتبر نمی باشد";
                break;
            case -42:
                _errMessage = "مدت زمان معتبر طول عمر شناسه پرداخت بايد بين 30 دقيه تا 45 روز مي باشد";
                break;
            case -54:
                _errMessage = "درخواست مورد نظر آرشيو شده است.";
                break;
            // 101 also reports a completed payment, so a caller that treats only 100 as success
            // would misreport a payment that was already verified.
            case 100:
                _errMessage = "عمليات با موفقيت انجام گرديده است.";
                break;
            case 101:
                _errMessage = "عمليات پرداخت موفق بوده و قبلا PaymentVerification تراكنش انجام شده است.";
                break;
        }
        return _errMessage;
    }
}
