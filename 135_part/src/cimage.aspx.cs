/*
 * Serves a captcha image as JPEG output. Each page load builds a new five-character code from a
 * cryptographic random source and stores it in session under CaptchaImageText. It then renders the
 * code at 300 by 75 into the cleared response.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class CImage : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // This overwrites the session value on every load, so only the latest image's text is
        // kept.
        Session["CaptchaImageText"] = GenerateRandomCode();
        RandomImage ci = new RandomImage(
                        Session["CaptchaImageText"].ToString(), 300, 75);
       
 
        // Clearing first keeps any buffered page output out of the image bytes.
        Response.Clear();
        Response.ContentType = "image/jpeg";
        ci.Image.Save(Response.OutputStream,
        System.Drawing.Imaging.ImageFormat.Jpeg);
       
        ci.Dispose();
 
    }
 
    private String GenerateRandomCode()
{
    Random random = new CryptoRandom();
   
    string s = "";
    for (int i = 0; i < 5; i++)
    {
        // This yields 0, 1 or 2, and 0 goes to the default branch.
        int type=random.Next(3);
        
        int ch;
        switch(type)
        {
            case 1:
                // The upper bound is exclusive, so this gives 1 through 8.
                ch = random.Next(1,9);
                s += ch.ToString();
                break;
            case 2:
                // This gives A through Y, with O (79) changed to P.
                ch = random.Next(65, 90);
                if (ch == 79)
                {
                    ch = 80;
                }
                s = s + Convert.ToChar(ch)+"";
                break;
            case 3:
                ch = random.Next(97, 122);
                if (ch == 111)
                {
                    ch = 112;
                }
                s = s + Convert.ToChar(ch)+"";
                break;
            default:
                ch = random.Next(97, 122);
                if (ch == 111)
                {
                    ch = 112;
                }
                s += Convert.ToChar(ch).ToString();
                break;


        }

        double randomDoubleValue = random.NextDouble();

        int randomIntValue = random.Next(100, 1999);

        
    }
    return s;
}

    private class CryptoRandom : Random
    {
        private readonly RNGCryptoServiceProvider provider = new RNGCryptoServiceProvider();

        protected override double Sample()
        {
            byte[] bytes = new byte[8];
            provider.GetBytes(bytes);
            // Keeps the top 53 random bits and divides by 2^53, which gives a value in [0, 1).
            // With all bits set, the result is (2^53-1)/2^53, just below 1.
            return (BitConverter.ToUInt64(bytes, 0) >> 11) / (double)(1UL << 53);
        }
    }
 
}
