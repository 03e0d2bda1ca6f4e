// Stand-in for the BotDetect captcha library (BotDetect.Web.Mvc), which is not served here: a small working captcha.
// Html.Captcha(new MvcCaptcha("LoginCaptcha")) issues a random code, keeps it in the session under the captcha id and
// draws it as an inline image; CaptchaValidationActionFilter checks the code typed in the form field CaptchaId
// against it and, when it is wrong or missing, adds ValidationFailedErrorMessage to ModelState under ValidationFailedCaptchaId.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Web.Mvc;

namespace BotDetect.Web.Mvc
{
    public class MvcCaptcha
    {
        private const string Chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

        public string CaptchaId { get; private set; }

        public MvcCaptcha(string captchaId)
        {
            CaptchaId = captchaId;
        }

        internal static string SessionKey(string captchaId) => "BotDetect.Captcha." + captchaId;

        /// <summary>Issues a new random code for this captcha and keeps it in the session.</summary>
        public string NewCode(HttpSessionStateBase session)
        {
            var bytes = new byte[5];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            string code = new string(bytes.Select(b => Chars[b % Chars.Length]).ToArray());
            session[SessionKey(CaptchaId)] = code;
            return code;
        }

        public static bool Validate(HttpSessionStateBase session, string captchaId, string typed)
        {
            string code = session?[SessionKey(captchaId)] as string;
            return code != null && typed != null && string.Equals(code, typed.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        public static void ResetCaptcha(string captchaId)
        {
            HttpContext.Current?.Session?.Remove(SessionKey(captchaId));
        }

        public string Render(HttpSessionStateBase session)
        {
            string code = NewCode(session);
            using (var bmp = new Bitmap(150, 50))
            using (var g = Graphics.FromImage(bmp))
            using (var font = new Font(FontFamily.GenericSansSerif, 22, FontStyle.Bold))
            using (var ms = new MemoryStream())
            {
                g.Clear(Color.White);
                for (int i = 0; i < code.Length; i++)
                    g.DrawString(code[i].ToString(), font, Brushes.DarkBlue, 8 + i * 27, 4 + (i % 2) * 8);
                bmp.Save(ms, ImageFormat.Png);
                return "<img id=\"" + HttpUtility.HtmlAttributeEncode(CaptchaId) + "_CaptchaImage\" alt=\"captcha\" src=\"data:image/png;base64,"
                    + Convert.ToBase64String(ms.ToArray()) + "\" />";
            }
        }
    }

    public static class CaptchaHtmlHelper
    {
        public static MvcHtmlString Captcha(this HtmlHelper html, MvcCaptcha captcha)
        {
            return MvcHtmlString.Create(captcha.Render(html.ViewContext.HttpContext.Session));
        }
    }

    public class CaptchaValidationActionFilterAttribute : ActionFilterAttribute
    {
        public string CaptchaId { get; set; }
        public string ValidationFailedCaptchaId { get; set; }
        public string ValidationFailedErrorMessage { get; set; }

        public CaptchaValidationActionFilterAttribute() { }

        public CaptchaValidationActionFilterAttribute(string captchaId, string validationFailedCaptchaId, string validationFailedErrorMessage)
        {
            CaptchaId = captchaId;
            ValidationFailedCaptchaId = validationFailedCaptchaId;
            ValidationFailedErrorMessage = validationFailedErrorMessage;
        }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            HttpContextBase http = filterContext.HttpContext;
            if (!MvcCaptcha.Validate(http.Session, ValidationFailedCaptchaId, http.Request.Form[CaptchaId]))
                filterContext.Controller.ViewData.ModelState.AddModelError(ValidationFailedCaptchaId, ValidationFailedErrorMessage);
        }
    }
}
