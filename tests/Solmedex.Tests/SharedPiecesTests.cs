/*
 * Exercises four shared helpers. These are the message table keyed by error kind, the gateway
 * result-code text lookup, the form writer that hands the browser to a payment page, and the
 * response filter that writes page size and text direction into a report's head. The form-writer
 * test installs a real HttpContext over a string writer so the written page can be read back, then
 * clears it. The filter test feeds its input in two differently sized writes to show the output
 * does not depend on chunking.
 */
using System.IO;
using System.Text;
using System.Threading;
using System.Web;
using QuameTia;
using Xunit;

public class SharedPiecesTests
{
    [Fact]
    public void MessageTextByErrorType()
    {
        Assert.Equal("اطلاعات ثبت شد.", Messages.Message[ErrorType.SuccessRegister]);
    }

    [Fact]
    public void MellatErrorMessageByResultCode()
    {
        MellatPayment mellat = new MellatPayment();
        // Known codes map to their own texts. An unlisted code such as 999 falls back to the
        // unknown-error text instead of throwing.
        Assert.Equal("تراکنش با موفقیت انجام شد", mellat.RetMellatErrorMessage("0"));
        Assert.Equal("كاربر از انجام تراكنش منصرف شده است", mellat.RetMellatErrorMessage("17"));
        Assert.Equal("نامعتبر است IP", mellat.RetMellatErrorMessage("421"));
        Assert.Equal("خطای نامشخص", mellat.RetMellatErrorMessage("999"));
    }

    [Fact]
    public void DataPostWritesAFormThatPostsItselfToTheGateway()
    {
        StringWriter page = new StringWriter();
        // Post takes no context, so it writes through HttpContext.Current. Here that response
        // writes into page.
        HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(page));
        DataPost post = new DataPost { Url = "https://bank.test/pay?a=1&b=2", FormName = "formMellat", Method = "post" };
        post.AddKey("RefId", "AB12");
        post.AddKey("sign", "x\"y");
        // If Post ends the response, the thread abort that Response.End raises is reset so the
        // test can keep going. The finally block clears the current context so later tests start
        // without it.
        try { post.Post(); }
        catch (ThreadAbortException) { Thread.ResetAbort(); }
        finally { HttpContext.Current = null; }

        string html = page.ToString();
        Assert.Contains("<body onload=\"document.formMellat.submit()\">", html);
        // The action keeps the query string but HTML-encodes its ampersand. Likewise the sign
        // value's quote comes back as &quot;, so values cannot break out of the attribute.
        Assert.Contains("<form name=\"formMellat\" method=\"post\" action=\"https://bank.test/pay?a=1&amp;b=2\">", html);
        Assert.Contains("<input name=\"RefId\" type=\"hidden\" value=\"AB12\">", html);
        Assert.Contains("<input name=\"sign\" type=\"hidden\" value=\"x&quot;y\">", html);
        Assert.EndsWith("</form></body></html>", html);
    }

    [Fact]
    public void PrintReportStreamSetsPaperAndDirectionInTheHead()
    {
        MemoryStream output = new MemoryStream();
        byte[] html = Encoding.UTF8.GetBytes("<html><head><title>r</title></head><body>گزارش</body></html>");
        PrintReportStream filter = new PrintReportStream(output, "A4", "Landscape", "fa");
        // The first write stops at byte 10, inside the opening head tag, and the rest follows. The
        // result must match a single write, so the filter cannot rely on tags arriving whole in
        // one chunk.
        filter.Write(html, 0, 10);
        filter.Write(html, 10, html.Length - 10);
        filter.Close();
        // The style block is inserted just before </head>. Its size line joins paper and
        // orientation, language fa gives rtl, and the multibyte UTF-8 body passes through
        // unchanged.
        Assert.Equal("<html><head><title>r</title><style type=\"text/css\">@page { size: A4 Landscape; } body { direction: rtl; }</style></head><body>گزارش</body></html>",
            Encoding.UTF8.GetString(output.ToArray()));

        output = new MemoryStream();
        filter = new PrintReportStream(output, "Letter", "Portrait", "en");
        filter.Write(html, 0, html.Length);
        filter.Close();
        // Language en gives ltr, and the paper and orientation arguments appear in the order
        // given.
        Assert.Contains("@page { size: Letter Portrait; } body { direction: ltr; }", Encoding.UTF8.GetString(output.ToArray()));
    }
}
