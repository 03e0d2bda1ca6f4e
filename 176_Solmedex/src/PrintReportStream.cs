using System;
using System.IO;
using System.Text;

/// <summary>
/// A Response.Filter for the report viewer's print page: it holds back the page and, when the
/// response is closed, writes it on with a print style set in its head: the report page's paper
/// size and orientation (CSS @page) and the text direction of the language ("fa" right to left).
/// </summary>
public class PrintReportStream : Stream
{
    private readonly Stream output;
    private readonly MemoryStream page = new MemoryStream();
    private readonly string style;

    public PrintReportStream(Stream output, string paperSize, string orientation, string lang)
    {
        this.output = output;
        style = "<style type=\"text/css\">@page { size: " + paperSize + " " + orientation + "; } body { direction: "
            + (lang == "fa" ? "rtl" : "ltr") + "; }</style>";
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        page.Write(buffer, offset, count);
    }

    public override void Close()
    {
        string html = Encoding.UTF8.GetString(page.ToArray());
        int head = html.IndexOf("</head>", StringComparison.OrdinalIgnoreCase);
        html = head < 0 ? style + html : html.Insert(head, style);
        byte[] bytes = Encoding.UTF8.GetBytes(html);
        output.Write(bytes, 0, bytes.Length);
        output.Close();
        base.Close();
    }

    public override void Flush() { }
    public override bool CanRead { get { return false; } }
    public override bool CanSeek { get { return false; } }
    public override bool CanWrite { get { return true; } }
    public override long Length { get { return page.Length; } }
    public override long Position { get { return page.Position; } set { throw new NotSupportedException(); } }
    public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
    public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
    public override void SetLength(long value) { throw new NotSupportedException(); }
}
