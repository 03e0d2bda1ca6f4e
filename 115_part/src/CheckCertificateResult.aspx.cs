/*
 * Looks up a student by national code or certificate number taken from the query string and binds
 * the student profile, the registered levels and each level's certificates to nested repeaters. On
 * the first request only, it resets the ViewState keys and then runs one lookup path for each
 * query-string value present. The certificate path first resolves the student's NCode and then
 * reuses the NCode profile binding. Binding Repeater2 raises Repeater2_ItemDataBound once per row,
 * and each call opens its own connection to fill that row's certificate repeater. Database
 * failures are swallowed, so a failed query just leaves its repeater empty.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

public partial class CheckCertificateResult : System.Web.UI.Page
{
    #region Var

    public string req = string.Empty;
    private Students std = new Students();
    public string CenterName = "";
    public string StudentName = "";
    protected MyDate mydate1 = new MyDate();
    public string Brand = "سامانه جامع شاهوار- <a href=\"http://www.SolmedexIMS.example\" class=\"register\" target=\"_blank\">SolmedexIMS.example </a>";
    #endregion

    #region PageLoad

    protected void Page_Load(object sender, EventArgs e)
    {
        // A postback returns here, so the lookups and settings reads run only on the initial
        // request and later requests rely on the values kept in ViewState.
        if (IsPostBack)
            return;

        ViewState["CenterName"] = "";
        ViewState["StudentName"] = "";
        ViewState["CenterAddress"] = "";
        ViewState["CenterPhones"] = "";
        ViewState["CenterLogo"] = "";
        ViewState["WebSite"] = "";
        // AppSettings returns null for a missing key, so Version may be stored as null.
        ViewState["Version"] = System.Web.Configuration.WebConfigurationManager.AppSettings["Version"];
        ViewState["req"] = "";
        if (!String.IsNullOrEmpty(Request.QueryString["ncode"]))
        {
            ViewState["NCode"] = Request.QueryString["ncode"];
            GetStudentInfoByNCode();
            LoadRegisterLevelsByNCode();
        }

         // This is not an else branch, so both blocks run when both parameters are given. The
         // certificate path runs second and overwrites ViewState["NCode"], Repeater1 and
         // Repeater2.
         if (!String.IsNullOrEmpty(Request.QueryString["certcode"]))
        {
            ViewState["CertCode"] = Request.QueryString["certcode"];
            GetStudentInfobyCertCode();
            LoadRegisterLevelsbyCertCode();
        }

        // Settings are read after the lookups. A read failure writes the exception message
        // straight into the response instead of stopping the page.
        try
        {
            ViewState["CenterName"] = System.Web.Configuration.WebConfigurationManager.AppSettings["CenterName"];
            ViewState["StudentName"] = System.Web.Configuration.WebConfigurationManager.AppSettings["StudentName"];
            ViewState["CenterAddress"] = System.Web.Configuration.WebConfigurationManager.AppSettings["CenterAddress"];
            ViewState["CenterPhones"] = System.Web.Configuration.WebConfigurationManager.AppSettings["CenterPhones"];
            ViewState["CenterLogo"] = System.Web.Configuration.WebConfigurationManager.AppSettings["CenterLogo"];
            ViewState["WebSite"] = System.Web.Configuration.WebConfigurationManager.AppSettings["WebSite"];
        }
        catch (Exception ae)
        {
            Response.Write(ae.Message);
        }
    }

    #endregion

    #region LoadRegisterLevelsbyCertCode
    /// <summary>
    /// Fills Repeater2 with the level rows linked to the certificate number in
    /// ViewState["CertCode"]. Each bound row then triggers Repeater2_ItemDataBound.
    /// </summary>
    private void LoadRegisterLevelsbyCertCode()
    {
        string conStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(conStr);

        try
        {
            SqlCommand cmd = new SqlCommand("Select RegisterCode,TermName,LevelName,CertificateCount,TotalScore,SchoolID From RegisterCertificateView  where (CertificateRegRel_Number=@CertCode) ", conn);
            cmd.CommandType = CommandType.Text;
            // A timeout of 0 lets the command wait without limit.
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@CertCode", this.ViewState["CertCode"]);
            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            Repeater2.DataSource = reader;
            // DataBind reads the reader to the end while the connection is open, so the reader can
            // only be closed after binding finishes.
            Repeater2.DataBind();
            reader.Close();
        }
        catch (SqlException)
        {
        }
        catch (Exception)
        {
        }
        finally
        {
            // Runs on success and after a swallowed exception, so the connection is closed on
            // every path.
            conn.Close();
        }
    }

    #endregion

    #region GetStudentInfobyCertCode
    /// <summary>
    /// دریافت اطلاعات دانش آموز با استفاده از شماره مدرک
    /// </summary>
    private void GetStudentInfobyCertCode()
    {
        string conStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(conStr);

        try
        {
            SqlCommand cmd = new SqlCommand("Select NCode,CertificateRegRel_Number From RegisterCertificateView  where (CertificateRegRel_Number=@CertCode)", conn);
            cmd.CommandType = CommandType.Text;
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@CertCode", this.ViewState["CertCode"]);
            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            // Only the first matching row is used. If nothing matches, NCode keeps its earlier
            // value and the profile is not bound here.
            if (reader.Read())
            {
                this.ViewState["NCode"] = reader["NCode"].ToString();
                // Opens a second, separate connection while this reader is still open. It rebinds
                // Repeater1 with the profile of the certificate's owner.
                GetStudentInfoByNCode();
                
            }
            reader.Close();
        }
        catch (SqlException)
        {
        }
        catch (Exception)
        {
        }
        finally
        {
            conn.Close();
        }
    }

    #endregion

    #region GetStudentInfoByNCode
    /// <summary>
    /// دریافت اطلاعات دانش آموز با استفاده از کد ملی
    /// </summary>
    protected void GetStudentInfoByNCode()
    {
        string conStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(conStr);

        try
        {
            // Top 1 means Repeater1 shows at most one profile, even if several rows share an
            // NCode.
            SqlCommand cmd = new SqlCommand("Select Top 1 * From StudentsProfile where (NCode=@NCode) ", conn);
            cmd.CommandType = CommandType.Text;
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@NCode", this.ViewState["NCode"]);
            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            Repeater1.DataSource = reader;
            Repeater1.DataBind();
            reader.Close();
        }
        catch (SqlException)
        {
        }
        catch (Exception)
        {
        }
        finally
        {
            conn.Close();
        }
    }

    #endregion

    #region LoadRegisterLevelsbyNCode

    /// <summary>
    /// Same level binding as the certificate path, but it selects every level for
    /// ViewState["NCode"] from a different view.
    /// </summary>
    public void LoadRegisterLevelsByNCode()
    {
        string conStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(conStr);

        try
        {
            // Rows are ordered by ClassCode from highest to lowest.
            SqlCommand cmd = new SqlCommand("Select RegisterCode,TermName,LevelName,CertificateCount,TotalScore,SchoolID From RegisterReportView  where (NCode=@NCode) order by ClassCode Desc", conn);
            cmd.CommandType = CommandType.Text;
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@NCode", this.ViewState["NCode"]);
            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            Repeater2.DataSource = reader;
            Repeater2.DataBind();
            reader.Close();
        }
        catch (SqlException)
        {
        }
        catch (Exception)
        {
        }
        finally
        {
            conn.Close();
        }
    }

    #endregion

    #region GetFilePath
    /// <summary>
    /// Builds the view-link HTML for a certificate file. Braces are stripped from SchoolID: "{A1}"
    /// with "x.pdf" gives "../Certificate/A1/x.pdf". An empty filename returns the fixed
    /// placeholder text instead of a link. A null SchoolID throws here.
    /// </summary>
    protected string GetFilePath(string filename, string SchoolID)
    {

        string res = "ندارد";
        string mainpath = "../Certificate/" + SchoolID.Replace("{", "").Replace("}", "");
        string path = "";
        // Only the empty string is tested, so a null filename still produces a link whose path
        // ends in "/".
        if (filename != "")
        {

            path = mainpath + "/" + filename;
            res = "<a href=\"" + path + "\" target=\"_blank\" class=\"btn btn-success\" >مشاهده</a>";


        }

        return res;

    }
    #endregion

    #region Repeater2_ItemDataBound

    protected void Repeater2_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {

        RepeaterItem item = e.Item;

        // Header, footer and separator items have no hidden fields or nested repeater, so only
        // data rows are queried.
        if (item.ItemType == ListItemType.Item ||
            item.ItemType == ListItemType.AlternatingItem)
        {

            // FindControl returns null if the template lacks a control. The later use of that
            // control then throws inside the try below and is swallowed, which leaves the row
            // without certificates.
            Repeater rptrCert = (Repeater)item.FindControl("rptrCertificate");
            HiddenField hRegisterCode = (HiddenField)item.FindControl("hRegisterCode");
            HiddenField hSchoolID = (HiddenField)item.FindControl("hSchoolID");
            string conStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection conn = new SqlConnection(conStr);

            try
            {

                // One query runs per bound row, matching both that row's register code and school
                // id.
                SqlCommand cmd = new SqlCommand("SELECT RegisterCode, SchoolID, CertificateRegRel_ID, CertificateRegRel_FileName,  CertificateRegRel_Number, CertificateRegRel_Delivery, CertificateRegRel_DeliveryDate, CertificateRegRel_IssueDate,  CertificateRegRel_Description, Certificate_FName, Certificate_LName  FROM dbo.RegisterCertificateView  where (RegisterCode=@RegisterCode) And (SchoolID=@SchoolID) ", conn);
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 0;
                cmd.Parameters.AddWithValue("@RegisterCode", hRegisterCode.Value);
                cmd.Parameters.AddWithValue("@SchoolID", hSchoolID.Value);
                conn.Open();
                SqlDataReader reader = cmd.ExecuteReader();
                rptrCert.DataSource = reader;
                rptrCert.DataBind();
                reader.Close();
            }
            catch (SqlException)
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                // The connection is closed for each row, including rows whose query failed.
                conn.Close();
            }  
        }

    }
    #endregion
}
