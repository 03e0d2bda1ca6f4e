using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

/// <summary>
/// The captcha picture: the given text drawn on a noisy background, each character slightly
/// turned, so that cimage.aspx can send it as a JPEG.
/// </summary>
public class RandomImage : IDisposable
{
    private readonly Random random = new Random();

    public Bitmap Image { get; private set; }

    public RandomImage(string text, int width, int height)
    {
        Image = new Bitmap(width, height);
        using (Graphics g = Graphics.FromImage(Image))
        using (HatchBrush background = new HatchBrush(HatchStyle.SmallConfetti, Color.LightGray, Color.White))
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = TextRenderingHint.AntiAlias;
            g.FillRectangle(background, 0, 0, width, height);
            // Each character gets an equal share of the width and a font that fills most of the height.
            float cell = (float)width / Math.Max(text.Length, 1);
            using (Font font = new Font(FontFamily.GenericSansSerif, Math.Min(cell, height) * 0.7f, FontStyle.Bold, GraphicsUnit.Pixel))
            using (Brush ink = new SolidBrush(Color.FromArgb(60, 60, 90)))
            {
                for (int i = 0; i < text.Length; i++)
                {
                    g.ResetTransform();
                    g.TranslateTransform(cell * i + cell / 2, height / 2f);
                    g.RotateTransform(random.Next(-25, 26));
                    SizeF size = g.MeasureString(text[i].ToString(), font);
                    g.DrawString(text[i].ToString(), font, ink, -size.Width / 2, -size.Height / 2);
                }
            }
            g.ResetTransform();
            using (Pen pen = new Pen(Color.Gray))
            {
                for (int i = 0; i < 8; i++)
                    g.DrawLine(pen, random.Next(width), random.Next(height), random.Next(width), random.Next(height));
            }
        }
    }

    public void Dispose()
    {
        Image.Dispose();
    }
}
