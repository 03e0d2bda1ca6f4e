/*
 * Reads a token service address and a gateway address from appSettings, and maps the negative
 * result codes -1 to -6 to Persian messages. Any other code, including "0", positive values and
 * null, returns a generic unknown-error text.
 */
using System.Web;

/// <summary>
/// Summary description for SepehrPayment
/// </summary>
public class SepehrPayment
{
    public static string TokenURL
    {
        get { return System.Configuration.ConfigurationManager.AppSettings["TokenSepehr"]; }
    }
    public static string PwgSepehr
    {
        get { return System.Configuration.ConfigurationManager.AppSettings["PwgSepehr"]; }
    }
    /// <summary>
    /// Instance method, so a SepehrPayment object is needed to call it; matching is by exact
    /// string.
    /// </summary>
    public string RetSepehrErrorMessage(string errCode)
    {
        string _errMessage = "خطاي نامشخص";
        switch (errCode)
        {

            case "-1":
                _errMessage = "تراکنش پيدا نشد";
                break;
            case "-2":
                _errMessage = "تراکنش قبلا Reverse شده است";
                break;
            case "-3":
                _errMessage = "خطاي عمومي";
                break;
            case "-4":
                _errMessage = "امکان انجام درخواست براي اين تراکنش وجود ندارد";
                break;
            case "-5":
                _errMessage = "آدرس آي پي نامعتبر است";
                break;
            case "-6":
                _errMessage = "عدم فعال بودن سرويس برگشت تراکنش براي پذيرنده";
                break;
        }

        return _errMessage;
    }
}
