// Stand-in for the banks' payment gateways, which can't be had here (Mellat, Saman, Parsian, Saderat and Tejarat
// (Kiccc), Pasargad, Sepehr, Melli (Sadad), Pay.ir, ZarinPal, Azad, and the older site's Fenrera and Mellat relay). It listens on
// 127.0.0.1 (port: first argument, else 8090) and answers, under any path, each gateway call the code makes, in
// that gateway's form: the SOAP services by the operation's element name (its answer in the namespaces the call
// used), the REST calls by their path's end, and the payment page the browser is sent to. That page shows the order
// and a button that returns to the site's callback with the gateway's result fields.
// Every payment is UNPAID (the bank reports it cancelled and its verification fails) unless a test has called
//   GET /bank/control/paid          (the latest payment started or shown; ?token=T: the one with token or reference T)
// which only tests call: then the callback gets the paid fields and the verification confirms the payment.
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;
using System.Xml.Linq;

// Serves gateway calls one request at a time, each on its own task, from a loop that never ends.
// Handle reads the body, merges urlencoded form fields with the query string, and sends any body
// containing a SOAP envelope to SoapCall; everything else goes to Route, which falls back to Page
// for the payment page. Return builds the callback as a redirect or as a self-submitting form.
// Start, Find and FindOrder share the Pays list under its lock, so a payment's Id is its one-based
// position in the list. Each payment's token and reference are numbered from 70000000 and
// 30000000, so the first one gets 70000001 and 30000001. Start and Page set Last, which is the
// payment that the control call marks paid when it is given no token.
var port = args.Length > 0 ? int.Parse(args[0]) : 8090;
var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"Bank gateway stand-in on 127.0.0.1:{port}");
while (true)
{
    var context = await listener.GetContextAsync();
    _ = Task.Run(() => Gateway.Handle(context));
}

class Pay
{
    public int Id;
    public string Bank, Order, Callback, Token, Ref, Extra;
    public long Amount;
    public bool Paid;
}

static class Gateway
{
    static readonly List<Pay> Pays = new();
    static Pay Last;
    static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";

    static Pay Start(string bank, string order, string amount, string callback, string extra = "")
    {
        lock (Pays)
        {
            var n = Pays.Count + 1;
            decimal.TryParse(amount, out var a);
            // No amount is refused here. An amount that does not parse becomes 0, and a fractional
            // one such as 12000.50 is cut to 12000.
            var p = new Pay { Id = n, Bank = bank, Order = order ?? "", Amount = (long)a, Callback = callback ?? "", Extra = extra ?? "", Token = (70000000 + n).ToString(), Ref = (30000000 + n).ToString() };
            Pays.Add(p);
            return Last = p;
        }
    }

    static Pay Find(string key)
    {
        lock (Pays) return string.IsNullOrEmpty(key) ? null : Pays.LastOrDefault(p => p.Token == key || p.Ref == key);
    }

    static Pay FindOrder(string bank, string order)
    {
        lock (Pays) return Pays.LastOrDefault(p => p.Bank == bank && p.Order == order);
    }

    static bool Paid(Pay p) => p != null && p.Paid;

