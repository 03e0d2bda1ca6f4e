/// <summary>
/// Shows a teacher the classes they teach in a selected term, together with each class's weekly
/// times. Page_Load needs TeacherCode and SchoolID in session and, on first load only, checks page
/// access, fills ddlTerms, selects the current term and calls LoadTeacherClasses. Binding Repeater1
/// raises Repeater1_ItemDataBound for every class row, and each call runs its own query to fill
/// that row's nested Repeater2. Changing the term reloads the classes, and row commands redirect to
/// other teacher pages, passing the class code and ddlTerms.SelectedValue.
/// </summary>
public class Teachers_TeacherClasses : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    protected System.Web.UI.WebControls.Literal FailureText;
    protected System.Web.UI.WebControls.DropDownList ddlTerms;
    protected System.Web.UI.WebControls.Repeater Repeater1;
    protected System.Web.Profile.DefaultProfile Profile {
        get {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    protected ASP.global_asax ApplicationInstance {
        get {
            return ((ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
    
    /// <summary>
    /// The session check runs on every request, postbacks included. Postbacks then return early, so
    /// the term the user picked is not reset to the current term.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e) {
        if (((Session["TeacherCode"] == null) 
                    || (Session["SchoolID"] == null))) {
            Response.Redirect("~/Teachers/Login.aspx");
            return;
        }
        if (IsPostBack) {
            return;
        }
        // The Guid constructor throws FormatException if the stored value's text is not in Guid
        // form.
        System.Guid SchoolID = new System.Guid(Session["SchoolID"].ToString());
        // A false result sends the user to the access-denied page before any term or class data is
        // loaded.
        if ((tchr.TeacherAccessPage(SchoolID, 1) == false)) {
            Response.Redirect("~/Teachers/AccessDenied.aspx");
            return;
        }
        this.GetTerms(SchoolID);
        // If the school has no terms, nothing is selected and no classes are loaded, so Repeater1
        // stays empty.
        if ((this.ddlTerms.Items.Count > 0)) {
            // Session["SchoolID"] is unboxed straight to Guid here, while SchoolID above is parsed
            // from its string form, so this cast holds only if the session stores a Guid itself. If the
            // returned term code is not among the bound items, setting SelectedValue throws.
            int tcode = std.GetCurrentTermCode(((System.Guid)(Session["SchoolID"])));
            this.ddlTerms.SelectedValue = tcode.ToString();
            this.LoadTeacherClasses();
        }
    }
    
    /// <summary>
    /// Each item shows TermName and carries TermCode as its value, which is the string Page_Load
    /// compares against the current term code.
    /// </summary>
    protected void GetTerms(System.Guid schoolid) {
        this.ddlTerms.DataSource = std.GetTermList(schoolid);
        this.ddlTerms.DataTextField = "TermName";
        this.ddlTerms.DataValueField = "TermCode";
        this.ddlTerms.DataBind();
    }
    
    /// <summary>
    /// Calls the GetTeacherClasses stored procedure with ClassCode fixed at 0. A CommandTimeout of
    /// 0 lets the command wait without a time limit. Any error is written to FailureText instead of
    /// being thrown, so the page still renders with no class rows.
    /// </summary>
    public void LoadTeacherClasses() {
        string connString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection(connString);
        try {
            System.Data.SqlClient.SqlCommand sqlCmd = new System.Data.SqlClient.SqlCommand("GetTeacherClasses", sqlConn);
            sqlCmd.CommandType = System.Data.CommandType.StoredProcedure;
            sqlCmd.CommandTimeout = 0;
            sqlCmd.Parameters.AddWithValue("@TeacherCode", Session["TeacherCode"].ToString());
            sqlCmd.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);
            sqlCmd.Parameters.AddWithValue("@TermCode", this.ddlTerms.SelectedValue);
            sqlCmd.Parameters.AddWithValue("@ClassCode", 0);
            sqlConn.Open();
            System.Data.SqlClient.SqlDataReader classesReader = sqlCmd.ExecuteReader();
            this.Repeater1.DataSource = classesReader;
            // DataBind reads the open reader row by row and raises Repeater1_ItemDataBound for
            // each row, so a term with n classes runs n + 1 queries.
            this.Repeater1.DataBind();
            classesReader.Close();
        }
        catch (System.Data.SqlClient.SqlException SqlExc) {
            this.FailureText.Text = ("خطای پایگاه داده" + SqlExc.Message);
        }
        catch (System.Exception Exc) {
            this.FailureText.Text = Exc.Message;
        }
        finally {
            // Runs on success and on failure, so the connection is closed even when the reader was
            // never opened.
            sqlConn.Close();
        }
    }
    
    protected void Repeater1_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e) {
        System.Web.UI.WebControls.RepeaterItem item = e.Item;
        // Header, footer and separator items are skipped because only data rows hold lblClassCode
        // and Repeater2.
        if (((item.ItemType == System.Web.UI.WebControls.ListItemType.Item) 
                    || (item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem))) {
            System.Web.UI.WebControls.Repeater Repeater2 = ((System.Web.UI.WebControls.Repeater)(item.FindControl("Repeater2")));
            System.Web.UI.WebControls.Label lblClassCode = ((System.Web.UI.WebControls.Label)(item.FindControl("lblClassCode")));
            string connString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection(connString);
            try {
                System.Data.SqlClient.SqlCommand sqlCmd = new System.Data.SqlClient.SqlCommand("Select DayName,TimeName,RoomName From ClassTimesView  where (ClassCode=@ClassCode) And (SchoolID=@SchoolID) order by DayID", sqlConn);
                sqlCmd.CommandType = System.Data.CommandType.Text;
                sqlCmd.CommandTimeout = 0;
                // The class code comes from the label text rendered in the row and is sent as a
                // string.
                sqlCmd.Parameters.AddWithValue("@ClassCode", lblClassCode.Text);
                sqlCmd.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);
                sqlConn.Open();
                System.Data.SqlClient.SqlDataReader timesReader = sqlCmd.ExecuteReader();
                Repeater2.DataSource = timesReader;
                Repeater2.DataBind();
                timesReader.Close();
            }
            catch (System.Data.SqlClient.SqlException SqlExc) {
                // Each failing row overwrites FailureText, so only the last error stays visible.
                this.FailureText.Text = ("خطای پایگاه داده" + SqlExc.Message);
            }
            catch (System.Exception Exc) {
                this.FailureText.Text = Exc.Message;
            }
            finally {
                sqlConn.Close();
            }
        }
    }
    
    protected void Repeater1_ItemCommand(object source, System.Web.UI.WebControls.RepeaterCommandEventArgs e) {
        // Both "Sessions" and "Attend" open ClassSessions.aspx with the same query string. Any
        // other command name does nothing.
        if ((e.CommandName == "Sessions")) {
            Response.Redirect(("~/Teachers/ClassSessions.aspx?ClassCode=" + (e.CommandArgument.ToString() + ("&TermCode=" + this.ddlTerms.SelectedValue))));
        }
        else {
            if ((e.CommandName == "Attend")) {
                Response.Redirect(("~/Teachers/ClassSessions.aspx?ClassCode=" + (e.CommandArgument.ToString() + ("&TermCode=" + this.ddlTerms.SelectedValue))));
            }
            if ((e.CommandName == "Scores")) {
                Response.Redirect(("~/Teachers/StudentsScores.aspx?ClassCode=" + (e.CommandArgument.ToString() + ("&TermCode=" + this.ddlTerms.SelectedValue))));
            }
        }
    }
    
    protected void ddlTerms_SelectedIndexChanged(object sender, System.EventArgs e) {
        // SelectedIndex is -1 only when no term is selected, and in that case the class list is
        // left as it is.
        if ((this.ddlTerms.SelectedIndex > -1)) {
            this.LoadTeacherClasses();
        }
    }
    
    /// <summary>
    /// Helper objects created once for each page instance and used for term lookups and the access
    /// check.
    /// </summary>
    private Students std = new Students();
    
    private Teachers tchr = new Teachers();
    
    public Teachers_TeacherClasses() {
    }
}
