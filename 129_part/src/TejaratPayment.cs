/*
 * Supplies configured addresses for the TejaratPayment flows and turns numeric result codes into
 * user-facing messages. Each property reads its appSettings key on every access and keeps nothing
 * cached, and a missing key yields null because the AppSettings indexer returns null for unknown
 * keys. There is one callback key per flow, so each caller picks the property matching the page
 * that should receive the result, while RetTejaratErrorMessage is used afterwards to explain a
 * returned code.
 */
using System.Web;

/// <summary>
/// Summary description for TejaratPayment
/// </summary>
public class TejaratPayment
{
    /// <summary>
    /// Base address from the TejaratSite key, read fresh on each access; null when the key is
    /// absent.
    /// </summary>
    public static string TejaratSite
    {
        get
        {
            string tejaratsite = System.Configuration.ConfigurationManager.AppSettings["TejaratSite"];
            return tejaratsite;
        }
    }
    
    public static string TejaratcallbackPage
    {
        get
        {
            string tejaratBackPage = System.Configuration.ConfigurationManager.AppSettings["TejaratcallbackPage"];
            return tejaratBackPage;
        }
    }

    public static string TejaratcallbackPageDue
    {
        get
        {
            string tejaratBackPage = System.Configuration.ConfigurationManager.AppSettings["TejaratcallbackPageDue"];
            return tejaratBackPage;
        }
    }


    public static string TejaratcallbackPageWait
    {
        get
        {
            string tejaratBackPage = System.Configuration.ConfigurationManager.AppSettings["TejaratcallbackPageWait"];
            return tejaratBackPage;
        }
    }

    public static string TejaratcallbackPlcExam
    {
        get
        {
            string tejaratBackPage = System.Configuration.ConfigurationManager.AppSettings["TejaratcallbackPlcExam"];
            return tejaratBackPage;
        }
    }


    public static string TejaratcallbackPageGuestReg
    {
        get
        {
            string tejaratBackPage = System.Configuration.ConfigurationManager.AppSettings["TejaratcallbackPageGuestReg"];
            return tejaratBackPage;
        }
    }
    public static string TejaratcallbackPageGuestWait
    {
        get
        {
            string tejaratBackPage = System.Configuration.ConfigurationManager.AppSettings["TejaratcallbackPageGuestWait"];
            return tejaratBackPage;
        }
    }

    /// <summary>
    /// The key string here is written TejaratCallBackExamGuest, differing in capitalization from
    /// the property name, and the config entry is looked up by this key.
    /// </summary>
    public static string TejaratcallbackExamGuest
    {
        get
        {
            string tejaratBackPage = System.Configuration.ConfigurationManager.AppSettings["TejaratCallBackExamGuest"];
            return tejaratBackPage;
        }
    }

    /// <summary>
    /// Same pattern as TejaratcallbackExamGuest, reading the TejaratCallBackExam key.
    /// </summary>
    public static string TejaratcallbackExam
    {
        get
        {
            string tejaratBackPage = System.Configuration.ConfigurationManager.AppSettings["TejaratCallBackExam"];
            return tejaratBackPage;
        }
    }
    /// <summary>
    /// Maps a result code to a Persian message; any code not listed, including null, matches no
    /// case and returns the unknown-error text set above.
    /// </summary>
    public static string RetTejaratErrorMessage(string errCode)
    {
        string strMsg = "خطای نامشخص";
        switch (errCode)
        {

            // Code 100 is the only success code; other positive codes cover card, timeout and
            // amount problems, and negative codes cover request and transaction-state problems
            // such as an already reversed or already confirmed transaction.
            case "100":
                strMsg = "تراکنش با موفقیت انجام شد";
                break;
            case "110":
                strMsg = "انصراف دارنده کارت";
                break;
            case "120":
                strMsg = "موجودي كافي نيست";
                break;
            case "130":
                strMsg = "اطلاعات کارت اشتباه است";
                break;
            case "131":
                strMsg = "رمز کارت اشتباه است";
                break;
            case "132":
                strMsg = "کارت مسدود شده است";
                break;
            case "133":
                strMsg = "کارت منقضی شده است";
                break;
            case "140":
                strMsg = "زمان مورد نظر به پایان رسیده است";
                break;
            // Codes 150 and -81 return the same internal bank error text, so the message alone
            // does not reveal which code was received.
            case "150":
                strMsg = "خطای داخلی بانک";
                break;
            case "160":
                strMsg = "خطا در اطلاعات CVV2 و ExpDate";
                break;
            case "166":
                strMsg = "بانک صادر کننده کارت شما مجوز انجام تراکنش را صادر نکرده است";
                break;
            // Codes 200, 201 and 202 report the amount exceeding the per-transaction, daily and
            // monthly limits respectively.
            case "200":
                strMsg = "مبلغ تراکنش بیشتر از حد مجاز برای هر تراکنش می باشد";
                break;
            case "201":
                strMsg = "مبلغ تراکنش بیشتر از حد مجاز روز می باشد";
                break;
            case "202":
                strMsg = "مبلغ تراکنش بیشتر از حد مجاز در ماه می باشد";
                break;
            case "-20":
                strMsg = "وجود کاراکترهای غیر مجاز در درخواست";
                break;
            case "-30":
                strMsg = "تراکنش قبلا برگشت خورده است";
                break;
            case "-50":
                strMsg = "طول رشته درخواست غیر مجاز است";
                break;
            case "-51":
                strMsg = "خطا در درخواست";
                break;
            case "-80":
                strMsg = "تراکنش مورد نظر یافت نشد";
                break;
            case "-81":
                strMsg = "خطای داخلی بانک";
                break;
            case "-90":
                strMsg = "تراکنش قبلا تایید شده است";
                break;
        }

        return strMsg;
    }
}