    /// <summary>
    /// Each failure, whatever its cause, becomes a 500 answer carrying the exception message. The
    /// error forms of the gateways' own protocols are never produced.
    /// </summary>
    public static void Handle(HttpListenerContext context)
    {
        var response = context.Response;
        try
        {
            var request = context.Request;
            var body = request.HasEntityBody ? new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd() : "";
            var form = HttpUtility.ParseQueryString(request.ContentType?.Contains("urlencoded") == true ? body : "");
            form.Add(request.QueryString);
            var path = request.Url.AbsolutePath;
            var (type, text, location) = body.Contains("Envelope>") ? ("text/xml; charset=utf-8", SoapCall(path, body), null)
                : Route(path.ToLowerInvariant(), path, form, body);
            if (location != null)
            {
                response.Redirect(location);
            }
            else
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                response.ContentType = type;
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes);
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            response.StatusCode = 500;
            response.OutputStream.Write(Encoding.UTF8.GetBytes(e.Message));
        }
        response.Close();
    }

    // The REST calls, the payment pages and the return from them, and the tests' control.
    static (string, string, string) Route(string p, string path, NameValueCollection form, string body)
    {
        const string Json = "application/json; charset=utf-8", Xml = "text/xml; charset=utf-8", Html = "text/html; charset=utf-8";
        if (p.EndsWith("/control/paid"))
        {
            var pay = form["token"] == null ? Last : Find(form["token"]);
            if (pay == null) return ("text/plain", "no payment", null);
            pay.Paid = true;
            return ("text/plain", "paid " + pay.Order, null);
        }
        if (p.Contains("/return/")) return Return(path[(p.IndexOf("/return/") + 8)..], form);
        // Melli (Sadad): JSON in and out.
        if (p.EndsWith("/request/paymentrequest") || p.EndsWith("/paymentbyidentity/paymentrequest"))
        {
            var pay = Start("melli", JsonValue(body, "OrderId"), JsonValue(body, "Amount"), JsonValue(body, "ReturnUrl"));
            return (Json, JsonSerializer.Serialize(new { ResCode = "0", Token = pay.Token, Description = "درخواست پذیرفته شد" }), null);
        }
        if (p.EndsWith("/advice/verify"))
        {
            var pay = Find(JsonValue(body, "Token"));
            return (Json, Paid(pay)
                ? JsonSerializer.Serialize(new { Succeed = true, ResCode = "0", Description = "تراکنش موفق", Amount = pay.Amount.ToString(), RetrivalRefNo = pay.Ref, SystemTraceNo = pay.Ref, OrderId = pay.Order })
                : JsonSerializer.Serialize(new { Succeed = false, ResCode = "-1", Description = "تراکنش ناموفق است" }), null);
        }
        // The older site's Mellat relay: JSON in and out, the bank's action named in it.
        if (body.Contains("\"BankParameter\""))
        {
            if (JsonValue(body, "Action") == "bpPayRequest")
            {
                var pay = Start("mellat", JsonValue(body, "OrderID"), JsonValue(body, "Amount"), JsonValue(body, "CallBackUrl"));
                return (Json, JsonSerializer.Serialize(new { OrderID = pay.Id, RefID = pay.Token, SaleRefrenceID = 0, Messages = "" }), null);
            }
            var paid = Find(JsonValue(body, "SaleRefrenceID")) ?? FindOrder("mellat", JsonValue(body, "OrderID"));
            return (Json, Paid(paid) ? JsonSerializer.Serialize(new { OrderID = paid.Id, RefID = paid.Token, SaleRefrenceID = long.Parse(paid.Ref), Messages = "تراکنش موفق" })
                : JsonSerializer.Serialize(new { OrderID = 0, RefID = "", SaleRefrenceID = 0, Messages = "تراکنش ناموفق" }), null);
        }
        // Pay.ir: form fields in, JSON out.
        if (p.EndsWith("/payment/send"))
        {
            var pay = Start("payir", form["factorNumber"], form["amount"], form["redirect"]);
            return (Json, JsonSerializer.Serialize(new { status = 1, transId = pay.Token }), null);
        }
        if (p.EndsWith("/payment/verify"))
        {
            var pay = Find(form["transId"]);
            return (Json, Paid(pay) ? JsonSerializer.Serialize(new { status = 1, amount = pay.Amount })
                : JsonSerializer.Serialize(new { status = 0, errorCode = "-5", errorMessage = "تراکنش ناموفق" }), null);
        }
        // ZarinPal (its REST calls, as the client library makes them).
        if (p.EndsWith("/paymentrequest.json"))
        {
            var pay = Start("zarin", "", JsonValue(body, "Amount"), JsonValue(body, "CallbackURL"));
            return (Json, JsonSerializer.Serialize(new { Status = 100, Authority = pay.Token }), null);
        }
        if (p.EndsWith("/paymentverification.json"))
        {
            var pay = Find(JsonValue(body, "Authority"));
            return (Json, JsonSerializer.Serialize(new { Status = Paid(pay) ? 100 : -21, RefID = Paid(pay) ? pay.Ref : "0" }), null);
        }
        // Azad: a payment id, then its state by id.
        if (p.EndsWith("/acc/rest/payid/gen")) return ("text/plain", Start("azad", "", form["amount"], "").Token + "/1", null);
        if (p.Contains("/acc/rest/payid/track2/"))
            return (Json, JsonSerializer.Serialize(new { isPayed = Paid(Find(path.Split('/').Last())) }), null);
        // Pasargad: XML answers.
        if (p.EndsWith("/pepcheck"))
        {
            var pay = Find(form["invoiceUID"]);
            return (Xml, new XElement("resultObj", new XElement("result", Paid(pay)), new XElement("traceNumber", pay?.Ref),
                new XElement("referenceNumber", pay?.Ref), new XElement("invoiceNumber", pay?.Order), new XElement("invoiceDate", pay?.Extra),
                new XElement("amount", pay?.Amount), new XElement("transactionReferenceID", form["invoiceUID"])).ToString(), null);
        }
        if (p.EndsWith("/pepverify") || p.EndsWith("/peprefund"))
        {
            var ok = p.EndsWith("/pepverify") && Paid(FindOrder("pasargad", form["InvoiceNumber"]));
            return (Xml, new XElement("actionResult", new XElement("result", ok), new XElement("resultMessage", ok ? "عملیات موفق" : "عملیات ناموفق")).ToString(), null);
        }
        return (Html, Page(p, path, form), null);
    }

    // The payment page the browser is sent to (by a form post or a redirect).
    static string Page(string p, string path, NameValueCollection form)
    {
        Pay pay;
        if (p.Contains("pgwsep")) pay = Start("saman", form["ResNum"], form["Amount"], form["RedirectURL"], form["MID"]);
        else if (p.Contains("pepsite")) pay = Start("pasargad", form["invoiceNumber"], form["amount"], form["redirectAddress"], form["invoiceDate"]);
        else if (p.EndsWith("/azad/") || p.EndsWith("/azad"))
            return "<html><body><h1>درگاه آزمایشی</h1><form method=\"post\" action=\"/bank/return/azad\"><input type=\"hidden\" name=\"hash\" id=\"hash\" value=\"\">"
                + "<input type=\"submit\" value=\"بازگشت\"></form><script>document.getElementById('hash').value = location.hash;</script></body></html>";
        else if (p.Contains("/startpay/")) pay = Find(path[(p.IndexOf("/startpay/") + 10)..].Split('/')[0]);
        else if (p.Contains("/payment/gateway/")) pay = Find(path.Split('/').Last());
        else pay = Find(form["RefId"] ?? form["token"] ?? form["Token"] ?? form["au"]);
        if (pay == null) return "<html><body><h1>درگاه آزمایشی</h1><p>پرداخت یافت نشد</p></body></html>";
        Last = pay;
        return $"<html><body><h1>درگاه آزمایشی</h1><p>سفارش {HttpUtility.HtmlEncode(pay.Order)} - مبلغ {pay.Amount}</p>"
            + $"<form method=\"post\" action=\"/bank/return/{pay.Id}\"><input type=\"submit\" value=\"بازگشت\"></form></body></html>";
    }

    // Back to the site: the gateway's result fields, posted by the browser (a self-submitting form) or in the query.
    static (string, string, string) Return(string id, NameValueCollection form)
    {
        Pay pay;
        if (id == "azad")
        {
            // "#/pay/{id}/{amount}/{the callback, base64}", as the code sends the browser.
            var parts = (form["hash"] ?? "").Split('/');
            pay = parts.Length > 4 ? Find(parts[2]) : null;
            if (pay != null) pay.Callback = Encoding.UTF8.GetString(Convert.FromBase64String(parts[4]));
        }
        else
        {
            lock (Pays) pay = int.TryParse(id, out var n) && n > 0 && n <= Pays.Count ? Pays[n - 1] : null;
        }
        if (pay == null) return ("text/html; charset=utf-8", "<html><body><p>پرداخت یافت نشد</p></body></html>", null);
        bool paid = pay.Paid;
        var fields = pay.Bank switch
        {
            "mellat" => new[] { "RefId", pay.Token, "ResCode", paid ? "0" : "17", "SaleOrderId", pay.Order, "SaleReferenceId", pay.Ref },
            "saman" => new[] { "State", paid ? "OK" : "Canceled By User", "StateCode", paid ? "0" : "-1", "ResNum", pay.Order, "MID", pay.Extra, "RefNum", paid ? pay.Ref : "", "TRACENO", pay.Ref },
            "parsian" => new[] { "Token", pay.Token, "OrderId", pay.Order, "TerminalNo", "1", "RRN", paid ? pay.Ref : "0", "status", paid ? "0" : "-138", "HashCardNumber", "", "Amount", pay.Amount.ToString(), "TspToken", "" },
            "kiccc" => new[] { "token", pay.Token, "merchantId", pay.Extra, "resultCode", paid ? "100" : "110", "InvoiceNumber", pay.Order, "referenceId", pay.Ref },
            "pasargad" => new[] { "iN", pay.Order, "iD", pay.Extra, "tref", pay.Ref },
            "sepehr" => new[] { "tracenumber", pay.Ref, "invoiceid", pay.Order, "respcode", paid ? "0" : "-1", "digitalreceipt", pay.Token, "amount", pay.Amount.ToString(), "terminalid", pay.Extra, "rrn", pay.Ref },
            "melli" => new[] { "token", pay.Token, "ResCode", paid ? "0" : "-1", "OrderId", pay.Order },
            "payir" => new[] { "status", paid ? "1" : "0", "transId", pay.Token, "factorNumber", pay.Order },
            "zarin" => new[] { "Authority", pay.Token, "Status", paid ? "OK" : "NOK" },
            "azad" => new[] { "genCode", pay.Token, "Refcode", pay.Ref, "Icode", pay.Ref },
            _ => new[] { "au", pay.Token, "rs", paid ? "0" : "1" },
        };
        if (pay.Bank is "pasargad" or "zarin" or "azad")
        {
            var query = new StringBuilder(pay.Callback);
            for (var i = 0; i < fields.Length; i += 2)
                query.Append(i == 0 && !pay.Callback.Contains('?') ? '?' : '&').Append(fields[i]).Append('=').Append(HttpUtility.UrlEncode(fields[i + 1]));
            return (null, null, query.ToString());
        }
        var html = new StringBuilder($"<html><body onload=\"document.forms[0].submit()\"><form method=\"post\" action=\"{HttpUtility.HtmlAttributeEncode(pay.Callback)}\">");
        for (var i = 0; i < fields.Length; i += 2)
            html.Append($"<input type=\"hidden\" name=\"{fields[i]}\" value=\"{HttpUtility.HtmlAttributeEncode(fields[i + 1])}\">");
        return ("text/html; charset=utf-8", html.Append("<input type=\"submit\" value=\"ادامه\"></form></body></html>").ToString(), null);
    }

    // A SOAP call: the operation is the body's first element; the answer is "{operation}Response" in the operation's
    // namespace, its fields in the namespace the call put its parameters in (and their members in theirs).
    static string SoapCall(string path, string body)
    {
        var op = XDocument.Parse(body).Root.Elements().First(e => e.Name.LocalName == "Body").Elements().First();
        string name = op.Name.LocalName;
        XNamespace ns = op.Name.Namespace;
        XNamespace pns = op.Elements().FirstOrDefault()?.Name.Namespace ?? ns;
        XNamespace mns = op.Elements().Elements().FirstOrDefault()?.Name.Namespace ?? pns;
        string A(string arg) => op.Descendants().FirstOrDefault(e => e.Name.LocalName.Equals(arg, StringComparison.OrdinalIgnoreCase))?.Value;
        XElement R(params object[] content) => new XElement(ns + (name + "Response"), content);
        XElement P(string field, params object[] value) => new XElement(pns + field, value);
        XElement M(string field, object value) => new XElement(mns + field, value);
        Pay pay;
        XElement answer;
        switch (name)
        {
            // The terminal, user name and password that the call carries are never read, so no
            // payment request is refused. Mellat's service refuses calls whose credentials are
            // wrong.
            case "bpPayRequest":
                pay = Start("mellat", A("orderId"), A("amount"), A("callBackUrl"));
                answer = R(P("return", "0," + pay.Token));
                break;
            case "bpVerifyRequest":
            case "bpSettleRequest":
                pay = Find(A("saleReferenceId")) ?? FindOrder("mellat", A("saleOrderId"));
                answer = R(P("return", Paid(pay) ? "0" : "17"));
                break;
            case "SalePaymentRequest":
                pay = Start("parsian", A("OrderId"), A("Amount"), A("CallBackUrl"));
                answer = R(P(name + "Result", M("Token", pay.Token), M("Message", ""), M("Status", 0)));
                break;
            case "ConfirmPayment":
                pay = Find(A("Token"));
                answer = R(P(name + "Result", M("Status", Paid(pay) ? 0 : -1), M("CardNumberMasked", ""), M("Token", A("Token")), M("RRN", Paid(pay) ? pay.Ref : "0")));
                break;
            case "MakeToken":
                pay = Start("kiccc", A("invoiceNo"), A("amount"), A("revertURL"), A("merchantId"));
                // The site's own client reads a data contract (its namespace is its CLR namespace's).
                XNamespace dns = path.Contains("Saderat_GetToken") ? "http://schemas.datacontract.org/2004/07/Solmedex.Saderat_GetToken" : pns;
                answer = R(P(name + "Result", new XElement(dns + "result", 0), new XElement(dns + "token", pay.Token)));
                break;
            case "KicccPaymentsVerification":
            case "verifyRequest":
                pay = Find(A("token")) ?? Find(A("referenceNumber"));
                answer = name == "verifyRequest" ? new XElement(ns + "verifyResponse", Paid(pay) ? pay.Amount : -80)
                    : R(P(name + "Result", Paid(pay) ? pay.Amount : -80));
                break;
            case "verifyTransaction":
                // The site's client (rpc) reads the first part; the older site's (document) reads "result".
                pay = Find(op.Elements().FirstOrDefault()?.Value);
                answer = R(P(name + "Result", Paid(pay) ? pay.Amount : -1), P("result", Paid(pay) ? pay.Amount : -1));
                break;
            case "GetToken":
                pay = Start("sepehr", A("InvoiceId"), A("Amount"), A("CallbackUrl"), A("TerminalId"));
                answer = R(P(name + "Result", M("Accesstoken", pay.Token), M("Status", 0)));
                break;
            case "Advice":
                pay = Find(A("DigitalReceipt"));
                answer = R(P(name + "Result", M("Message", Paid(pay) ? "تراکنش تایید شد" : "تراکنش ناموفق"), M("ReturnId", Paid(pay) ? pay.Amount : -1), M("Status", Paid(pay) ? "OK" : "NOK")));
                break;
            case "PaymentRequest":
                pay = Start("zarin", "", A("Amount"), A("CallbackURL"));
                answer = R(P("Status", 100), P("Authority", pay.Token));
                break;
            case "PaymentVerification":
                pay = Find(A("Authority"));
                answer = R(P("Status", Paid(pay) ? 100 : -21), P("RefID", Paid(pay) ? pay.Ref : "0"));
                break;
            case "PinPaymentRequest":
                pay = Start("fenrera", A("orderId"), A("amount"), A("callbackUrl"));
                answer = R(P("authority", pay.Token), P("status", 0));
                break;
            case "PinPaymentEnquiry":
                answer = R(P("status", Paid(Find(A("authority"))) ? 0 : 1));
                break;
            // Any other operation is answered with a Result of 0, whatever its parameters.
            default:
                answer = R(P(name + "Result", 0));
                break;
        }
        return new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XElement(Soap + "Body", answer)).ToString(SaveOptions.DisableFormatting);
    }

    // A property's value, at the top or else the first one found inside.
    static string JsonValue(string json, string name) => JsonValue(JsonDocument.Parse(json).RootElement, name);

    static string JsonValue(JsonElement element, string name)
    {
        foreach (var property in element.EnumerateObject())
            if (property.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && property.Value.ValueKind != JsonValueKind.Object)
                return property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString() : property.Value.ToString();
        foreach (var property in element.EnumerateObject())
            if (property.Value.ValueKind == JsonValueKind.Object && JsonValue(property.Value, name) is string value)
                return value;
        return null;
    }
}
