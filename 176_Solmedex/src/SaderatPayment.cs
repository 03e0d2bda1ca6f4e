/*
 * Exposes one gateway address from appSettings and a static lookup that turns a result code string
 * into a Persian message. The code set mixes positive three-digit codes with negative two-digit
 * ones, and both are matched as exact text, so "-20" and "20" differ. Any code not listed,
 * including null, returns a generic unknown-error text.
 */
using System.Web;

/// <summary>
/// Summary description for SaderatPayment
/// </summary>
public class SaderatPayment
{
    public static string PgwSAD
    {
        get { return System.Configuration.ConfigurationManager.AppSettings["PgwSAD"]; }
    }

    /// <summary>
    /// Static, so it can be called without an instance. Example: "100" yields the success text,
    /// "-90" yields the already-confirmed text, and "101" is unlisted and yields the fallback.
    /// </summary>
    public static string RetSaderatErrorMessage(string errCode)
    {
        string _errMessage = "خطای نامشخص";
        switch (errCode)
        {

            // "100" is the one success code in this table; codes 200 to 202 are amount limits per
            // transaction, per day and per month.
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
            // The negative codes describe request problems: illegal characters, a transaction
            // already reversed, a bad request length, a request error, a transaction not found, an
            // internal bank error and a transaction already confirmed.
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

        // Codes "150" and "-81" share the same text, so the message alone cannot tell them apart.
        return _errMessage;
    }
}
