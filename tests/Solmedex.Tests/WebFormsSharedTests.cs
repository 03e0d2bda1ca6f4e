/*
 * Tests shared site helpers in-process, with no server. They cover Persian date and money
 * formatting, the Telegram guest menu text, the paging control's links and click event, and the
 * captcha's session-backed check. The captcha test builds its own HttpContext with an in-memory
 * session and sets HttpContext.Current, because the control keeps its code in that session.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using Xunit;

public class WebFormsSharedTests
{
    [Fact]
    public void PersianDateIsZeroPaddedShamsi()
    {
        // 20 March 2024 is the first day of 1403 and the day before is the last day of 1402; month
        // and day are always two digits.
        Assert.Equal("1403/01/01", DateTimeFunctions.PersianDate(new DateTime(2024, 3, 20)));
        Assert.Equal("1402/12/29", DateTimeFunctions.PersianDate(new DateTime(2024, 3, 19)));
        Assert.Equal("1400/10/01", DateTimeFunctions.PersianDate(new DateTime(2021, 12, 22)));
    }

    [Fact]
    public void MoneyIsGroupedByThousandsBeforeThePaymentMark()
    {
        Assert.Equal("1,500", new MyDate().numberToMoney("1500"));
        // Text after the digits, here a space and a mark, is dropped before grouping.
        Assert.Equal("1,500", new MyDate().numberToMoney("1,500 ن"));
    }

    [Fact]
    public void GuestMenuSendsTheMainMenuTextItsHandlerMatches()
    {
        // The handler compares incoming text with Menu_MainMenu, so the guest menu must carry
        // exactly that string, quoted as it appears in GuestMenu.
        Assert.Contains("\"" + TelegramConst.Menu_MainMenu + "\"", TelegramConst.GuestMenu);
    }

    [Fact]
    public void PagerLinksFirstLastAndNearPagesAndRaisesClickWithThePage()
    {
        // 1990 records at 20 a page round up to 100 pages. On page 50 the pager links page 1, the
        // five pages on each side of 50 (skipping 50 itself) and page 100.
        var pager = new Pelrolor.PagingControl { PageSize = 20, TotalRecord = 1990, CurrentPage = 50 };
        object clicked = null;
        pager.Click += (s, e) => clicked = e.CommandArgument;
        pager.DataLoad();
        var links = pager.Controls.OfType<LinkButton>().ToList();
        var expected = new[] { 1, 45, 46, 47, 48, 49, 51, 52, 53, 54, 55, 100 }.Select(p => p.ToString());
        Assert.Equal(expected, links.Select(l => l.CommandArgument));
        ((IPostBackEventHandler)links[2]).RaisePostBackEvent("");
        Assert.Equal("46", clicked);

        // 20 records fill exactly one page, and a single page gets no links at all.
        pager.TotalRecord = 20;
        pager.DataLoad();
        Assert.Empty(pager.Controls.OfType<LinkButton>());
    }

    [Fact]
    public void CaptchaAcceptsTheShownCodeOnceWhateverItsCase()
    {
        var context = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
        var session = new SessionStateItemCollection();
        SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("s", session,
            new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        // The captcha reaches the session through HttpContext.Current; the finally block clears it
        // so later tests don't see this context.
        HttpContext.Current = context;
        try
        {
            var captcha = new MSCaptcha.CaptchaControl { ID = "Captcha1", ClientIDMode = ClientIDMode.Static };
            captcha.RenderControl(new HtmlTextWriter(TextWriter.Null));
            // Rendering stores the shown code as the only session item, so index 0 holds it.
            string code = (string)session[0];
            captcha.ValidateCaptcha(code + "x");
            Assert.False(captcha.UserValidated);

            // Render again to get a new code for the next check.
            captcha.RenderControl(new HtmlTextWriter(TextWriter.Null));
            code = (string)session[0];
            captcha.ValidateCaptcha(code.ToLowerInvariant());
            Assert.True(captcha.UserValidated);
            // The same code fails a second time, because a successful check uses it up.
            captcha.ValidateCaptcha(code);
            Assert.False(captcha.UserValidated);
        }
        finally
        {
            HttpContext.Current = null;
        }
    }
}
