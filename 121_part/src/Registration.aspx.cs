/*
 * Lets a logged-in reseller pick a class in which to register the student whose code comes in the
 * query string. The first load fills the term list and a chain of dropdowns (high group, group,
 * level group, level), each filtered by school, term and the reseller's customer id. Picking a
 * level counts the matching classes, resets to page one and binds one page into Repeater1, whose
 * rows each load their own class times into a nested repeater. ViewState carries SchoolID,
 * TermCode, GroupID, PageIndex and TotalRecords between postbacks, so the count has to be stored
 * before LoadClasses sets up the pager. Choosing a class either reports an existing registration
 * or redirects to RegSteps.aspx with the student and class codes.
 */
using System;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Text;

public partial class Reseller_Registration : System.Web.UI.Page
{
    protected MyDate mydate1 = new MyDate();
    int PageSize = 10;
    private Students std = new Students();
    private Reseller reseller = new Reseller();
    
    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs before anything else reads Customer_ID, which later handlers parse as an int for
        // the group lists.
        if (Session["Customer_ID"] == null)
        {
            Response.Redirect("~/Reseller/Login.aspx");
            return;
        }
        // On postbacks the dropdowns and ViewState keep their state, and rebinding here would wipe
        // the user's choice before the change handlers run.
        if (IsPostBack)
        {
            return;
        }
        if (!System.String.IsNullOrEmpty(Request.QueryString["NCode"]))
        {
            // Kept in ViewState because the name label, the duplicate check and the redirect all
            // read NCode from there.
            ViewState["NCode"] = Request.QueryString["NCode"];
        }

        lblStudent.Text = std.GetStudentFullName(ViewState["NCode"].ToString());

        Guid SchoolID;
        SchoolID = (Guid)(Session["SchoolID"]);
        // Stored in ViewState because the handlers read SchoolID from there, not from the session.
        ViewState["SchoolID"] = SchoolID;

        // Sets only ViewState["TermsCondition"]; it does not touch ddlTerms.
        GetSchoolTerms(SchoolID);
        ddlTerms.DataSource = std.GetTermList(SchoolID);
        ddlTerms.DataTextField = "TermName";
        ddlTerms.DataValueField = "TermCode";
        ddlTerms.DataBind();

        // Must be set before GetCurrentTermName, which reads CurrTermCode from ViewState.
        ViewState["CurrTermCode"] = std.GetCurrentTermCode(SchoolID);
        lblCurrTerm.Text = GetCurrentTermName();

        // Selects the current term if it is in the list, otherwise uses the first term; with no
        // terms at all, TermCode is 0.
        if (ddlTerms.Items.Count > 0)
        {
            if (ddlTerms.Items.FindByValue(ViewState["CurrTermCode"].ToString()) == null)
            {
                ViewState["TermCode"] = ddlTerms.Items[0].Value;
            }
            else
            {
                ddlTerms.SelectedValue = ViewState["CurrTermCode"].ToString();
                ViewState["TermCode"] = ViewState["CurrTermCode"];
            }
        }
        else
        {
            ViewState["TermCode"] = 0;
        }
       
        // Default group id, kept when no group is bound below.
        ViewState["GroupID"] = -1;

        ddlHighGrp.DataSource = reseller.GetHighGroupsList(SchoolID, int.Parse(Session["Customer_ID"].ToString()));
        ddlHighGrp.DataTextField = "HighGroupName";
        ddlHighGrp.DataValueField = "HighGroupID";
        ddlHighGrp.DataBind();

