// Stand-in for the MSCaptcha control library, which is not served here: a small working captcha
// written from its callers (Captcha1.ValidateCaptcha(text), then Captcha1.UserValidated). Each
// render makes a new code, keeps it in the session and shows it as an inline picture; a code is
// good for one check.
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace MSCaptcha
{
    public class CaptchaControl : WebControl
    {
        private const string Letters = "ABCDEFGHJKLMNPRSTUVWXYZ23456789";
        private static readonly Random random = new Random();

        public bool UserValidated { get; private set; }

        private string SessionKey
        {
            get { return "MSCaptcha." + UniqueID; }
        }

        public void ValidateCaptcha(string text)
        {
            string code = Context.Session[SessionKey] as string;
            Context.Session.Remove(SessionKey);
            UserValidated = code != null && string.Equals(text, code, StringComparison.OrdinalIgnoreCase);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            char[] code = new char[5];
            lock (random)
                for (int i = 0; i < code.Length; i++)
                    code[i] = Letters[random.Next(Letters.Length)];
            Context.Session[SessionKey] = new string(code);
            using (RandomImage picture = new RandomImage(new string(code), 180, 50))
            using (MemoryStream png = new MemoryStream())
            {
                picture.Image.Save(png, ImageFormat.Png);
                writer.AddAttribute(HtmlTextWriterAttribute.Src, "data:image/png;base64," + Convert.ToBase64String(png.ToArray()));
            }
            writer.AddAttribute(HtmlTextWriterAttribute.Alt, "captcha");
            AddAttributesToRender(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Img);
            writer.RenderEndTag();
        }
    }
}
