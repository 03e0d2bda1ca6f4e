public partial class Students_MasterPage
{
    protected global::System.Web.UI.WebControls.Image Logo;
    protected global::System.Web.UI.WebControls.Label lblSchoolName;
    protected global::System.Web.UI.WebControls.Label lblStudent;
}