        // Each list is bound only when the list above it has items; right after DataBind the first
        // item is selected, so SelectedValue is the first high group.
        if (ddlHighGrp.Items.Count > 0)
        {
            ddlGroup.DataSource = reseller.GetGroupsList(SchoolID, Convert.ToInt32(ddlHighGrp.SelectedValue), int.Parse(Session["Customer_ID"].ToString()));
            ddlGroup.DataTextField = "GroupName";
            ddlGroup.DataValueField = "GroupID";
            ddlGroup.DataBind();
        }
        if (ddlGroup.Items.Count > 0)
        {

            ViewState["GroupID"] = ddlGroup.Items[0].Value;
            ddlLevelGroup.DataSource = std.GetLevelGroupsListForRegister(SchoolID, int.Parse(ddlHighGrp.SelectedValue), 0, Convert.ToInt32(ViewState["TermCode"]), false, false, Convert.ToInt32(ViewState["GroupID"]));
            ddlLevelGroup.DataTextField = "LevelGrpName";
            ddlLevelGroup.DataValueField = "LevelGrpID";
            ddlLevelGroup.DataBind();
        }
        if (ddlLevelGroup.Items.Count > 0)
        {
            int LevelGrpID = Convert.ToInt32(ddlLevelGroup.Items[0].Value);
            ddlLevel.DataSource = std.GetLevelsListForRegister(SchoolID, int.Parse(ddlHighGrp.SelectedValue), LevelGrpID, 0, Convert.ToInt32(ViewState["TermCode"]), Convert.ToInt32(ViewState["GroupID"]), false, false);
            ddlLevel.DataTextField = "LevelName";
            ddlLevel.DataValueField = "LevelID";
            ddlLevel.DataBind();
        }
        // Loads the first page of classes through the level handler, which counts the rows before
        // listing them.
        if ((ddlTerms.SelectedIndex > -1) && (ddlLevel.Items.Count > 0))
        {
            ViewState["TermCode"] = ddlTerms.SelectedValue;
            ddlLevel_SelectedIndexChanged(null, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Reads the first row's TermsText into ViewState, or stores a fixed default text when there is
    /// no row; errors go to FailureText, and the finally block closes the connection even when the
    /// reader fails.
    /// </summary>
    protected void GetSchoolTerms(Guid SchoolID)
    {
      
        string Cnstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(Cnstring);
        try
        {
            SqlCommand cmd = new SqlCommand("SelectSchoolTerms", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@SchoolID", SchoolID);
         
            conn.Open();
            SqlDataReader rd = cmd.ExecuteReader();
            if (rd.Read())
            {
                ViewState["TermsCondition"] = rd["TermsText"].ToString();
            }
            else
            {
                ViewState["TermsCondition"] = "شرایط ثبت نام";
            }
            rd.Close();
        }
        catch (SqlException se)
        {
            FailureText.Text = "خطای پایگاه داده: " + se.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;           
        }
        finally
        {
            conn.Close();
        }

    }
    /// <summary>
    /// Returns the name of the term in ViewState["CurrTermCode"], or an empty string when there is
    /// no row or any error occurs, since the catch swallows everything.
    /// </summary>
    public string GetCurrentTermName()
    {
        string ret = "";
        string Cnstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(Cnstring);
        SqlCommand cmd = new SqlCommand("GetCurrentTermName", conn);
        cmd.CommandType = CommandType.StoredProcedure;
        // A CommandTimeout of 0 makes the command wait without limit.
        cmd.CommandTimeout = 0;
        cmd.Parameters.AddWithValue("@TermCode", ViewState["CurrTermCode"]);
        cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            conn.Open();
            SqlDataReader rd = cmd.ExecuteReader();
            if (rd.Read())
            {
                ret = rd.GetString(0);
            }
            rd.Close();

        }
        catch
        {
        }
        finally
        {
            conn.Close();
        }


        return ret;
    }
    /// <summary>
    /// Binds one page of classes for the selected term, level and group. It returns without
    /// querying when there is no term selection or no level.
    /// </summary>
    public void LoadClasses()
    {
        errBox.Visible = false;
        System.Int32 LevelID = 0;

        if (ddlTerms.SelectedIndex > -1)
        {
            ViewState["TermCode"] = ddlTerms.SelectedValue;
        }
        else
        {
            return;
        }
        if (ddlLevel.Items.Count > 0)
        {
            LevelID = Convert.ToInt32(ddlLevel.SelectedValue);
        }
        else
        {
            return;
        }

        string Cnstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(Cnstring);
        try
        {
            SqlCommand cmd = new SqlCommand("GetClassesForRegisterationReseller", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 0;
            // PageIndex counts from 1, as set by the level handler and by Paging_Click.
            cmd.Parameters.AddWithValue("@PageNo", ViewState["PageIndex"]);
            cmd.Parameters.AddWithValue("@RowCount", PageSize);
            cmd.Parameters.AddWithValue("@TermCode", ViewState["TermCode"]);
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@LevelID", LevelID);
            // ClassType and SepSex use the same fixed values as the count query, so TotalRecords
            // matches the rows listed here.
            cmd.Parameters.AddWithValue("@ClassType", "");
            cmd.Parameters.AddWithValue("@SepSex", 1);
            cmd.Parameters.AddWithValue("@GroupID", ddlGroup.SelectedValue);
            conn.Open();
            SqlDataReader rd = cmd.ExecuteReader();
            // The reader is bound while the connection is still open, so DataBind must come before
            // rd.Close.
            Repeater1.DataSource = rd;
            Repeater1.DataBind();
            rd.Close();
            Paging1.PageSize = PageSize;
            // The pager takes TotalRecords and PageIndex from ViewState, which the level handler
            // or Paging_Click set before this runs.
            Paging1.TotalRecord = Convert.ToInt32(ViewState["TotalRecords"]);
            Paging1.CurrentPage = Convert.ToInt32(ViewState["PageIndex"]);
            Paging1.DataLoad();
        }
        catch (SqlException se)
        {
            FailureText.Text = "خطای پایگاه داده" + se.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            conn.Close();
        }
    }
    /// <summary>
    /// A term change rebuilds the level groups, the levels and the class list from scratch.
    /// </summary>
    protected void ddlTerms_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlTerms.SelectedIndex > -1)
        {
            ViewState["TermCode"] = ddlTerms.SelectedValue;
            GetLevelGroups();
        }
    }
  
    /// <summary>
    /// Rebinds levels for the chosen level group, passing 0 as the high-group argument, then loads
    /// classes for the first level, which is the one selected after DataBind.
    /// </summary>
    protected void ddlLevelGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlLevelGroup.SelectedIndex > -1)
        {
            System.Int32 LevelGrpID = Convert.ToInt32(ddlLevelGroup.SelectedValue);
            Guid SchoolID = Guid.Parse(ViewState["SchoolID"].ToString());

            ddlLevel.DataSource = std.GetLevelsListForRegister(SchoolID, 0, LevelGrpID, 0, Convert.ToInt32(ViewState["TermCode"]), Convert.ToInt32(ViewState["GroupID"]), false, false);
            ddlLevel.DataTextField = "LevelName";
            ddlLevel.DataValueField = "LevelID";
            ddlLevel.DataBind();

            if (ddlLevel.Items.Count > 0)
            {
                System.Int32 levelID = Convert.ToInt32(ddlLevel.Items[0].Value);
                ViewState["LevelName"] = ddlLevel.Items[0].Text;

                ddlLevel_SelectedIndexChanged(sender, e);
            }
        }
    }
    /// <summary>
    /// Counts the matching classes, goes back to page 1 and loads that page. Called directly with
    /// null sender by the loaders.
    /// </summary>
    protected void ddlLevel_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlLevel.SelectedIndex > -1)
        {
            System.Int32 LevelID = Convert.ToInt32(ddlLevel.SelectedValue);
            ViewState["LevelName"] = ddlLevel.SelectedItem.Text;

            SqlConnection cnn = new SqlConnection(
            WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("GetClassesForRegisterationCountReseller", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@TermCode", ViewState["TermCode"]);
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@levelID", LevelID);
            cmd.Parameters.AddWithValue("@ClassType", "");
            cmd.Parameters.AddWithValue("@SepSex", 1);
            cmd.Parameters.AddWithValue("@GroupID", ddlGroup.SelectedValue);

            try
            {
                cnn.Open();
                SqlDataReader rd = cmd.ExecuteReader();
                if (rd.Read())
                {
                    // TotalRecords changes only on a non-null count; if there is no row or the
                    // value is null, the previous total stays.
                    if (!rd.IsDBNull(0))
                    {
                        ViewState["TotalRecords"] = Convert.ToInt32(rd[0]);
                    }
                }
                rd.Close();
            }
            catch (Exception ex)
            {
                // Failures here are written into the response, not to FailureText.
                Response.Write(ex.Message);
            }
            finally
            {
                cnn.Close();
            }
            ViewState["PageIndex"] = 1;

            LoadClasses();
        }
    }
  
    /// <summary>
    /// The row's CommandArgument is the class code. It is stored before the check because
    /// isStudentRegisteredInClass reads ClassCode from ViewState.
    /// </summary>
    protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "SelectClass")
        {
            ViewState["ClassCode"] = e.CommandArgument;
            if (isStudentRegisteredInClass(ViewState["NCode"].ToString()))
            {

                lblMessage.Text = "قبلاً ثبت نام انجام شده است";
                errBox.Visible = true;
                errBox.Attributes["class"] = "alert alert-danger";
                return;
    
            }
          
            // Passing true ends the response, so nothing after this runs.
            Response.Redirect("RegSteps.aspx?NCode=" + ViewState["NCode"].ToString() + "&ClassCode=" + ViewState["ClassCode"].ToString(), true);           
        }
    }
    /// <summary>
    /// Only data rows (Item and AlternatingItem) hold Repeater2 and lblClassCode; header and footer
    /// rows are skipped.
    /// </summary>
    protected void Repeater1_ItemDataBound(Object sender, RepeaterItemEventArgs e)
    {
        RepeaterItem item = e.Item;
        if (item.ItemType == ListItemType.Item || item.ItemType == ListItemType.AlternatingItem)
        {

            Repeater rp = (Repeater)item.FindControl("Repeater2");

            Label lbl = (Label)item.FindControl("lblClassCode");

            string Cnstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection conn = new SqlConnection(Cnstring);
            try
            {
                // Takes the class code from the row's label text and lists its times ordered by
                // DayID, one query and connection per bound row.
                SqlCommand cmd = new SqlCommand("Select DayName,TimeName,RoomName From ClassTimesView  where (ClassCode=@ClassCode) And (SchoolID=@SchoolID) order by DayID", conn);
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 0;
                cmd.Parameters.AddWithValue("@ClassCode", lbl.Text);
                cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                conn.Open();
                SqlDataReader rd = cmd.ExecuteReader();
                rp.DataSource = rd;
                rp.DataBind();
                rd.Close();
            }
            catch (SqlException se)
            {
                FailureText.Text = "خطای پایگاه داده" + se.Message;
            }
            catch (Exception ex)
            {
                FailureText.Text = ex.Message;
            }
            finally
            {
                conn.Close();
            }



        }
    }

    #region Paging

    /// <summary>
    /// CommandArgument is the target page number; TotalRecords stays as last counted.
    /// </summary>
    protected void Paging_Click(object sender, CommandEventArgs e)
    {
        ViewState["PageIndex"] = Convert.ToInt32(e.CommandArgument);
        LoadClasses();
    }
    #endregion

    /// <summary>
    /// Rebinds level groups for the current high group, term and group, then the levels of the
    /// first level group, then reloads classes through the level handler.
    /// </summary>
    protected void GetLevelGroups()
    {
        Guid SchoolID = new Guid(ViewState["SchoolID"].ToString());

        ddlLevelGroup.DataSource = std.GetLevelGroupsListForRegister(SchoolID, int.Parse(ddlHighGrp.SelectedValue), 0, Convert.ToInt32(ViewState["TermCode"]), false, false, Convert.ToInt32(ViewState["GroupID"]));
        ddlLevelGroup.DataTextField = "LevelGrpName";
        ddlLevelGroup.DataValueField = "LevelGrpID";
        ddlLevelGroup.DataBind();
        if (ddlLevelGroup.Items.Count > 0)
        {
            int LevelGrpID = Convert.ToInt32(ddlLevelGroup.Items[0].Value);
            ddlLevel.DataSource = std.GetLevelsListForRegister(SchoolID, int.Parse(ddlHighGrp.SelectedValue), LevelGrpID, 0, Convert.ToInt32(ViewState["TermCode"]), Convert.ToInt32(ViewState["GroupID"]), false, false);
            ddlLevel.DataTextField = "LevelName";
            ddlLevel.DataValueField = "LevelID";
            ddlLevel.DataBind();
        }

        if ((ddlTerms.SelectedIndex > -1) && (ddlLevel.Items.Count > 0))
        {
            ViewState["TermCode"] = ddlTerms.SelectedValue;
            ddlLevel_SelectedIndexChanged(null, EventArgs.Empty);
        }
    }
    /// <summary>
    /// True when the procedure returns at least one row for the class, school and student; no row
    /// or any error gives false.
    /// </summary>
    private bool isStudentRegisteredInClass(string NCode)
    {
        bool ret = false;
        string Cnstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(Cnstring);
        SqlCommand cmd = new SqlCommand("IsStudentRegistered", conn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandTimeout = 0;
        cmd.Parameters.AddWithValue("@ClassCode", ViewState["ClassCode"]);
        cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        cmd.Parameters.AddWithValue("@NCode", NCode);
       
        try
        {
            conn.Open();
            SqlDataReader rd = cmd.ExecuteReader();
            if (rd.HasRows && rd.Read())
            {
               
                    ret = true;
                
            }
            rd.Close();

        }
        catch
        {
        }
        finally
        {
            conn.Close();
        }


        return ret;

    }
    /// <summary>
    /// A high-group change rebinds the groups; GroupID takes the first group only when one exists,
    /// then the lists below are rebuilt.
    /// </summary>
    protected void ddlHighGrp_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlHighGrp.SelectedValue != null)
        {
            Guid SchoolID = (Guid)ViewState["SchoolID"];
            ddlGroup.DataSource = reseller.GetGroupsList(SchoolID, Convert.ToInt32(ddlHighGrp.SelectedValue), int.Parse(Session["Customer_ID"].ToString()));
            ddlGroup.DataTextField = "GroupName";
            ddlGroup.DataValueField = "GroupID";
            ddlGroup.DataBind();
            if (ddlGroup.Items.Count > 0)
            {
                ViewState["GroupID"] = ddlGroup.Items[0].Value;

            }
            GetLevelGroups();

        }

    }
    /// <summary>
    /// Stores the chosen group in ViewState before GetLevelGroups, which reads GroupID from there.
    /// </summary>
    protected void ddlGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlGroup.SelectedIndex > -1)
        {
            ViewState["GroupID"] = ddlGroup.SelectedValue;
            GetLevelGroups();
        }
    }
}
