/// <summary>
/// Pairs a BranchCustomer in Data with a CustomerDebtDemand. Both are created non-null by the
/// constructor.
/// </summary>
public class StudentModel
{
    public StudentModel()
    {
        Data = new QuameTia.BranchCustomer();
        DebtDemand = new QuameTia.CustomerDebtDemand();
    }

    public QuameTia.BranchCustomer Data { get; set; }

    public QuameTia.CustomerDebtDemand DebtDemand { get; set; }
}
