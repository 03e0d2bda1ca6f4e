/// <summary>
/// A company's money unit as MyWebSite.GetCompanyMoneyUnit gives it (0 riyal, 1 toman).
/// </summary>
public class CompanyProp
{
    public int MoneyUnit { get; set; }

    public static implicit operator CompanyProp(int moneyUnit)
    {
        return new CompanyProp { MoneyUnit = moneyUnit };
    }
}
