/*
 * Lets a logged-in teacher view and enter one class's exam scores per student, then saves them and
 * the per-student totals. Page_Load checks the session and page access, copies the class, term and
 * school keys into ViewState, and on first load binds the class summary, the exam list, one row
 * per student and the column header. Binding Repeater3 fires Repeater3_ItemDataBound once per
 * student, which loads that student's score cells; the SumInField flag in ViewState decides which
 * columns appear. The edit and register buttons switch between view mode and edit mode, and
 * btnReg_Click writes the edited cells through Insert_Scores or Update_Scores. Every database
 * method opens its own connection, closes it in finally, and writes any exception text to
 * FailureText instead of throwing.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

public partial class Teachers_StudentsScores : System.Web.UI.Page
{

    /// <summary>
    /// Used below only for GetMinScoreCode and GetSchlCodeBySchoolID when score rows are written.
    /// </summary>
    Students std=new Students();
    MyDate mdate=new MyDate();
    Teachers tchr=new Teachers();
    /// <summary>
    /// Set by Insert_Scores or Update_Scores when a write throws, and read once in btnReg_Click
    /// after all writes. A new page instance is built for each request, so it starts false on every
    /// postback.
    /// </summary>
    bool ScoreSaveFailed = false;
    

    protected void Page_Load(object sender, EventArgs e)
    {
        // Both keys are needed before anything else, because the Guid parse and every query below
        // use them.
        if (Session["TeacherCode"] == null || Session["SchoolID"] == null)
        {
            Response.Redirect("~/Teachers/Login.aspx");
            return;
        }

        // The school key is copied into ViewState as the raw session object, so later casts to
        // Guid rely on the session holding a Guid.
        Guid SchoolID = new Guid(Session["SchoolID"].ToString());
        ViewState["SchoolID"] = Session["SchoolID"];
        ViewState["TeacherCode"] = Session["TeacherCode"];

        // If the access check fails the request ends here, before any class data is read.
        if (!tchr.TeacherAccessPage(SchoolID, 4))
        {
            Response.Redirect("~/Teachers/AccessDenied.aspx");
        return;
        }

     

        // Hidden on every request, so a status message shows only on the request that sets it.
        lblMessage.Visible = false;

        // Postbacks rely on the keys and modes kept in ViewState and on the controls rebuilt from
        // view state, so no rebinding happens here.
        if (IsPostBack)
            return;

        // -1 means show all score columns (see GenerateHeader's SQL), and EditMode false means
        // btnReg_Click will refuse to save.
        ViewState["SumInField"] = -1;
        ViewState["EditMode"] = false;
        ViewState["StudentName"] = System.Web.Configuration.WebConfigurationManager.AppSettings["StudentName"];


    

        // An empty query value leaves the key unset, so the page then shows nothing but the empty
        // controls.
        if (Request.QueryString["ClassCode"] != null && Request.QueryString["ClassCode"] != "")
        {
            ViewState["ClassCode"] = Request.QueryString["ClassCode"];
        }

        if (Request.QueryString["TermCode"] != null && Request.QueryString["TermCode"] != "")
        {
            ViewState["TermCode"] = Request.QueryString["TermCode"];
        }

        if (ViewState["ClassCode"] != null && ViewState["TermCode"] != null)
        {
            LoadTeacherClasses();
            // GetTeacherClasses is filtered by this teacher, term and class, so an empty result
            // means the class is not one of this teacher's classes for the term.
            if (Repeater1.Items.Count == 0)
            {
                Response.Redirect("~/Teachers/AccessDenied.aspx");
                return;
            }
            // Order matters: GetExams sets ViewState["ExamCode"], which the per-student binding
            // and GenerateHeader read, and GenerateHeader needs Repeater3 bound first because it
            // looks inside Repeater3's first child control.
            GetExams();
            GetStuedntsInClass();
            GenerateHeader(-1);
        }

    }

/// <summary>
/// Binds the single class this teacher teaches in the chosen term to Repeater1. Each bound row
/// fires Repeater1_ItemDataBound, which adds that class's timetable.
/// </summary>
public void LoadTeacherClasses()
{
 
         string connectionstring = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionstring);

        try
        {

            SqlCommand myCommand = new SqlCommand("GetTeacherClasses", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandTimeout = 0;

            myCommand.Parameters.AddWithValue("@TeacherCode", ViewState["TeacherCode"].ToString());            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            myCommand.Parameters.AddWithValue("@TermCode", ViewState["TermCode"]);
            myCommand.Parameters.AddWithValue("@ClassCode", ViewState["ClassCode"]);
            myConnection.Open();

            // The reader is consumed by DataBind before Close, so the repeater holds rendered
            // items and not a live reader.
            SqlDataReader myReader = myCommand.ExecuteReader();
            Repeater1.DataSource = myReader;
            Repeater1.DataBind();
            myReader.Close();

        }
        catch (SqlException myException)
        {
         FailureText.Text = "خطای پایگاه داده"  + myException.Message;

        }
        catch (Exception myException)
        {
            FailureText.Text = myException.Message;
        }
        finally
        {
            myConnection.Close();
        }
    
}

public void GetStuedntsInClass()
{

        string connectionstring = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionstring);

        try
        {

            SqlCommand myCommand = new SqlCommand("GetStudentsInClassForScores", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            myCommand.Parameters.AddWithValue("@ClassCode", ViewState["ClassCode"]);
            myCommand.Parameters.AddWithValue("@NCode", "");
            myConnection.Open();

            SqlDataReader myReader = myCommand.ExecuteReader();
            Repeater3.DataSource = myReader;
            Repeater3.DataBind();
            myReader.Close();

        }
        catch (SqlException myException)
        {
                  FailureText.Text = "خطای پایگاه داده"  + myException.Message;
        }
        catch (Exception myException)
        {
            FailureText.Text = myException.Message;
        }
        finally
        {
            myConnection.Close();
        }
}




/// <summary>
/// Fills the nested Repeater2 of each class row with that class's day, time and room. It reads the
/// class code from the row's lblClassCode label.
/// </summary>
protected void Repeater1_ItemDataBound(Object sender, RepeaterItemEventArgs e)
{
    RepeaterItem item = e.Item;
    // Header and footer items lack Repeater2 and lblClassCode, so only data items are handled.
    if ((item.ItemType == ListItemType.Item) || (item.ItemType == ListItemType.AlternatingItem))
    {

        Repeater TimeList = (Repeater)item.FindControl("Repeater2");

        Label lblClassCode = (Label)item.FindControl("lblClassCode");

                string connectionstring = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionstring);

        try
        {

            SqlCommand myCommand = new SqlCommand("Select DayName,TimeName,RoomName From ClassTimesView  where (ClassCode=@ClassCode) And (SchoolID=@SchoolID) order by DayID", myConnection);
            myCommand.CommandType = CommandType.Text;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@ClassCode", lblClassCode.Text);
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            myConnection.Open();

            SqlDataReader myReader = myCommand.ExecuteReader();
            TimeList.DataSource = myReader;
            TimeList.DataBind();
            myReader.Close();

        }
        catch (SqlException myException)
        {
            FailureText.Text = "خطای پایگاه داده"  + myException.Message;
        }
        catch (Exception myException)
        {
            FailureText.Text = myException.Message;
        }
        finally
        {
            myConnection.Close();
        }
    }

}
/// <summary>
/// Both commands lead to the same sessions page, carrying the row's class code from the command
/// argument and the term from ViewState.
/// </summary>
protected void Repeater1_ItemCommand(Object source, RepeaterCommandEventArgs e)
{
    if (e.CommandName == "Sessions" || e.CommandName == "Attend")
    {
        Response.Redirect("~/Teachers/ClassSessions.aspx?ClassCode=" + e.CommandArgument.ToString() + "&TermCode=" + ViewState["TermCode"].ToString());
    }
}
/// <summary>
/// View mode: keeps the chosen exam, clears edit mode and shows all columns, including computed
/// ones, as plain values.
/// </summary>
protected void btnCreateList_Click(object sender, EventArgs e)
{
    // SelectedIndex is -1 only when the list has no items, and then the previous ExamCode stays in
    // use.
    if (ddlExams.SelectedIndex > -1)
    {
        ViewState["ExamCode"] = ddlExams.SelectedValue;
    }
    ViewState["EditMode"] = false;
    ViewState["SumInField"] = -1;
    GetStuedntsInClass();
    GenerateHeader(-1);
}
/// <summary>
/// Edit mode: loads and shows only columns whose SumInField is 0, the ones the teacher types in.
/// This must run before btnReg_Click will save.
/// </summary>
protected void btnEdit_Click(object sender, EventArgs e)
{
    if (ddlExams.SelectedIndex > -1)
    {
        ViewState["ExamCode"] = ddlExams.SelectedValue;
    }
    ViewState["EditMode"] = true;
    ViewState["SumInField"] = 0;
    GetStuedntsInClass();
    GenerateHeader(0);
}
/// <summary>
/// Saves the score grid. It first requires edit mode and a passing CheckScores. Then, for each
/// student, it writes each editable cell and the student's sum and average. Final scores are saved
/// only if no cell write failed, and after that the page returns to view mode.
/// </summary>
protected void btnReg_Click(object sender, EventArgs e)
{

    if (!Convert.ToBoolean(ViewState["EditMode"]))
    {

        lblMessage.Text = "ابتدا دکمه ویرایش نمرات را بزنید";
        lblMessage.ForeColor = System.Drawing.Color.Red;
        lblMessage.Visible = true;
        return;
    }

    // CheckScores marks cells over their maximum in red and also rejects text that does not parse,
    // so the conversions below meet only parseable text.
    if(!CheckScores())
    {
        lblMessage.Text = "سقف نمرات را رعایت نکرده اید لطفا نمرات قرمز رنگ را بررسی نمائید";
        lblMessage.ForeColor = System.Drawing.Color.Red;
        lblMessage.Visible = true;
        return;
    }

    double Score = -1;
    double TopOfScore = -1;
    double Sum=0;
    double Avg=0;
    int Nt = 0;

    // One iteration per student row; the nested rptrScores holds that student's score cells.
    foreach (RepeaterItem StdItem in Repeater3.Items)
    {
        HiddenField hiddenGroupID = (HiddenField)StdItem.FindControl("hiddenGroupID");
        HiddenField hiddenRegisterCode = (HiddenField)StdItem.FindControl("hiddenRegisterCode");

        // Totals restart for each student, so one student's sum never carries into the next.
        Avg = 0;
        Sum = 0;
        Nt = 0;
        Repeater rpt = (Repeater)StdItem.FindControl("rptrScores");

        if (rpt != null)
        {
            foreach (RepeaterItem item in rpt.Items)
            {

                HiddenField hiddenScoreCode = (HiddenField)item.FindControl("hiddenScoreCode");
                HiddenField hiddenScoreTypeCode = (HiddenField)item.FindControl("hiddenScoreTypeCode");
                HiddenField hiddenTopOfScore = (HiddenField)item.FindControl("hiddenTopOfScore");
                HiddenField hiddenCalcParam = (HiddenField)item.FindControl("hiddenCalcParam");
                HiddenField hiddenFormula = (HiddenField)item.FindControl("hiddenFormula");
                HiddenField hiddenSumInField = (HiddenField)item.FindControl("hiddenSumInField");
                TextBox txtScore = (TextBox)item.FindControl("txtScore");

                // An empty box counts as 0 and not as a missing score, so it still adds to Nt and
                // lowers the average.
                Score = 0;

                if (txtScore != null)
                {
                    // Only editable cells are parsed; for cells with SumInField other than 0,
                    // Score stays 0.
                    if (hiddenSumInField.Value == "0" && txtScore.Text.Trim() != "")
                    {
                        Score = Convert.ToDouble(txtScore.Text.Trim());
                    }
                }

                // A blank maximum keeps the value from the previous cell.
                if (hiddenTopOfScore.Value.Trim() != "")
                {
                    TopOfScore = Convert.ToDouble(hiddenTopOfScore.Value.Trim());
                }
 
                txtScore.ForeColor = System.Drawing.Color.Black;
                if (Score > TopOfScore)
                {
                    txtScore.ForeColor = System.Drawing.Color.Red;
                }

                // Example: cells 15, 18 and an empty one give Sum = 33 and Nt = 3.
                if (hiddenSumInField.Value == "0")
                {
                    Sum = Sum + Score;
                    Nt++;
                }
              


             // A ScoreCode of "0" means no stored row exists yet, so a new one is inserted;
             // otherwise the existing row is updated by its code.
             if (hiddenSumInField.Value == "0")
              {
                  if (hiddenScoreCode.Value == "0")
                  {
                      Insert_Scores(Convert.ToInt32(hiddenRegisterCode.Value), Score, Convert.ToInt32(hiddenGroupID.Value), Convert.ToInt32(hiddenScoreTypeCode.Value));
               }
                  else
                  {
                      Update_Scores(Convert.ToInt32(hiddenScoreCode.Value), Score);
                      
                  }

                 
              }

   

            }

            // Continuing the example: Avg = 33 / 3 = 11. When Sum is 0 or there are no editable
            // cells, Avg stays 0.
            if (Sum > 0 && Nt > 0)
            {
                Avg = Sum / Nt;
            }
 

            // Runs once per student with a score repeater, even when the student has no editable
            // cells, and then passes Sum 0 and Avg 0.
            SaveClacedScores(Convert.ToInt32(hiddenRegisterCode.Value),Sum,Avg,Convert.ToInt32(hiddenGroupID.Value));




        }





    }

    // On a failed write the page stays in edit mode with the typed values still in place, and
    // SaveFinalScores is skipped.
    if (ScoreSaveFailed)
    {
        lblMessage.Text = "خطا در ذخیره نمرات";
        lblMessage.ForeColor = System.Drawing.Color.Red;
        lblMessage.Visible = true;
        return;
    }

    // Reached only when every insert and update in this request succeeded.
    SaveFinalScores();

    lblMessage.Text = "نمرات با موفقیت ذخیره شد";
    lblMessage.ForeColor = System.Drawing.Color.Green;
    lblMessage.Visible = true;

    // Rebinding in view mode reloads the grid from the database, so the display shows what was
    // stored.
    ViewState["EditMode"] = false;
    ViewState["SumInField"] = -1;
    GetStuedntsInClass();
    GenerateHeader(-1);

}



/// <summary>
/// Inserts one score row for a student, exam, group and score type. Failures set ScoreSaveFailed
/// and are not rethrown.
/// </summary>
protected void Insert_Scores(int RegisterCode,double Score,int GroupID,int ScoreTypeCode)
{
    string connectionstring = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
    SqlConnection myConnection = new SqlConnection(connectionstring);
    try
    {
        Guid WebID = System.Guid.NewGuid();


     // The new key is one below the value GetMinScoreCode returns; for example, -5 gives -6.
     int ScoreCode = std.GetMinScoreCode();
     ScoreCode--;

    SqlCommand myCommand = new SqlCommand("Insert_Scores", myConnection);
    myCommand.CommandType = CommandType.StoredProcedure;
    myCommand.CommandTimeout = 0;

    myCommand.Parameters.AddWithValue("@ScoreCode", ScoreCode);
    myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
    myCommand.Parameters.AddWithValue("@SchlCode", std.GetSchlCodeBySchoolID((Guid)ViewState["SchoolID"]));
    myCommand.Parameters.AddWithValue("@RegisterCode", RegisterCode);
    myCommand.Parameters.AddWithValue("@ExamCode", ViewState["ExamCode"]);
    myCommand.Parameters.AddWithValue("@ScoreTypeCode", ScoreTypeCode);
    myCommand.Parameters.AddWithValue("@GroupID", GroupID);

    // A score of -1 is stored as NULL; any other value is stored as given.
    if (Score == -1)
    {
        myCommand.Parameters.AddWithValue("@Score", DBNull.Value);
    }
    else
    {
        myCommand.Parameters.AddWithValue("@Score", Score);
    }


    // The same @Sent value is passed by Update_Scores.
    myCommand.Parameters.AddWithValue("@Sent", 3);
    myCommand.Parameters.AddWithValue("@WebID", WebID);
   
        myConnection.Open();
        myCommand.ExecuteNonQuery();


    }
    catch (SqlException myException)
    {
        // Marks the whole save as failed, so btnReg_Click shows its error and skips the final
        // step.
        ScoreSaveFailed = true;
        FailureText.Text = "خطای پایگاه داده"  + myException.Message;
    }
    catch (Exception myException)
    {
        ScoreSaveFailed = true;
        FailureText.Text = myException.Message;
    }
    finally
    {
        myConnection.Close();
    }

}


/// <summary>
/// Updates the score of an existing row by its code, using the same -1-to-NULL rule and the same
/// failure flag as Insert_Scores.
/// </summary>
protected void Update_Scores(long ScoreCode,double Score)
{

    string connectionstring = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
    SqlConnection myConnection = new SqlConnection(connectionstring);

    try
    {

        SqlCommand myCommand = new SqlCommand("Update_Scores", myConnection);
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.CommandTimeout = 0;

        myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        myCommand.Parameters.AddWithValue("@ScoreCode", ScoreCode);
        if (Score == -1)
        {
            myCommand.Parameters.AddWithValue("@Score",DBNull.Value);

        }
        else
        {
            myCommand.Parameters.AddWithValue("@Score", Score);
        }

        myCommand.Parameters.AddWithValue("@Sent", 3);


        myConnection.Open();
        myCommand.ExecuteNonQuery();


    }
    catch (SqlException myException)
    {
        ScoreSaveFailed = true;
        FailureText.Text = "خطای پایگاه داده"  + myException.Message;
    }
    catch (Exception myException)
    {
        ScoreSaveFailed = true;
        FailureText.Text = myException.Message;
    }
    finally
    {
        myConnection.Close();
    }
}

/// <summary>
/// Fills ddlExams with the school's exams and takes the selected one as the current exam.
/// </summary>
protected void GetExams()
{
    string connectionstring = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
    SqlConnection myConnection = new SqlConnection(connectionstring);


    try
    {

        SqlCommand myCommand = new SqlCommand("GetExams", myConnection);
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.CommandTimeout = 0;
        myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

        myConnection.Open();

        SqlDataReader myReader = myCommand.ExecuteReader();
        ddlExams.DataSource = myReader;
        ddlExams.DataTextField = "ExamName";
        ddlExams.DataValueField = "ExamCode";
        ddlExams.DataBind();
        myReader.Close();



        // Right after binding, a non-empty DropDownList reports index 0, so the first exam becomes
        // the default. An empty list leaves ExamCode unset.
        if (ddlExams.SelectedIndex > -1)
        {
            ViewState["ExamCode"] = ddlExams.SelectedValue;
        }


    }
    catch (SqlException myException)
    {
        FailureText.Text = "خطای پایگاه داده"  + myException.Message;
    }
    catch (Exception myException)
    {
        FailureText.Text = myException.Message;
    }
    finally
    {
        myConnection.Close();
    }

}

/// <summary>
/// For each student row, loads that student's score cells for the current class and exam into the
/// nested rptrScores. It uses the row's hiddenRegisterCode value.
/// </summary>
protected void Repeater3_ItemDataBound(Object sender, RepeaterItemEventArgs e)
{
    RepeaterItem item = e.Item;
    if ((item.ItemType == ListItemType.Item) || (item.ItemType == ListItemType.AlternatingItem))
    {
   
        Repeater TimeList = (Repeater)item.FindControl("rptrScores");
        HiddenField hiddenStdCode = (HiddenField)item.FindControl("hiddenStdCode");
        HiddenField hiddenGroupID = (HiddenField)item.FindControl("hiddenGroupID");
        HiddenField hiddenRegisterCode = (HiddenField)item.FindControl("hiddenRegisterCode");
        string connectionstring = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionstring);

        try
        {

            SqlCommand myCommand = new SqlCommand("GetStudentScoresForTeacher", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@ClassCode", ViewState["ClassCode"]);
            myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            myCommand.Parameters.AddWithValue("@ExamCode", ViewState["ExamCode"]);
            myCommand.Parameters.AddWithValue("@RegisterCode", hiddenRegisterCode.Value);
            // Passes the current mode's column filter, so the cells line up with the header that
            // GenerateHeader binds using the same value.
            myCommand.Parameters.AddWithValue("@SumInField", ViewState["SumInField"]);
            myConnection.Open();

            SqlDataReader myReader = myCommand.ExecuteReader();
            TimeList.DataSource = myReader;
            TimeList.DataBind();
            myReader.Close();

        }
        catch (SqlException myException)
        {
            FailureText.Text = "خطای پایگاه داده"  + myException.Message;
        }
        catch (Exception myException)
        {
            FailureText.Text = myException.Message;
        }
        finally
        {
            myConnection.Close();
        }

    }
}



/// <summary>
/// Handles score-cell items, the ones holding hiddenSumInField and txtScore that btnReg_Click reads
/// from rptrScores.
/// </summary>
protected void myRepeater_ItemDataBound(Object sender, RepeaterItemEventArgs e)
{
    RepeaterItem item = e.Item;
    if ((item.ItemType == ListItemType.Item) || (item.ItemType == ListItemType.AlternatingItem))
    {

        HiddenField hiddenSumInField = (HiddenField)item.FindControl("hiddenSumInField");
        TextBox txtScore = (TextBox)item.FindControl("txtScore");

        // Cells flagged "1" are made read-only in the browser, so the teacher can edit only cells
        // flagged "0".
        if (hiddenSumInField.Value == "1")
        {
            txtScore.Attributes.Add("readonly","readonly");
        }
    }
}
/// <summary>
/// Binds the column titles of the current exam to rptrHeader, which lives in Repeater3's header. It
/// must run after Repeater3 is bound.
/// </summary>
protected void GenerateHeader(int SumInField)
{

    string connectionstring = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
    SqlConnection myConnection = new SqlConnection(connectionstring);

    try
    {

        // With -1 the first test is true, so every column is returned; with 0 or 1 only columns
        // with that SumInField are returned. Sorting by Ordering keeps the header in the same
        // order as the cells.
        SqlCommand myCommand = new SqlCommand("Select * from ExamScores Where ExamCode=@ExamCode And SchoolID=@SchoolID And (@SumInField=-1 or SumInField=@SumInField) Order by Ordering", myConnection);
        myCommand.CommandType = CommandType.Text;
        myCommand.CommandTimeout = 0;
        myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        myCommand.Parameters.AddWithValue("@ExamCode", ViewState["ExamCode"]);
        myCommand.Parameters.AddWithValue("@SumInField", SumInField);
        myConnection.Open();

        SqlDataReader myReader = myCommand.ExecuteReader();
        // Controls[0] is Repeater3's first item, the header. If Repeater3 has no child controls,
        // the index throws, and the general catch shows the message.
        Repeater rpt = (Repeater)Repeater3.Controls[0].FindControl("rptrHeader");
        if (rpt != null)
        {
            rpt.DataSource = myReader;
            rpt.DataBind();
        }
        myReader.Close();

    }
    catch (SqlException myException)
    {
        FailureText.Text = "خطای پایگاه داده"  + myException.Message;
    }
    catch (Exception myException)
    {
        FailureText.Text = myException.Message;
    }
    finally
    {
        myConnection.Close();
    }
}
/// <summary>
/// Turns a formula written with parameter names into numbers for one student, then has the database
/// evaluate it. Example: for "A1+B2", if A1 maps to a score code whose stored score is 15 and B2
/// maps to nothing, the text becomes "15+0".
/// </summary>
protected double GetFormulaValue(string Formula, int RegisterCode)
{

    double Result=0;
     double Value = 0;
     // Tries the names A0 to Y9 (letters up to but not including Z, digits 0 to 9), which makes
     // 250 lookups at most, each with its own query.
     for (char c = 'A'; c < 'Z'; c++)
     {
         for (int i = 0; i <= 9; i++)
         {
             string param = c.ToString() + i.ToString();
             if (Formula.IndexOf(param) > -1)
             {
                 int ScoreCode = GetScoreCode(param);
                 if (ScoreCode > 0)
                 {
                     Value = GetStudentScoreForFormula(RegisterCode, ScoreCode);
                 }
                 else
                 {
                     Value = 0;
                 }

                 // Replace changes every occurrence of the name at once, so each name is looked up
                 // only once.
                 Formula = Formula.Replace(param, Value.ToString());
             }
         }
     }

     // Evaluation is done by the GetFormulValue procedure through the overload below.
     Result = GetFormulaValue(Formula);

     return Result;
}

/// <summary>
/// Returns the ScoreCode of the current exam's column whose CalcParam equals param. It returns 0
/// when there is no match or on error, and GetFormulaValue then treats the name as 0.
/// </summary>
protected int GetScoreCode(string param)
{
    int Code=0;

    string connectionstring = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
    SqlConnection myConnection = new SqlConnection(connectionstring);

    try
    {

        SqlCommand myCommand = new SqlCommand("Select ScoreCode from ExamScores  Where (CalcParam=@param) And (SchoolID=@SchoolID) And (ExamCode=@ExamCode) ", myConnection);
        myCommand.CommandType = CommandType.Text;
        myCommand.CommandTimeout = 0;
        myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        myCommand.Parameters.AddWithValue("@param", param);
        myCommand.Parameters.AddWithValue("@ExamCode", ViewState["ExamCode"]);
       
        myConnection.Open();

        SqlDataReader myReader = myCommand.ExecuteReader();
        if (myReader.Read())
        {
           Code = Convert.ToInt32(myReader["ScoreCode"]);
        }
        myReader.Close();

    }
    catch (SqlException myException)
    {
        FailureText.Text = "خطای پایگاه داده"  + myException.Message;
    }
    catch (Exception myException)
    {
        FailureText.Text = myException.Message;
    }
    finally
    {
        myConnection.Close();
    }

    return Code;
}

/// <summary>
/// Runs the class-wide final step for the current exam. It returns true only when the procedure
/// reports at least one affected row.
/// </summary>
private bool SaveFinalScores()
{
    bool SaveOK = false;

    string connectionstring = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
    SqlConnection myConnection = new SqlConnection(connectionstring);

    try
    {

        SqlCommand myCommand = new SqlCommand("SaveFinalScores", myConnection);
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.CommandTimeout = 0;

        myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        myCommand.Parameters.AddWithValue("@ClassCode", ViewState["ClassCode"]);
        myCommand.Parameters.AddWithValue("@ExamCode", ViewState["ExamCode"]);


        myConnection.Open();
        if (myCommand.ExecuteNonQuery() > 0)
        {
            SaveOK = true;
        }



    }
    catch (SqlException myException)
    {
        FailureText.Text = "خطای پایگاه داده"  + myException.Message;
    }
    catch (Exception myException)
    {
        FailureText.Text = myException.Message;
    }
    finally
    {
        myConnection.Close();
    }

    return SaveOK;
}

/// <summary>
/// Reads one stored score for a student and score code in the current class and exam. It returns 0
/// when there is no row or on error.
/// </summary>
protected double GetStudentScoreForFormula(int RegisterCode,int ScoreTypeCode)
{

    double Result = 0;

    string connectionstring = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
    SqlConnection myConnection = new SqlConnection(connectionstring);


    try
    {

        SqlCommand myCommand = new SqlCommand("GetStudentScoreForFormula", myConnection);
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.CommandTimeout = 0;
        myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        myCommand.Parameters.AddWithValue("@ClassCode", ViewState["ClassCode"]);
        myCommand.Parameters.AddWithValue("@ExamCode", ViewState["ExamCode"]);
        myCommand.Parameters.AddWithValue("@RegisterCode", RegisterCode);
        myCommand.Parameters.AddWithValue("@ScoreTypeCode", ScoreTypeCode);

        myConnection.Open();

        SqlDataReader myReader = myCommand.ExecuteReader();
        if (myReader.Read())
        {
            // A NULL score cannot be converted to double, so the cast throws; the catch records
            // the message and the method returns 0.
            Result = Convert.ToDouble(myReader["Score"]);

        }
        myReader.Close();
    }
    catch (SqlException myException)
    {
        FailureText.Text = "خطای پایگاه داده"  + myException.Message;
    }
    catch (Exception myException)
    {
        FailureText.Text = myException.Message;
    }
    finally
    {
        myConnection.Close();
    }

    return Result;
}

/// <summary>
/// Sends the already-substituted formula text to the GetFormulValue procedure and returns its first
/// row's val column, or 0.
/// </summary>
protected double GetFormulaValue(string Formula)
{

    double Result = 0;
    string connectionstring = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
    SqlConnection myConnection = new SqlConnection(connectionstring);


    try
    {

        SqlCommand myCommand = new SqlCommand("GetFormulValue", myConnection);
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.CommandTimeout = 0;

        myCommand.Parameters.AddWithValue("@Param",Formula);


        myConnection.Open();

        SqlDataReader myReader = myCommand.ExecuteReader();
        if(myReader.Read())
        {
            Result = Convert.ToDouble(myReader["val"]);
     
        }
        myReader.Close();


    }
    catch (SqlException myException)
    {
        FailureText.Text = "خطای پایگاه داده"  + myException.Message;
    }
    catch (Exception myException)
    {
        FailureText.Text = myException.Message;
    }
    finally
    {
        myConnection.Close();
    }

    return Result;
}

/// <summary>
/// Checks every score cell, editable or read-only, against its maximum and colours each one black
/// or red. It returns false if any cell is over its maximum.
/// </summary>
protected bool CheckScores()
{
    bool CheckOK = true;

    double Score = -1;
    double TopOfScore = -1;


    foreach (RepeaterItem StdItem in Repeater3.Items)
    {
        HiddenField hiddenGroupID = (HiddenField)StdItem.FindControl("hiddenGroupID");
        HiddenField hiddenRegisterCode = (HiddenField)StdItem.FindControl("hiddenRegisterCode");


        Repeater rpt = (Repeater)StdItem.FindControl("rptrScores");

        if (rpt != null)
        {
            foreach (RepeaterItem item in rpt.Items)
            {

                HiddenField hiddenScoreCode = (HiddenField)item.FindControl("hiddenScoreCode");
                HiddenField hiddenScoreTypeCode = (HiddenField)item.FindControl("hiddenScoreTypeCode");
                HiddenField hiddenTopOfScore = (HiddenField)item.FindControl("hiddenTopOfScore");
                HiddenField hiddenCalcParam = (HiddenField)item.FindControl("hiddenCalcParam");
                HiddenField hiddenFormula = (HiddenField)item.FindControl("hiddenFormula");
                HiddenField hiddenSumInField = (HiddenField)item.FindControl("hiddenSumInField");
                TextBox txtScore = (TextBox)item.FindControl("txtScore");


                // An empty box becomes -1, which passes any maximum of -1 or more.
                Score = -1;
     
                if (txtScore != null)
                {
                    if (txtScore.Text.Trim() != "")
                    {
                        // Text that does not parse becomes double.MaxValue, which is above any
                        // finite maximum, so "abc" against 20 is marked red and fails the check.
                        if (!double.TryParse(txtScore.Text.Trim(), out Score))
                        {
                            Score = double.MaxValue;
                        }
                    }
                }

                // A blank maximum keeps the previous cell's value. Before any maximum is read the
                // bound is -1, so any typed score of 0 or more fails.
                if (hiddenTopOfScore.Value.Trim() != "")
                {
                    TopOfScore = Convert.ToDouble(hiddenTopOfScore.Value.Trim());
                }

                
                txtScore.ForeColor = System.Drawing.Color.Black;
                if (Score > TopOfScore)
                {
                    CheckOK=false;
                    txtScore.ForeColor = System.Drawing.Color.Red;
                }

          

            }
        }
 

    }

 


    return CheckOK;
}

/// <summary>
/// Stores one student's sum and average for the current class and exam. It reports failures only
/// through FailureText and does not set ScoreSaveFailed.
/// </summary>
protected void SaveClacedScores(int RegisterCode,double sum,double avg,int GroupID)
{


    string connectionstring = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
    SqlConnection myConnection = new SqlConnection(connectionstring);

    try
    {

        SqlCommand myCommand = new SqlCommand("SaveClacedScores", myConnection);
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.CommandTimeout = 0;

        myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        myCommand.Parameters.AddWithValue("@ClassCode", ViewState["ClassCode"]);
        myCommand.Parameters.AddWithValue("@ExamCode", ViewState["ExamCode"]);
        myCommand.Parameters.AddWithValue("@RegisterCode", RegisterCode);

        // A negative sum is stored as NULL. The average is always passed as given.
        if (sum < 0)
        {
            myCommand.Parameters.AddWithValue("@Sum", DBNull.Value);
        }
        else
        {
            myCommand.Parameters.AddWithValue("@Sum", sum);
        }

        myCommand.Parameters.AddWithValue("@Avg", avg);
        
       
        // The cast to Guid requires ViewState["SchoolID"] to hold a Guid object, just as in
        // Insert_Scores.
        myCommand.Parameters.AddWithValue("@SchlCode",std.GetSchlCodeBySchoolID((Guid)ViewState["SchoolID"]));
        myCommand.Parameters.AddWithValue("@GroupID",GroupID);

        myConnection.Open();

       myCommand.ExecuteNonQuery();

    }
    catch (SqlException myException)
    {
        FailureText.Text = "خطای پایگاه داده"  + myException.Message;
    }
    catch (Exception myException)
    {
        FailureText.Text = myException.Message;
    }
    finally
    {
        myConnection.Close();
    }
}

}
