/*
 * Creates a scaled copy of an image file next to the original, named with a small_ prefix, and
 * returns the copy's path. On any error it returns the original path unchanged.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;

public class Thumbnail
{
    public Thumbnail()
    {
    }

    public string MakeThumb(string filePath, int width)
    {

        try
        {
            System.Drawing.Image image = System.Drawing.Image.FromFile(filePath);
            // Splits the path at the last backslash. For photos\a.jpg this gives a.jpg and
            // photos\, so the output becomes photos\small_a.jpg.
            string fileName = filePath.Substring(filePath.LastIndexOf("\\") + 1);
            string dirPath = filePath.Substring(0, filePath.LastIndexOf("\\") + 1);
            // The height keeps the aspect ratio using integer division. A width of 200 on an
            // 800x600 image gives 200*600/800 = 150.
            System.Drawing.Image thumbnail = image.GetThumbnailImage(width, (width * image.Height) / image.Width, null, IntPtr.Zero);

            Graphics processor = Graphics.FromImage(thumbnail);
            processor.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            processor.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            processor.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            processor.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            processor.DrawImage(image, 0, 0, width, (width * image.Height) / image.Width);
            processor.Dispose();


            string smallImagePath = dirPath + "small_" + fileName;

            // Saved in the source's format. The source image must not be disposed before this
            // point, because its RawFormat is read here.
            thumbnail.Save(smallImagePath, image.RawFormat);
            

            image.Dispose();
            thumbnail.Dispose();
            return smallImagePath;
        }

        catch (Exception)
        { return filePath; }

    }
}
