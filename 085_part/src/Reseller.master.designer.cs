public partial class Reseller_MasterPage
{
    protected global::System.Web.UI.WebControls.Label lblSchoolName;
}
