/*
 * Shows one poll's answers for the students of one class assignment, one student per page.
 * Page_Load checks the session login and page access, then on the first request loads the
 * assignment, its question group and class details into ViewState. CalcStudentsCount stores the
 * student total, sets page 1 and calls GetStudents, which binds one student row and sets up the
 * pager. Paging_Click rebinds GetStudents with the chosen page. Binding cascades: each student
 * item binds the group's questions, and each question item loads either option votes or a text
 * answer for that student.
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

public partial class Admin_PollResultStudents : System.Web.UI.Page
{
    users usr = new users();
    protected MyDate mydate = new MyDate();
    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing username means no login, so the request goes to the login page, with the admin
        // default page as the return target.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }
        // LevelID comes from session as text and is converted before the access check against the
        // fixed value 503.
        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        if (!usr.UserAccessPage(LevelID, 503))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }

        // On postbacks the state is already in ViewState and the controls, so nothing is reloaded
        // here.
        if (IsPostBack)
            return;


        // These defaults keep the ViewState reads working when the ID is missing or no assignment
        // is found.
        ViewState["PollClassAssign_ID"] = 0;
        long PollClassAssign_ID = 0;

        ViewState["ClassCode"] = "0";
        ViewState["ClassTitle"] = "";
        ViewState["LevelName"] = "";
        ViewState["TeacherName"] = "";
        if (!string.IsNullOrEmpty(Request.QueryString["ID"]))
        {
            // A non-numeric ID makes long.Parse throw here, because this line has no catch around
            // it.
            PollClassAssign_ID = long.Parse(Request.QueryString["ID"]);
            ViewState["PollClassAssign_ID"] = PollClassAssign_ID;

            Por_PollClassAssign ClassAssign = Por_PollClassAssign.SelectPor_PollClassAssign(PollClassAssign_ID);
            // An ID above zero is taken to mean the assignment row exists; otherwise the defaults
            // set above stay in place.
            if (ClassAssign.PollClassAssign_ID > 0)
            {
                Por_QuestionGroup pog = Por_QuestionGroup.SelectPor_QuestionGroup(ClassAssign.PollClassAssign_Poll_Ref);
                ViewState["QuestionGroup_Name"] = pog.QuestionGroup_Name;
                ViewState["ClassCode"] = ClassAssign.PollClassAssign_Class_Ref;
                ViewState["QuestionGroup_ID"] = ClassAssign.PollClassAssign_Poll_Ref;
                // CalcStudentsCount depends on PollClassAssign_ID, which must already be stored in
                // ViewState as done above.
                SelectClass(ClassAssign.PollClassAssign_Class_Ref, ClassAssign.PollClassAssign_SchoolID.ToString());
                CalcStudentsCount();

            }
        
        }
        
    }
  
    /// <summary>
    /// Copies the title, level name and teacher from the first row of the SelectClass procedure
    /// into ViewState. Errors are swallowed, which leaves the empty defaults from Page_Load, and
    /// finally always closes the connection.
    /// </summary>
    private void SelectClass(int ClassCode, string SchoolID)
    {
        string ConnStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection Conn = new SqlConnection(ConnStr);

        SqlCommand Cmd = new SqlCommand("SelectClass", Conn);
        Cmd.CommandType = CommandType.StoredProcedure;
        // A timeout of 0 lets the procedure run without a time limit.
        Cmd.CommandTimeout = 0;
        Cmd.Parameters.AddWithValue("@ClassCode", ClassCode);
        Cmd.Parameters.AddWithValue("@SchoolID", SchoolID);
       
        try
        {
            Conn.Open();

            SqlDataReader reader = Cmd.ExecuteReader();
            if (reader.Read())
            {
                ViewState["ClassTitle"] = reader["ClassTitle"].ToString();
                ViewState["LevelName"] = reader["LevelName"].ToString();
                ViewState["TeacherName"] = reader["TeacherName"].ToString();
            }
            reader.Close();
        }
        catch
        {
        }
        finally
        {
            Conn.Close();
        }
    }

   

    /// <summary>
    /// If the count query returns no row or NULL, TotalRecords stays unset. Convert.ToInt32 of that
    /// null then gives 0 in GetStudents. Any exception's message is written straight into the
    /// response.
    /// </summary>
    protected void CalcStudentsCount()
    {
        
        try
        {
            String ConnStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection Conn = new SqlConnection(ConnStr);
            SqlCommand Cmd = new SqlCommand("SelectClassPollStudentsListCount", Conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@PollClassAssign_ID", ViewState["PollClassAssign_ID"]);

          
            Conn.Open();
            SqlDataReader reader = Cmd.ExecuteReader();
            if (reader.Read() && !reader.IsDBNull(0))
            {
                ViewState["TotalRecords"] = Convert.ToInt32(reader[0]);
            }
            reader.Close();

            // Every fresh count starts the view at page 1.
            ViewState["PageIndex"] = 1;
            GetStudents();

            // GetStudents opens its own connection, so this one only served the count query.
            Conn.Close();

        }
        catch (Exception ex)
        {
            Response.Write(ex.Message);
        }
    }


    protected void GetStudents()
    {
        String ConnStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection Conn = new SqlConnection(ConnStr);
        SqlCommand Cmd = new SqlCommand("SelectClassPollStudentsList", Conn);
        Cmd.CommandType = CommandType.StoredProcedure;
        Cmd.Parameters.AddWithValue("@PollClassAssign_ID", ViewState["PollClassAssign_ID"]);
        Cmd.Parameters.AddWithValue("@PageNo", ViewState["PageIndex"]);
        Cmd.Parameters.AddWithValue("@RowCount", 1);
      

        try
        {


            Conn.Open();
            SqlDataReader reader = Cmd.ExecuteReader();
            // DataBind fires rptrStudents_ItemDataBound for each row while this reader is open.
            // Those nested handlers query through their own connections.
            rptrStudents.DataSource = reader;
            rptrStudents.DataBind();
            reader.Close();
            Conn.Close();

            // The page size must match @RowCount above, or the pager's page count would not match
            // the rows returned.
            Paging1.PageSize = 1;
            Paging1.TotalRecord = Convert.ToInt32(ViewState["TotalRecords"]);
            Paging1.CurrentPage = Convert.ToInt32(ViewState["PageIndex"]);
            Paging1.DataLoad();

            

        }
        catch
        {

        }
    }


    protected void Paging_Click(object sender, CommandEventArgs e)
    {
        // The pager's command argument carries the target page number, which is stored so
        // GetStudents sends it as @PageNo.
        ViewState["PageIndex"] = Convert.ToInt32(e.CommandArgument);
        GetStudents();

    }
    /// <summary>
    /// Runs for each question row and skips header and footer items. It fills the nested rptrChild
    /// or lblAnswerText with this student's answer to the question.
    /// </summary>
    protected void rptrQuestions_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        RepeaterItem item = e.Item;
        if (item.ItemType == ListItemType.Item ||
            item.ItemType == ListItemType.AlternatingItem)
        {
            Repeater rptrChild = (Repeater)item.FindControl("rptrChild");

            Label lblAnswerText = (Label)item.FindControl("lblAnswerText");

            // The search climbs three parent levels from rptrChild, because hNCode sits outside
            // the question item, in the enclosing student item.
            HiddenField hNCode = (HiddenField)(rptrChild.Parent.Parent.Parent.FindControl("hNCode"));
            HiddenField hQuestion_ID = (HiddenField)item.FindControl("hQuestion_ID");
            HiddenField hQuestion_QuestionType = (HiddenField)item.FindControl("hQuestion_QuestionType");

            string ConnStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection Conn = new SqlConnection(ConnStr);
            try
            {


                    // Type "3" takes the text path, which shows the first column of the first row.
                    // Any other type binds the vote rows to rptrChild and hides the text label.
                    if (hQuestion_QuestionType.Value != "3")
                    {
                        lblAnswerText.Visible = false;
                        SqlCommand Cmd = new SqlCommand("SelectAllStudentQuestionOptionVote", Conn);
                        Cmd.CommandType = CommandType.StoredProcedure;
                        Cmd.Parameters.AddWithValue("@PollClassAssign_ID", ViewState["PollClassAssign_ID"]);
                        Cmd.Parameters.AddWithValue("@Question_ID", hQuestion_ID.Value);
                        Cmd.Parameters.AddWithValue("@NCode", hNCode.Value);

                        Conn.Open();

                        SqlDataReader reader = Cmd.ExecuteReader();
                        rptrChild.DataSource = reader;
                        rptrChild.DataBind();

                        reader.Close();
                    }
                    else
                    {
                        SqlCommand Cmd = new SqlCommand("SelectAllStudentQuestionOptionText", Conn);
                        Cmd.CommandType = CommandType.StoredProcedure;
                        Cmd.Parameters.AddWithValue("@PollClassAssign_ID", ViewState["PollClassAssign_ID"]);
                        Cmd.Parameters.AddWithValue("@Question_ID", hQuestion_ID.Value);
                        Cmd.Parameters.AddWithValue("@NCode", hNCode.Value);

                        Conn.Open();

                        SqlDataReader reader = Cmd.ExecuteReader();

                        // With no row, the label keeps its text and visibility from the markup.
                        if (reader.Read())
                        {
                            lblAnswerText.Text = reader[0].ToString();
                            lblAnswerText.Visible = true;
                        }
                        reader.Close();
                    }


                   
                
            }
            catch (SqlException)
            {
            }
            catch (Exception)
            {

            }
            finally
            {
                // Closing in finally releases the connection even when binding or parsing failed
                // and the error was swallowed.
                Conn.Close();
            }

        }
    }
    /// <summary>
    /// Runs for each student row and binds the question list of the group named in
    /// hQustionGroup_Ref. If the value does not parse or the query fails, the error is swallowed
    /// and the questions stay unbound.
    /// </summary>
    protected void rptrStudents_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        RepeaterItem item = e.Item;
        if (item.ItemType == ListItemType.Item ||
            item.ItemType == ListItemType.AlternatingItem)
        {
            Repeater rptrQuestions = (Repeater)item.FindControl("rptrQuestions");
        
            HiddenField hPollAnswer_ID = (HiddenField)item.FindControl("hPollAnswer_ID");
            HiddenField hQustionGroup_Ref = (HiddenField)item.FindControl("hQustionGroup_Ref");

            
            try
            {
                rptrQuestions.DataSource = Por_Question.SelectAllPor_Question(long.Parse(hQustionGroup_Ref.Value));
                rptrQuestions.DataBind();

            }
            catch (SqlException)
            {
            }
            catch (Exception)
            {

            }
        }
    }
}
