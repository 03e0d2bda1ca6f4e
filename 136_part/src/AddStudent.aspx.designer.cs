public partial class Reseller_AddStudent
{
    protected global::System.Web.UI.WebControls.DropDownList ddlHighGroups;
    protected global::System.Web.UI.WebControls.DropDownList ddlGroups;
    protected global::System.Web.UI.WebControls.TextBox txtNCode;
    protected global::System.Web.UI.WebControls.TextBox txtFName;
    protected global::System.Web.UI.WebControls.TextBox txtLName;
    protected global::System.Web.UI.WebControls.TextBox txtLFName;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator LFNameValidator;
    protected global::System.Web.UI.WebControls.TextBox txtLLName;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator LLNameValidator;
    protected global::System.Web.UI.WebControls.TextBox txtFatherName;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator FatherNameValidator;
    protected global::System.Web.UI.WebControls.TextBox txtShsh;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator ShshValidator;
    protected global::System.Web.UI.WebControls.TextBox txtBLocation;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator BLocationValidator;
    protected global::System.Web.UI.WebControls.DropDownList ddlSex;
    protected global::System.Web.UI.WebControls.TextBox txtTel;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator TelValidator;
    protected global::System.Web.UI.WebControls.TextBox txtMobil;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator MobilValidator;
    protected global::System.Web.UI.WebControls.TextBox txtEmail;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator EmailValidator1;
    protected global::System.Web.UI.WebControls.RegularExpressionValidator EmailValidator2;
    protected global::System.Web.UI.WebControls.TextBox txtAddress;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator AddressValidator;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl errBoxStdExist;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSuccess;
}
