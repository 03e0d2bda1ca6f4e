/*
 * Reads one gateway address from appSettings and maps result codes to Persian messages with a
 * static lookup. Its codes and texts match RetSaderatErrorMessage entry for entry. A change to one
 * table is not reflected in the other, so both must be edited to keep their messages alike. Codes
 * are compared as exact strings, and unlisted or null codes return a generic unknown-error text.
 */
using System.Web;

/// <summary>
/// Summary description for TejaratPayment
/// </summary>
public class TejaratPayment
{
    public static string TejaratSite
    {
        get { return System.Configuration.ConfigurationManager.AppSettings["TejaratSite"]; }
    }

    /// <summary>
    /// Example: "120" returns the insufficient-balance text and "-30" the already-reversed text.
    /// "0" falls through to the fallback, since this table has no zero code.
    /// </summary>
    public static string RetTejaratErrorMessage(string errCode)
    {
        string _errMessage = "خطای نامشخص";
        switch (errCode)
        {

            case "100":
                _errMessage = "تراکنش با موفقیت انجام شد";
                break;
            case "110":
                _errMessage = "انصراف دارنده کارت";
                break;
            case "120":
                _errMessage = "موجودي كافي نيست";
                break;
            case "130":
                _errMessage = "اطلاعات کارت اشتباه است";
                break;
            case "131":
                _errMessage = "رمز کارت اشتباه است";
                break;
            case "132":
                _errMessage = "کارت مسدود شده است";
                break;
            case "133":
                _errMessage = "کارت منقضی شده است";
                break;
            case "140":
                _errMessage = "زمان مورد نظر به پایان رسیده است";
                break;
            case "150":
                _errMessage = "خطای داخلی بانک";
                break;
            case "160":
                _errMessage = "خطا در اطلاعات CVV2 و ExpDate";
                break;
            case "166":
                _errMessage = "بانک صادر کننده کارت شما مجوز انجام تراکنش را صادر نکرده است";
                break;
            case "200":
                _errMessage = "مبلغ تراکنش بیشتر از حد مجاز برای هر تراکنش می باشد";
                break;
            case "201":
                _errMessage = "مبلغ تراکنش بیشتر از حد مجاز روز می باشد";
                break;
            case "202":
                _errMessage = "مبلغ تراکنش بیشتر از حد مجاز در ماه می باشد";
                break;
            // The negative codes start at -20 and skip -40, -60 and -70, so any of those returns
            // the fallback.
            case "-20":
                _errMessage = "وجود کاراکترهای غیر مجاز در درخواست";
                break;

            case "-30":
                _errMessage = "تراکنش قبلا برگشت خورده است";
                break;
            case "-50":
                _errMessage = "طول رشته درخواست غیر مجاز است";
                break;
            case "-51":
                _errMessage = "خطا در درخواست";
                break;

            case "-80":
                _errMessage = "تراکنش مورد نظر یافت نشد";
                break;

            case "-81":
                _errMessage = "خطای داخلی بانک";
                break;
            case "-90":
                _errMessage = "تراکنش قبلا تایید شده است";
                break;





        }

        return _errMessage;
    }
}
