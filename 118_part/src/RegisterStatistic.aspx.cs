/*
 * Admin report of registration counts, nested as branch, then high group, then group. The first
 * load checks the session and page access, fills the branch list and puts an "all" placeholder in
 * each filter. Picking a branch reloads the other filter lists, and picking a high group reloads
 * the groups. The button runs SchoolRegisterCount into the outer repeater. Each outer row's
 * ItemDataBound runs HighGroupRegisterCount into rptrHGoups, and rptrHGoups_ItemDataBound runs
 * GroupRegisterCount into rptrGoups for each of its rows. All three queries share the dropdown
 * filters and date defaults. CalcRecordCount and FillData share the connection, command and reader
 * fields.
 */
using System;
using System.Web.UI.WebControls;

public class Admin_RegisterStatistic : System.Web.UI.Page, 
        System.Web.SessionState.IRequiresSessionState  {
    
    protected ASP.global_asax ApplicationInstance {
        get {
            return ((ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
    
    protected global::System.Web.UI.WebControls.Label Label21;
    
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl errBox2;
    
    protected global::System.Web.UI.UpdateProgress UpdateProgress1;
    
    protected global::System.Web.UI.WebControls.DropDownList ddlSchool;
    
    protected global::System.Web.UI.WebControls.DropDownList ddlHighGrp;
    
    protected global::System.Web.UI.WebControls.DropDownList ddlGroup;
    
    protected global::System.Web.UI.WebControls.DropDownList ddlTeachers;
    
    protected global::System.Web.UI.WebControls.DropDownList ddlTerms;
    
    protected global::System.Web.UI.WebControls.DropDownList ddlClassTypes;
    
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;
    
    /// <summary>
    /// When its text is empty, the report's start date defaults to tomorrow.
    /// </summary>
    protected global::PersianDateControls.PersianDateTextBox pdBeginDate;
    
    protected global::PersianDateControls.PersianDateScriptManager PersianDateScriptManager;
    
    /// <summary>
    /// When its text is empty, the end date also defaults to tomorrow.
    /// </summary>
    protected global::PersianDateControls.PersianDateTextBox pdEndDate;
    
    protected global::PersianDateControls.PersianDateScriptManager PersianDateScriptManager1;
    
    protected global::System.Web.UI.WebControls.Button btnReg;
    
    protected global::System.Web.UI.WebControls.Label lblMessage;
    
    /// <summary>
    /// Receives errors from the branch list and the two nested levels, while errors from the outer
    /// level go to the response.
    /// </summary>
    protected global::System.Web.UI.WebControls.Literal FailureText;
    
    /// <summary>
    /// Outer repeater with one row per branch; its item template holds rptrHGoups and the hidden
    /// field hSchoolID.
    /// </summary>
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
    
    protected new global::System.Web.Profile.DefaultProfile Profile {
        get {
            return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    /// <summary>
    /// Supplies the lists for the high group, group, term, teacher and class type filters.
    /// </summary>
    private Students std = new Students();
    private Teachers tchr = new Teachers();
    /// <summary>
    /// Checks the page access for the user's level.
    /// </summary>
    private users usr = new users();
    
    protected void Page_Load(object sender, EventArgs e)
    {
        // The session check must come first, since the LevelID conversion below needs the session
        // values that a signed-in user has.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }
        // LevelID is read through its string form; a missing value throws NullReferenceException,
        // and a non-numeric one throws FormatException.
        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        // Page access id 104 controls who may open this report; users whose level lacks it are
        // sent away before any data loads.
        if (!usr.UserAccessPage(LevelID, 104))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }

        // Dropdowns keep their items in view state, so they are filled only on the first request;
        // refilling on postback would reset the user's choices.
        if (IsPostBack) return;
        FillAccessSchools();
    }
    
    protected void FillAccessSchools()
    {
        string sConn = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        System.Data.SqlClient.SqlConnection oConn = new System.Data.SqlClient.SqlConnection(sConn);
        try
        {
            System.Data.SqlClient.SqlCommand oCmd = new System.Data.SqlClient.SqlCommand("SelectUserBranches", oConn);
            oCmd.CommandType = System.Data.CommandType.StoredProcedure;
            // Only branches returned for this username appear, so the report filter starts from
            // the user's own branches.
            oCmd.Parameters.AddWithValue("@username", Session["username"]);

            oConn.Open();
            // The list is bound straight from the open reader, which is closed once DataBind has
            // copied the items.
            System.Data.SqlClient.SqlDataReader dr = oCmd.ExecuteReader();

            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataSource = dr;
            ddlSchool.DataBind();
            dr.Close();
        }
        catch (System.Data.SqlClient.SqlException oErr)
        {
            FailureText.Text = "خطای پایگاه داده" + oErr.Message;
        }
        catch (Exception Err)
        {
            FailureText.Text = Err.Message;
        }
        finally
        {
            oConn.Close();
        }

        // The placeholder items are inserted after binding so they stay at index 0. Guid.Empty and
        // -1 are the "all" values passed to the stored procedures, and these items also appear if
        // the branch query fails.
        ddlSchool.Items.Insert(0, new System.Web.UI.WebControls.ListItem("شعب قابل دسترس شما", Guid.Empty.ToString()));
        // These lists hold only their placeholder until a branch is picked and
        // ddlSchool_SelectedIndexChanged fills them.
        ddlHighGrp.Items.Insert(0, new System.Web.UI.WebControls.ListItem("همه گروه ها", "-1"));
        ddlGroup.Items.Insert(0, new System.Web.UI.WebControls.ListItem("همه مقاطع", "-1"));
        ddlTerms.Items.Insert(0, new System.Web.UI.WebControls.ListItem("همه ترم ها", "-1"));
        ddlTeachers.Items.Insert(0, new System.Web.UI.WebControls.ListItem("همه اساتید", "-1"));
        ddlClassTypes.Items.Insert(0, new System.Web.UI.WebControls.ListItem("همه کلاس ها", "-1"));
    }
    protected void btnReg_Click(object sender, EventArgs e)
    {
        // The report is rebuilt from whatever the filters hold when the button is clicked;
        // changing a dropdown alone does not refresh it.
        CalcRecordCount();
    }
    protected void ddlSchool_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlSchool.SelectedValue != null)
        {
            // A branch value must parse as a Guid; the placeholder parses to Guid.Empty, so
            // picking it still reloads the lists below.
            Guid SchoolID = new System.Guid(ddlSchool.SelectedValue);

            //High Groups 
            ddlHighGrp.DataSource = std.GetHighGroupsList(SchoolID);
            ddlHighGrp.DataTextField = "HighGroupName";
            ddlHighGrp.DataValueField = "HighGroupID";
            // DataBind replaces every item, so the placeholder has to be inserted again after it.
            ddlHighGrp.DataBind();
            ddlHighGrp.Enabled = true;
            ddlHighGrp.Items.Insert(0, new System.Web.UI.WebControls.ListItem("همه گروه ها", "-1"));

            //Groups
            ddlGroup.DataSource = std.GetGroupsList(SchoolID, Convert.ToInt32(ddlHighGrp.SelectedValue));
            ddlGroup.DataTextField = "GroupName";
            ddlGroup.DataValueField = "GroupID";
            ddlGroup.DataBind();
            ddlGroup.Enabled = true;
            ddlGroup.Items.Insert(0, new System.Web.UI.WebControls.ListItem("همه مقاطع", "-1"));

            //Terms
            ddlTerms.DataSource = std.GetTermList(SchoolID);
            ddlTerms.DataTextField = "TermName";
            ddlTerms.DataValueField = "TermCode";
            ddlTerms.DataBind();
            ddlTerms.Enabled = true;
            ddlTerms.Items.Insert(0, new System.Web.UI.WebControls.ListItem("همه ترم ها", "-1"));

            //Teachers
            ddlTeachers.DataSource = std.GetTeachersList(SchoolID, "");
            ddlTeachers.DataTextField = "TeacherFullName";
            ddlTeachers.DataValueField = "TeacherCode";
            ddlTeachers.DataBind();
            ddlTeachers.Enabled = true;
            ddlTeachers.Items.Insert(0, new System.Web.UI.WebControls.ListItem("همه اساتید", "-1"));

            //Class Types
            ddlClassTypes.DataSource = std.GetClassTypes(SchoolID);
            ddlClassTypes.DataValueField = "ClassTypeID";
            ddlClassTypes.DataTextField = "ClassTypeName";
            ddlClassTypes.DataBind();
            ddlClassTypes.Enabled = true;
            ddlClassTypes.Items.Insert(0, new System.Web.UI.WebControls.ListItem("همه کلاس ها", "-1"));
        }
    }
    protected void ddlHighGrp_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlHighGrp.SelectedValue != null)
        {
            // The groups are reloaded for the branch still selected, using the high group just
            // picked, where "-1" stands for all.
            Guid SchoolID = new System.Guid(ddlSchool.SelectedValue);
            //Groups
            ddlGroup.DataSource = std.GetGroupsList(SchoolID, Convert.ToInt32(ddlHighGrp.SelectedValue));
            ddlGroup.DataTextField = "GroupName";
            ddlGroup.DataValueField = "GroupID";
            ddlGroup.DataBind();
            ddlGroup.Enabled = true;
            ddlGroup.Items.Insert(0, new System.Web.UI.WebControls.ListItem("همه مقاطع", "-1"));
        }
    }
    
    /// <summary>
    /// These fields carry the connection, command and reader from CalcRecordCount into FillData.
    /// Keeping the reader in a field lets the finally block close it if binding fails.
    /// </summary>
    private System.Data.SqlClient.SqlConnection Cnc;
    private System.Data.SqlClient.SqlCommand Cmd;
    private System.Data.SqlClient.SqlDataReader reader;
    /// <summary>
    /// Builds the top level of the report, one row per branch with its count. Any error is written
    /// to the response instead of FailureText.
    /// </summary>
    protected void CalcRecordCount()
    {
        try
        {
            // A new connection is opened on each click and closed before the method returns.
            Cnc = new System.Data.SqlClient.SqlConnection(System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            Cnc.Open();
            FillData();
            Cnc.Close();            
        }
        catch (Exception e)
        {
            // The message is written to the response ahead of the rendered page, and FailureText
            // is left unchanged.
            Response.Write(e.Message);
        }
        finally
        {
            // This close matters when DataBind throws, because FillData then never reaches its own
            // reader.Close.
            if (reader != null) reader.Close();
            if (Cnc != null) Cnc.Close();
        }
    }
    
    private void FillData() 
    {
        Cmd = new System.Data.SqlClient.SqlCommand("SchoolRegisterCount", Cnc);
        Cmd.CommandType = System.Data.CommandType.StoredProcedure;
        
        // The username is passed along so the procedure can limit results to the branches this
        // user may access, as SelectUserBranches does for the dropdown.
        Cmd.Parameters.AddWithValue("@username", Session["username"]);
        
        //--Filters        
        Cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
        // The filters go in as strings, either the "-1" placeholders or the selected ids, and
        // AddWithValue sends them as nvarchar.
        Cmd.Parameters.AddWithValue("@HighGroupID", ddlHighGrp.SelectedValue);
        Cmd.Parameters.AddWithValue("@GroupID", ddlGroup.SelectedValue);
        Cmd.Parameters.AddWithValue("@TermCode", ddlTerms.SelectedValue);
        Cmd.Parameters.AddWithValue("@TeacherCode", ddlTeachers.SelectedValue);
        Cmd.Parameters.AddWithValue("@ClassTypeID", ddlClassTypes.SelectedValue);

        // With both boxes empty, @FromDate and @ToDate are both tomorrow's date. With only the
        // start set, the range ends tomorrow.
        if (pdBeginDate.Text != "")
            Cmd.Parameters.AddWithValue("@FromDate", pdBeginDate.DateValue);
        else
            Cmd.Parameters.AddWithValue("@FromDate", DateTime.Now.Date.AddDays(1));

        if (pdEndDate.Text != "")
            Cmd.Parameters.AddWithValue("@ToDate", pdEndDate.DateValue);
        else
            Cmd.Parameters.AddWithValue("@ToDate", DateTime.Now.Date.AddDays(1));

        // CommandBehavior.CloseConnection ties Cnc to the reader, so closing the reader also
        // closes the connection; the later Cnc.Close and the one in CalcRecordCount are then
        // no-ops on an already closed connection.
        reader = Cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
        // DataBind raises Repeater1_ItemDataBound for each branch row while this reader still
        // holds Cnc. Each nested query therefore opens its own connection, since a SqlConnection
        // cannot run a second reader while one is open unless multiple active result sets are
        // enabled.
        Repeater1.DataSource = reader;
        Repeater1.DataBind();

        reader.Close();
        Cnc.Close();

    }
    
    protected void Repeater1_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {

        // Runs for every branch row of the outer repeater. Header, footer and separator rows carry
        // no hSchoolID, so only Item and AlternatingItem rows are filled with per-group counts.
        RepeaterItem item = e.Item;
        if (item.ItemType == ListItemType.Item ||

                item.ItemType == ListItemType.AlternatingItem)
        {
            // FindControl returns null if the template lacks these IDs. Reading hSchoolID.Value
            // would then throw, and the general catch below would put that error in FailureText.
            Repeater rptrHGoups = (Repeater)item.FindControl("rptrHGoups");
            HiddenField hSchoolID = (HiddenField)item.FindControl("hSchoolID");
            string sConn = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            System.Data.SqlClient.SqlConnection oConn = new System.Data.SqlClient.SqlConnection(sConn);
            try
            {
                System.Data.SqlClient.SqlCommand oCmd = new System.Data.SqlClient.SqlCommand("HighGroupRegisterCount", oConn);
                oCmd.CommandType = System.Data.CommandType.StoredProcedure;
                // CommandTimeout of 0 removes the limit, so this query may run as long as the
                // server takes; it runs once per branch row while the outer reader is still open.
                oCmd.CommandTimeout = 0;

                //--Filters        
                oCmd.Parameters.AddWithValue("@SchoolID", hSchoolID.Value);
                // The branch comes from this row's hidden field rather than ddlSchool, so the "all
                // branches" placeholder still yields per-branch rows. The other filters come from
                // the dropdowns.
                oCmd.Parameters.AddWithValue("@HighGroupID", ddlHighGrp.SelectedValue);
                oCmd.Parameters.AddWithValue("@GroupID", ddlGroup.SelectedValue);
                oCmd.Parameters.AddWithValue("@TermCode", ddlTerms.SelectedValue);
                oCmd.Parameters.AddWithValue("@TeacherCode", ddlTeachers.SelectedValue);
                oCmd.Parameters.AddWithValue("@ClassTypeID", ddlClassTypes.SelectedValue);
                // These date defaults repeat the ones in FillData and the group level, so all
                // three must change together or the levels will count different ranges.
                if (pdBeginDate.Text != "")
                    oCmd.Parameters.AddWithValue("@FromDate", pdBeginDate.DateValue);
                else
                    oCmd.Parameters.AddWithValue("@FromDate", DateTime.Now.Date.AddDays(1));

                if (pdEndDate.Text != "")
                    oCmd.Parameters.AddWithValue("@ToDate", pdEndDate.DateValue);
                else
                    oCmd.Parameters.AddWithValue("@ToDate", DateTime.Now.Date.AddDays(1));
                
                
                // This connection stays open while rptrHGoups binds, including any group-level
                // query made for each of its rows.
                oConn.Open();
                System.Data.SqlClient.SqlDataReader dr = oCmd.ExecuteReader();
                rptrHGoups.DataSource = dr;
                rptrHGoups.DataBind();
                dr.Close();
            }
            catch (System.Data.SqlClient.SqlException oErr)
            {
                // Each failing row overwrites FailureText, so only the last error shown remains.
                FailureText.Text = "خطای پایگاه داده" + oErr.Message;
            }
            catch (Exception Err)
            {
                FailureText.Text = Err.Message;
            }
            finally
            {
                oConn.Close();
            }

        }
    }
    /// <summary>
    /// Fills the third level for one high-group row. It uses the row's own branch and high group
    /// ids together with the same dropdown and date filters.
    /// </summary>
    protected void rptrHGoups_ItemDataBound(Object sender, RepeaterItemEventArgs e)
    {
        RepeaterItem item = e.Item;
        if (item.ItemType == ListItemType.Item ||
                                         item.ItemType == ListItemType.AlternatingItem)
        {
            Repeater rptrGoups = (Repeater)item.FindControl("rptrGoups");
            // This template names its branch field hSchoolID2, not hSchoolID, so both IDs must
            // match the markup.
            HiddenField hSchoolID = (HiddenField)item.FindControl("hSchoolID2");
            HiddenField hID = (HiddenField)item.FindControl("hID");
            string sConn = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            System.Data.SqlClient.SqlConnection oConn = new System.Data.SqlClient.SqlConnection(sConn);
            try
            {
                System.Data.SqlClient.SqlCommand oCmd = new System.Data.SqlClient.SqlCommand("GroupRegisterCount", oConn);
                oCmd.CommandType = System.Data.CommandType.StoredProcedure;
                oCmd.CommandTimeout = 0;
                //--Filters        
                oCmd.Parameters.AddWithValue("@SchoolID", hSchoolID.Value);
                // The high group comes from this row's hidden field, narrowing the level counts to
                // the group shown above them; the remaining filters still come from the dropdowns.
                oCmd.Parameters.AddWithValue("@HighGroupID", hID.Value);
                // GroupID still comes from the dropdown, so picking a group narrows every high
                // group's counts to that group.
                oCmd.Parameters.AddWithValue("@GroupID", ddlGroup.SelectedValue);
                oCmd.Parameters.AddWithValue("@TermCode", ddlTerms.SelectedValue);
                oCmd.Parameters.AddWithValue("@TeacherCode", ddlTeachers.SelectedValue);
                oCmd.Parameters.AddWithValue("@ClassTypeID", ddlClassTypes.SelectedValue);
                if (pdBeginDate.Text != "")
                    oCmd.Parameters.AddWithValue("@FromDate", pdBeginDate.DateValue);
                else
                    oCmd.Parameters.AddWithValue("@FromDate", DateTime.Now.Date.AddDays(1));

                if (pdEndDate.Text != "")
                    oCmd.Parameters.AddWithValue("@ToDate", pdEndDate.DateValue);
                else
                    oCmd.Parameters.AddWithValue("@ToDate", DateTime.Now.Date.AddDays(1));

                // Each high-group row opens and closes its own connection, so a report with many
                // rows makes one query per row at this level.
                oConn.Open();
                System.Data.SqlClient.SqlDataReader dr = oCmd.ExecuteReader();
                rptrGoups.DataSource = dr;
                rptrGoups.DataBind();
                dr.Close();
            }
            catch (System.Data.SqlClient.SqlException oErr)
            {
                FailureText.Text = "خطای پایگاه داده" + oErr.Message;
            }
            catch (Exception Err)
            {
                FailureText.Text = Err.Message;
            }
            finally
            {
                oConn.Close();
            }

        }
    }
    
    
    
}
