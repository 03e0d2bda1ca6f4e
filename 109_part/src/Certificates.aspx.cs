/*
 * Shows a signed-in student the certificates for each of their registrations. Page_Load checks the
 * student cookie and page access, then LoadRegisterLevels binds the outer repeater to
 * registrations that have certificates. For each bound row, Repeater1_ItemDataBound runs a second
 * query that fills a nested repeater, and GetFilePath turns a certificate file name into a
 * download link. NCode and SchoolID are copied from the cookie into ViewState on every request,
 * and the queries and the link builder read them from there.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web;


public partial class Students_Certificates : System.Web.UI.Page
{
    /// <summary>
    /// Used only for the page-permission check in Page_Load.
    /// </summary>
    private Students std = new Students();
    protected MyDate mdate = new MyDate();

    #region Load/DataBind
    protected void Page_Load(object sender, EventArgs e)
    {
        #region checking whether login is OK, registerd, and with permission
        // Each of these checks redirects to the login page. Response.Redirect ends the request by
        // default, so a later check runs only when the cookie and both values exist.
        if (Request.Cookies["StdCookie"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
        }
        if ((Request.Cookies["StdCookie"]["NCode"] == null) || (Request.Cookies["StdCookie"]["SchoolID"] == null))
        {
            Response.Redirect("~/Students/Login.aspx");
        }
        if ((Request.Cookies["StdCookie"]["NCode"].ToString() == "") || (Request.Cookies["StdCookie"]["SchoolID"].ToString() == ""))
        {
            Response.Redirect("~/Students/Login.aspx");
        }
        // These are copied before the postback return, so on postbacks the queries and GetFilePath
        // still find them in ViewState.
        ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
        ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();
        if (IsPostBack) { return; }
        #endregion
        // This throws FormatException if the cookie's SchoolID is not a GUID. It runs only on
        // first load, so the access check with 30 is not repeated on postbacks.
        Guid SchoolID = new System.Guid(ViewState["SchoolID"].ToString());
        if (!std.StudentAccessPage(SchoolID, 30))
        {
            Response.Redirect("~/Students/AccessDenied.aspx");
        }
        LoadRegisterLevels(ViewState["NCode"].ToString());
    }
    public void LoadRegisterLevels(string NCode)
    {
        string condb = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection cnn = new SqlConnection(condb);
        try
        {

            // CertificateCount > 0 drops registrations without certificates, and the rows are
            // listed by ClassCode in descending order.
            SqlCommand cmd = new SqlCommand("Select RegisterCode,Sent,ClassCode,TermName,LevelName,CertificateCount From RegisterReportView " +
                       " where (NCode=@NCode) And (SchoolID = @SchoolID) And (CertificateCount > 0) order by ClassCode Desc", cnn);

            cmd.CommandType = CommandType.Text;
            // A timeout of 0 lets the command wait without limit.
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

            cnn.Open();
            // The reader is bound directly, so the connection must stay open until DataBind
            // returns. Repeater1_ItemDataBound fires during this DataBind and opens its own
            // connection for each row.
            SqlDataReader myReader = cmd.ExecuteReader();
            Repeater1.DataSource = myReader; ;
            Repeater1.DataBind();
            myReader.Close();
        }
        catch (SqlException SQLEx)
        {
            // Errors are shown in FailureText rather than rethrown, and the finally block closes
            // the connection on every path.
            FailureText.Text = "خطای پایگاه داده" + SQLEx.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            cnn.Close();
        }

    }
    #endregion Load/DataBind
    #region functioning

    /// <summary>
    /// This returns fixed text when filename is empty. Otherwise it returns an anchor into a folder
    /// named after the school ID with its braces removed. For example, SchoolID {ab-12} and file
    /// c.pdf give ../Certificate/ab-12/c.pdf.
    /// </summary>
    protected string GetFilePath(string filename)
    {
        string ret = "ندارد";
        string ffolder = "../Certificate/" + ViewState["SchoolID"].ToString().Replace("{", "").Replace("}", "");
        string fpath = "";
        if (filename != "")
        {
            fpath = ffolder + "/" + filename;
            ret = "<a href=\"" + fpath + "\" target=\"_blank\" class=\"btn btn-success\" >دانلود</a>";
        }
        return ret;
    }
    #endregion Functioning
    #region Events
    protected void Repeater1_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        RepeaterItem item = e.Item;

        // Header, footer and separator items have no hidden field or nested repeater, so only data
        // rows run the query.
        if (item.ItemType == ListItemType.Item || item.ItemType == ListItemType.AlternatingItem)
        {
            Repeater sub_rpt = (Repeater)item.FindControl("rptrCertificate");
            HiddenField hRegisterCode = (HiddenField)item.FindControl("hRegisterCode");

            string condb = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection cnn = new SqlConnection(condb);
            try
            {
                string strsql = "SELECT RegisterCode, SchoolID, CertificateRegRel_ID, CertificateRegRel_FileName,  CertificateRegRel_Number, CertificateRegRel_Delivery, CertificateRegRel_DeliveryDate, CertificateRegRel_IssueDate, " +
                                " CertificateRegRel_Description, Certificate_FName, Certificate_LName " +
                                " FROM dbo.RegisterCertificateView " +
                                " where (RegisterCode=@RegisterCode) And (SchoolID=@SchoolID) ";
                SqlCommand cmd = new SqlCommand(strsql, cnn);

                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 0;
                // The register code comes from the current row's hidden field, so each nested list
                // holds only that registration's certificates within the student's school.
                cmd.Parameters.AddWithValue("@RegisterCode", hRegisterCode.Value);
                cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

                cnn.Open();
                SqlDataReader myReader = cmd.ExecuteReader();
                sub_rpt.DataSource = myReader;
                sub_rpt.DataBind();
                myReader.Close();
                    
                

            }
            catch (SqlException SQLEx)
            {
                FailureText.Text = "خطای پایگاه داده" + SQLEx.Message;
            }
            catch (Exception ex)
            {
                FailureText.Text = ex.Message;
            }
            finally
            {
                cnn.Close();
            }
        }
    }
    #endregion Events
}
