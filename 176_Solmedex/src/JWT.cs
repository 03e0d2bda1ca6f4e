using System.Web;

/// <summary>
/// The branch user's ids, as the Solmedex cookie carries them.
/// </summary>
public class BranchJWT
{
    public long CompanyID { get; set; }
    public long UserID { get; set; }
    public long BranchID { get; set; }
}

public static class JWT
{
    /// <summary>Reads the ids from the request's Solmedex cookie; an id the cookie lacks stays 0.</summary>
    public static BranchJWT GetBranchToken(HttpRequestBase Request)
    {
        BranchJWT token = new BranchJWT();
        if (Request.Cookies[CookiesName.Solmedex()] != null)
        {
            HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies[CookiesName.Solmedex()]);
            if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                token.CompanyID = long.Parse(cookie["CompanyID"]);
            if (!string.IsNullOrEmpty(cookie["UserID"]))
                token.UserID = long.Parse(cookie["UserID"]);
            if (!string.IsNullOrEmpty(cookie["BranchID"]))
                token.BranchID = long.Parse(cookie["BranchID"]);
        }
        return token;
    }
}
