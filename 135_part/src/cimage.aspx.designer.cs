public partial class CImage
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
