/*
 * Code-behind for an admin page where a signed-in user with page access edits one school's
 * registration settings and its related lists through SQL Server stored procedures. Page_Load
 * checks the session and access level, fills the school list from the user's branches, and loads
 * four parts for the first school: the settings row, the open terms, the terms offered for adding,
 * and the file types. Changing the school reloads those same four parts in the same order. The
 * save, add-term, delete-term and file-type buttons each call one procedure and, where they
 * rebind, refresh only their own list. Every database call opens and closes its own connection and
 * writes any error into a literal on the page instead of throwing.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

/// <summary>
/// The page keeps no state of its own between requests; the selected school in ddlSchool is the key
/// every handler reads back on postback.
/// </summary>
public class Admin_RegSettings : System.Web.UI.Page
{
    protected UpdateProgress UpdateProgress1;
    protected DropDownList ddlSchool;
    protected PersianDateControls.PersianDateTextBox pdBeginDate;
    protected PersianDateControls.PersianDateScriptManager PersianDateScriptManager;
    protected PersianDateControls.PersianDateTextBox pdEndDate;
    protected CheckBox chkPreReq;
    protected CheckBox chkOneRegister;
    protected CheckBox chkCheckClassProperty;
    protected CheckBox chkPassed;
    protected CheckBox chkSepSex;
    protected CheckBox chkActiveStdDiscount;
    protected CheckBox chkFreeSalary;
    protected CheckBox chkFileUpload;
    protected CheckBox chkForcedSentPicture;
    protected CheckBox chkForcedBuyStuff;
    protected Label txtSchoolID;
    protected Button btnReg;
    protected Label lblMessage;
    protected Literal FailureText;
    protected DropDownList ddlTerms;
    protected Button btnAddTerm;
    protected Repeater Repeater1;
    protected Literal Literal1;
    protected Repeater rptrFileTypes;
    protected UpdatePanel UpdatePanel1;

    /// <summary>
    /// Helper objects created per request: std supplies the term list for ddlTerms and usr answers
    /// the page-access check.
    /// </summary>
    Students std = new Students();
    users usr = new users();
    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing username sends the user to the login page with a return address, and return
        // stops any further loading on this request.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }
        // The level stored in session is passed with the fixed page code 4 to UserAccessPage, and
        // a false result redirects to the access-denied page.
        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        if (!usr.UserAccessPage(LevelID, 4))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }
        // Loading happens only on the first GET; postbacks rely on view state and the event
        // handlers to keep the controls filled.
        if (IsPostBack != true)
        {
            FillAccessSchools();
            // When FillAccessSchools returns no rows or fails, the list stays empty, SelectedIndex
            // stays -1, and none of the four loaders run.
            if (ddlSchool.Items.Count > 0)
                ddlSchool.SelectedIndex = 0;
            if (ddlSchool.SelectedIndex > -1)
            {
                // The selected value is parsed as a Guid, so each SchoolID coming from
                // SelectUserBranches must be in Guid form; the same raw string is shown in
                // txtSchoolID.
                Guid sid = new Guid(ddlSchool.SelectedValue);
                txtSchoolID.Text = ddlSchool.SelectedValue;
                GetSchoolSetting(sid);
                GetOpenTerms(sid);
                GetTerms(sid);
                LoadFileTypes();
            }
        }
    }




    protected void FillAccessSchools()
    {
        // The reader is bound directly to the dropdown, so the procedure must return columns named
        // SchoolID and SchoolName.
        string strConnection = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(strConnection);
        try
        {

            SqlCommand cmd = new SqlCommand("SelectUserBranches", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@username", Session["username"]);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataSource = dr;
            ddlSchool.DataBind();
            dr.Close();
        }
        catch (SqlException SQLexc)
        {
            // A database error leaves the list with whatever items it had and shows the message in
            // FailureText.
            FailureText.Text = "خطای پایگاه داده" + SQLexc.Message;
        }
        catch (Exception exc)
        {
            FailureText.Text = exc.Message;
        }
        finally
        {
            conn.Close();
        }

     
    }
    protected void GetSchoolSetting(Guid SchoolID)
    {

        string strConnection = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(strConnection);
        try
        {

            SqlCommand cmd = new SqlCommand("GetSchoolRegSettings", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@SchoolID", SchoolID);
            
            
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // Only the first row is read. If the school has no settings row, the date boxes are
            // cleared; the checkboxes keep their previous values.
            if (dr.Read())
            {

                // If a conversion fails, the catch below shows the error, and every control after
                // the failing column keeps its earlier value.
                DateTime BD = Convert.ToDateTime(dr["BeginDate"]);
                DateTime ED = Convert.ToDateTime(dr["EndDate"]);
                pdBeginDate.DateValue = BD;
                pdEndDate.DateValue = ED;
                chkPreReq.Checked = Convert.ToBoolean(dr["CheckPrerequisite"]);
                chkPassed.Checked = Convert.ToBoolean(dr["CheckPassed"]);
                chkSepSex.Checked = Convert.ToBoolean(dr["SepSex"]);
                chkFileUpload.Checked = Convert.ToBoolean(dr["FileUpload"]);
                chkActiveStdDiscount.Checked = Convert.ToBoolean(dr["ActiveStdDiscount"]);
                chkOneRegister.Checked = Convert.ToBoolean(dr["OneRegister"]);
                chkCheckClassProperty.Checked = Convert.ToBoolean(dr["CheckClassProperty"]);
                chkFreeSalary.Checked = Convert.ToBoolean(dr["FreeSalary"]);
                chkForcedSentPicture.Checked = Convert.ToBoolean(dr["ForcedSentPicture"]);   
                chkForcedBuyStuff.Checked = Convert.ToBoolean(dr["ForcedBuyStuff"]);  
            }
            else
            {
                pdBeginDate.Text = string.Empty;
                pdEndDate.Text = string.Empty;
            }
            dr.Close();
        }
        catch (SqlException SQLexc)
        {
            FailureText.Text = "خطای پایگاه داده:" + SQLexc.Message;
        }
        catch (Exception exc)
        {
            FailureText.Text = exc.Message;
        }
        finally
        {
            conn.Close();
        }

    }

    protected void GetOpenTerms(Guid SchoolID)
    {
        string strConnection = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(strConnection);
        try
        {

            SqlCommand cmd = new SqlCommand("GetOpenTerms", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@SchoolID", SchoolID);
            // RegORExam is 0 here and in Insert_OpenTerms, so the repeater lists the same kind of
            // open-term rows that the add button creates.
            cmd.Parameters.AddWithValue("@RegORExam", 0);

            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            Repeater1.DataSource = dr;
            Repeater1.DataBind();
            dr.Close();
        }
        catch (SqlException SQLexc)
        {
            FailureText.Text = "خطای پایگاه داده:" + SQLexc.Message;
        }
        catch (Exception exc)
        {
            FailureText.Text = exc.Message;
        }
        finally
        {
            conn.Close();
        }

    }
    /// <summary>
    /// Without a selected school nothing is saved and no message is shown.
    /// </summary>
    protected void btnReg_Click(object sender, EventArgs e)
    {
        if (ddlSchool.SelectedIndex == -1)
            return;
        Guid SchoolID = new Guid(ddlSchool.SelectedValue);
        string strConnection = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(strConnection);
        try
        {

            SqlCommand cmd = new SqlCommand("SaveRegSettings", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@SchoolID", SchoolID);
            // The dates are read from the Persian date controls' DateValue, which GetSchoolSetting
            // also fills, so saving right after a load writes back the stored dates unchanged.
            cmd.Parameters.AddWithValue("@BeginDate", pdBeginDate.DateValue);
            cmd.Parameters.AddWithValue("@EndDate", pdEndDate.DateValue);
            cmd.Parameters.AddWithValue("@CheckPrerequisite", chkPreReq.Checked);
            cmd.Parameters.AddWithValue("@CheckPassed", chkPassed.Checked);
            cmd.Parameters.AddWithValue("@SepSex", chkSepSex.Checked);
            // RegPercent and WaitPercent are not on this page, and every save sends them as 0.
            cmd.Parameters.AddWithValue("@RegPercent", 0);
            cmd.Parameters.AddWithValue("@WaitPercent", 0);
            cmd.Parameters.AddWithValue("@FileUpload", chkFileUpload.Checked);
            cmd.Parameters.AddWithValue("@ActiveStdDiscount", chkActiveStdDiscount.Checked);
            cmd.Parameters.AddWithValue("@OneRegister", chkOneRegister.Checked);
            cmd.Parameters.AddWithValue("@CheckClassProperty", chkCheckClassProperty.Checked);
            cmd.Parameters.AddWithValue("@FreeSalary", chkFreeSalary.Checked);
            cmd.Parameters.AddWithValue("@ForcedSentPicture", chkForcedSentPicture.Checked);
            cmd.Parameters.AddWithValue("@ForcedBuyStuff", chkForcedBuyStuff.Checked);
            conn.Open();
            // The green confirmation appears only when the procedure reports at least one affected
            // row; with zero rows the label is left as it was.
            if (cmd.ExecuteNonQuery() > 0)
            {
               
                lblMessage.ForeColor = System.Drawing.Color.Green;
                lblMessage.Visible = true;
                lblMessage.Text = "ذخیره شد";
            }
           
        }
        catch (SqlException SQLexc)
        {
            FailureText.Text = "خطای پایگاه داده" + SQLexc.Message;
        }
        catch (Exception exc)
        {
            FailureText.Text = exc.Message;
        }
        finally
        {
            conn.Close();
        }

    }
    /// <summary>
    /// This runs the same load sequence as the first page load, so the settings, open terms, term
    /// choices and file types all follow the new school.
    /// </summary>
    protected void ddlSchool_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlSchool.SelectedIndex > -1)
        {
            Guid sid = new Guid(ddlSchool.SelectedValue);
            txtSchoolID.Text = ddlSchool.SelectedValue;
            GetSchoolSetting(sid);
            GetOpenTerms(sid);
            GetTerms(sid);
            LoadFileTypes();
        }
    }


    /// <summary>
    /// The dropdown shows TermName, and TermCode is the value that btnAddTerm_Click sends to
    /// Insert_OpenTerms.
    /// </summary>
    protected void GetTerms(Guid schoolid)
    {
        ddlTerms.DataSource = std.GetTermList(schoolid);
        ddlTerms.DataTextField = "TermName";
        ddlTerms.DataValueField = "TermCode";
        ddlTerms.DataBind();
    }




    protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
    {

        // Only the delete command is handled; CommandArgument holds the row ID that the repeater
        // template binds for each open term.
        if (e.CommandName == "delete")
        {
            string strConnection = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection conn = new SqlConnection(strConnection);
            try
            {

                SqlCommand cmd = new SqlCommand("Delete_OpenTerms", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@ID", e.CommandArgument);
                conn.Open();
                cmd.ExecuteNonQuery();
                // After the delete the open-terms repeater is rebound for the current school, so
                // the removed row disappears in the same postback.
                if (ddlSchool.SelectedIndex > -1)
                {
                    Guid sid = new Guid(ddlSchool.SelectedValue);
                    GetOpenTerms(sid);
                }
               

            }
            catch (Exception exc)
            {
                // Every exception in this handler, database or not, is shown with the
                // database-error prefix.
                FailureText.Text = "خطای پایگاه داده:" + exc.Message;
            }
            conn.Close();
        }
    }
    protected void btnAddTerm_Click(object sender, EventArgs e)
    {

        // The guard checks only the term list, and the school is taken from
        // ddlSchool.SelectedValue, which must parse as a Guid.
        if (ddlTerms.SelectedIndex == -1)
            return;
        Guid SchoolID = new Guid(ddlSchool.SelectedValue);
        string strConnection = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(strConnection);
        try
        {

            SqlCommand cmd = new SqlCommand("Insert_OpenTerms", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@SchoolID", SchoolID);
           
            cmd.Parameters.AddWithValue("@TermCode", ddlTerms.SelectedValue);
            cmd.Parameters.AddWithValue("@RegORExam", 0);
           
            conn.Open();
            // The open terms are rebound only when the insert reports an affected row, so an
            // insert that changes nothing leaves the repeater as it was.
            if (cmd.ExecuteNonQuery() > 0 && ddlSchool.SelectedIndex > -1)
            {               

                GetOpenTerms(SchoolID);
            }

        }
        catch (SqlException SQLexc)
        {
            FailureText.Text = "خطای پایگاه داده:" + SQLexc.Message;
        }
        catch (Exception exc)
        {
            FailureText.Text = exc.Message;
        }
        finally
        {
            conn.Close();
        }

    }
    public void LoadFileTypes()
    {
        string strConnection = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(strConnection);
        try
        {
            SqlCommand cmd = new SqlCommand("GetFileTypes", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            // The school is passed as the raw dropdown string and not as a Guid, unlike the other
            // loaders.
            cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
            // A CommandTimeout of 0 lets this query run without a time limit.
            cmd.CommandTimeout = 0;
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            rptrFileTypes.DataSource = dr;
            rptrFileTypes.DataBind();
            dr.Close();
        }
        catch (SqlException SQLexc)
        {
            // File-type errors are written to Literal1 and not to FailureText, so they appear next
            // to the file-type list.
            Literal1.Text = "خطای پایگاه داده: " + SQLexc.Message;
        }
        catch (Exception exc)
        {
            Literal1.Text = exc.Message;
        }
        finally
        {
            conn.Close();
        }

    }


    protected void rptrFileTypes_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        // Only the Required command is handled; CommandArgument carries the file type ID bound in
        // the repeater item.
        if (e.CommandName == "Required")
        {
            string strConnection = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection conn = new SqlConnection(strConnection);
            try
            {

                SqlCommand cmd = new SqlCommand("SaveFileTypes", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
                cmd.Parameters.AddWithValue("@FileTypeID", e.CommandArgument);
                
                conn.Open();
           

                // SaveFileTypes receives only the school and file type, so whatever value it
                // stores for that pair is decided inside the procedure.
                cmd.ExecuteNonQuery();

                // The list is rebound after the save so that each row shows the stored state for
                // the current school.
                LoadFileTypes();

            }
            catch (Exception exc)
            {
                // Any failure here goes to Literal1 with the database-error prefix, whatever the
                // exception type.
                Literal1.Text = "خطای پایگاه داده:" + exc.Message;
            }
            conn.Close();
        }
    }
}
