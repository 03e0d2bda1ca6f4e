/// <summary>
/// Names of the site's cookies.
/// </summary>
public static class CookiesName
{
    /// <summary>The encrypted cookie of the back-office user (CompanyID, BranchID, UserID, YearID...).</summary>
    public static string Solmedex()
    {
        return "Solmedex";
    }
}
