/// <summary>
/// Admin_ChangeLogo class.
/// </summary>
public partial class Admin_ChangeLogo {
    
    /// <summary>
    /// Profile property.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile {
        get {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    /// <summary>
    /// ApplicationInstance property.
    /// </summary>
    protected global::ASP.global_asax ApplicationInstance {
        get {
            return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
    
    /// <summary>
    /// UpdateProgress1 control.
    /// </summary>
    protected global::System.Web.UI.UpdateProgress UpdateProgress1;
    
    /// <summary>
    /// ddlSchool control.
    /// </summary>
    protected global::System.Web.UI.WebControls.DropDownList ddlSchool;
    
    /// <summary>
    /// FileUpload1 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.FileUpload FileUpload1;
    
    /// <summary>
    /// btnReg control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button btnReg;
    
    /// <summary>
    /// lblMessage control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label lblMessage;
    
    /// <summary>
    /// FailureText control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Literal FailureText;
    
    /// <summary>
    /// Repeater1 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
    
    /// <summary>
    /// UpdatePanel1 control.
    /// </summary>
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;
}
