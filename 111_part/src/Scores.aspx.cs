/*
 * Shows a signed-in student's class registrations and, for a chosen registration, its exam list,
 * per-exam scores, a score chart and report-card links. Page_Load checks the StdCookie values,
 * copies NCode and SchoolID into ViewState and checks page access before anything else runs. Every
 * later query reads those ViewState values rather than the cookie. A GetScores command from
 * Repeater1 stores RegisterCode and PassStatus in ViewState, fills ddlExams and then loads scores;
 * ddlExams_SelectedIndexChanged relies on those stored values to reload the scores for another
 * exam. Each query opens its own connection and writes failures into a label instead of throwing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using System.Data.Sql;
using System.Web.Security;   

public partial class Students_Scores : System.Web.UI.Page
{

    /// <summary>
    /// Used only for the page-access check in Page_Load; a new instance is created with each page
    /// request.
    /// </summary>
    Students std = new Students();
    

    
    protected void Page_Load(object sender, EventArgs e)
    {
       
       
       
       // The guard has three stages: a missing cookie, missing keys, then empty values each
       // redirect to the login page, and return stops the rest of Page_Load.
       if (Request.Cookies["StdCookie"] == null) { Response.Redirect("~/Students/Login.aspx"); return; }
       else { if (Request.Cookies["StdCookie"]["NCode"] == null || Request.Cookies["StdCookie"]["SchoolID"] == null) { Response.Redirect("~/Students/Login.aspx"); return; } }
       if (Request.Cookies["StdCookie"]["NCode"].ToString() == "" || Request.Cookies["StdCookie"]["SchoolID"].ToString() == "") { Response.Redirect("~/Students/Login.aspx"); return; }
       
       

       // Copied to ViewState so that postback handlers and helper methods all read the same NCode
       // and SchoolID pair captured on this request.
       ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
       ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();
       
       // SchoolID must be a GUID string; a malformed value makes the Guid constructor throw here,
       // before any query runs.
       Guid guidSchoolID = new Guid(ViewState["SchoolID"].ToString());
       // Access code 10 is checked on every request, postbacks included.
       if (std.StudentAccessPage(guidSchoolID, 10) == false) { Response.Redirect("~/Students/AccessDenied.aspx"); return; }

       
        
        // Registrations are bound only on the first load. On postbacks Repeater1 rebuilds its
        // items from view state, so ItemCommand can still find lblClassCode and hideStatus in the
        // clicked item.
        if (!Page.IsPostBack)
        {
            LoadRegisterLevels(ViewState["NCode"].ToString());
        }


       // Only the exact value "1" shows a link, so a missing key or any other value hides it; the
       // settings are read on every request.
       string ReportCardPath = System.Web.Configuration.WebConfigurationManager.AppSettings["RepCardFa"];
       string ReportCardPathEn = System.Web.Configuration.WebConfigurationManager.AppSettings["RepCardEn"];
                
       if (ReportCardPath=="1") HyperLink1.Visible = true; else HyperLink1.Visible = false;
       if (ReportCardPathEn=="1") HyperLink2.Visible = true; else HyperLink2.Visible = false;

    }

    /// <summary>
    /// Binds Repeater1 to the student's registrations, newest RegisterCode first. The NCode
    /// argument is not used: the query parameters come from ViewState, so Page_Load must set them
    /// first.
    /// </summary>
    public void LoadRegisterLevels(string NCode)
    {

        
        string constr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(constr);
        try
        {
            SqlCommand cmd = new SqlCommand("Select * From RegisterReportView  where (NCode=@NCode) And (SchoolID=@SchoolID) order by RegisterCode Desc", conn);
            cmd.CommandType = CommandType.Text;

            cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

            conn.Open();

            SqlDataReader dr = cmd.ExecuteReader();
            // The repeater binds straight from the open reader, so DataBind must finish before
            // dr.Close and before the finally block closes the connection.
            Repeater1.DataSource = dr;
            Repeater1.DataBind();
            dr.Close();
           
        }
        catch (SqlException ex)
        {
            // Database errors get a fixed prefix; either way Repeater1 stays unbound and the page
            // still renders.
            FailureText.Text = "خطای پایگاه داده" + ex.Message;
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
    /// Order for GetScores: a possible poll popup with an early exit; otherwise remember the
    /// registration, then fill the exams, the class header, the scores, the chart and the print
    /// links.
    /// </summary>
    protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "GetScores")
        {

           Label lblClassCode= (Label)e.Item.FindControl("lblClassCode");
           if (lblClassCode!=null)
           {
               // If the poll count returned for this student and class (ClassCode parsed from the
               // label) is above zero, a startup script calls selectClassPoll and the scores are
               // not loaded. int.Parse throws if the label text is not an integer.
               if (StudentPoll.SelectStudentsClassPollCount(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), null, true, false, int.Parse(lblClassCode.Text))>0)
               {

                   System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "Pop", "selectClassPoll(" + lblClassCode.Text + ",'" + ViewState["SchoolID"].ToString() + "');", true);
                   return;
               }
           }



            // PassStatus defaults to "1" when the row has no hideStatus field. It is kept in
            // ViewState with RegisterCode because ddlExams_SelectedIndexChanged builds its links
            // from both.
            ViewState["PassStatus"] = "1";
            ViewState["RegisterCode"] = Convert.ToInt32(e.CommandArgument);
            HiddenField hStatus =(HiddenField) e.Item.FindControl("hideStatus");
            if (hStatus != null) ViewState["PassStatus"]  = hStatus.Value;
            // Exams are bound before the scores query because @ExamCode and the chart read
            // ddlExams after rebinding. With exams present, the first one is selected; with none,
            // SelectedIndex is -1.
            GetStudentExams(Convert.ToInt32(e.CommandArgument));
            lblClassName.Text = GetClassInfo(Convert.ToInt32(e.CommandArgument));

            string constr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection conn = new SqlConnection(constr);
            try
            {
                SqlCommand cmd = new SqlCommand("GetStudentScores2", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                // A timeout of 0 lets the stored procedure run without a time limit.
                cmd.CommandTimeout = 0;
                cmd.Parameters.AddWithValue("@RegisterCode", Convert.ToInt32(e.CommandArgument));
                cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

                // With an empty exam list the procedure receives ExamCode 0; otherwise it receives
                // the selected ExamCode string.
                if (ddlExams.SelectedIndex==-1) cmd.Parameters.AddWithValue("@ExamCode", 0); else  cmd.Parameters.AddWithValue("@ExamCode", ddlExams.SelectedValue);

                conn.Open();

                SqlDataReader dr = cmd.ExecuteReader();
                Repeater2.DataSource = dr;
                Repeater2.DataBind();
                dr.Close();

                // The chart is drawn only when an exam is selected; an empty SelectedValue would
                // not convert to an int.
                if (ddlExams.SelectedValue != "") PrepareChart(Convert.ToInt32(e.CommandArgument), Convert.ToInt32(ddlExams.SelectedValue));

                // The query string carries the exam code, the pass status and the registration
                // code; with no exam, ECode is empty.
                HyperLink1.NavigateUrl = "~/Students/PrintCard.aspx?ECode=" + ddlExams.SelectedValue + "&st=" + ViewState["PassStatus"].ToString() + "&clsCode=" + ViewState["RegisterCode"].ToString();
                HyperLink2.NavigateUrl = "~/Students/PrintCardEn.aspx?ECode=" + ddlExams.SelectedValue + "&clsCode=" + ViewState["RegisterCode"].ToString() + "&st=" + ViewState["PassStatus"].ToString();


                string ReportCardPathEn = System.Web.Configuration.WebConfigurationManager.AppSettings["RepCardEnCustom"];

                // When RepCardEnCustom is "1", HyperLink2 is redirected to the custom English card
                // page, replacing the URL set just above.
                if (ReportCardPathEn == "1") HyperLink2.NavigateUrl = "~/Students/CustomRepCardEn.aspx?ECode=" + ddlExams.SelectedValue + "&clsCode=" + ViewState["RegisterCode"].ToString() + "&st=" + ViewState["PassStatus"].ToString(); 
                
 
            }
            catch (SqlException ex)
            {
                Literal1.Text = "خطای پایگاه داده" + ex.Message;
            }
            catch (Exception ex)
            {
                Literal1.Text = ex.Message;
            }
            finally
            {
                conn.Close();
            }



            
            // Focus goes to the first visible report-card link, HyperLink1 before HyperLink2.
            if (HyperLink1.Visible) HyperLink1.Focus();
            else if (HyperLink2.Visible) HyperLink2.Focus(); 

        }
       
    }

    /// <summary>
    /// Builds the header text for lblClassName: code, term, level and teacher, separated by runs of
    /// non-breaking spaces. It returns an empty string when no row matches this NCode, SchoolID and
    /// RegisterCode, or on error, in which case Literal1 gets the message.
    /// </summary>
    public string GetClassInfo(Int32 RegisterCode)
    {
        string ClassInfo = "";

        string constr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(constr);
        try
        {
            SqlCommand cmd = new SqlCommand("Select ClassCode,TermName,LevelName,TeacherFullName From RegisterReportView  where (NCode=@NCode) And (SchoolID=@SchoolID) and (RegisterCode=@RegisterCode)", conn);
            cmd.CommandType = CommandType.Text;
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);


            conn.Open();

            SqlDataReader dr = cmd.ExecuteReader();
            // Only the first row is read; the filter on RegisterCode narrows the result to one
            // registration.
            if (dr.Read())
            {
               ClassInfo= "کد: " + dr["ClassCode"].ToString();
               ClassInfo=ClassInfo + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;ترم: " + dr["TermName"].ToString();
               ClassInfo=ClassInfo + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;درس/سطح: " + dr["LevelName"].ToString();
               ClassInfo=ClassInfo + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;استاد: " + dr["TeacherFullName"].ToString();
               
            }
            dr.Close();

        }
        catch (SqlException ex)
        {
            Literal1.Text = "خطای پایگاه داده" + ex.Message;
        }
        catch (Exception ex)
        {
            Literal1.Text = ex.Message;
        }
        finally
        {
            conn.Close();
        }


        return ClassInfo;
    }

    /// <summary>
    /// Binds Chart1 to the same GetStudentScores2 result that Repeater2 shows for one exam. Series1
    /// plots Score and Series2 plots MaxScore against ScoreEnName, so each item shows the obtained
    /// score beside the maximum. A fresh query is needed because the repeater's reader has already
    /// been consumed.
    /// </summary>
    public void PrepareChart(int RegisterCode,int ExamCode)
    {        

        string constr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(constr);
        try
        {
            SqlCommand cmd = new SqlCommand("GetStudentScores2", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@ExamCode", ExamCode);
            conn.Open();

            SqlDataReader dr = cmd.ExecuteReader();
           // The member names must be set before DataBind. Series1 and Series2 must exist in the
           // chart markup, or the indexer throws into the general catch.
           Chart1.Series["Series1"].XValueMember = "ScoreEnName";
           Chart1.Series["Series1"].YValueMembers = "Score";

           Chart1.Series["Series2"].XValueMember = "ScoreEnName";
           Chart1.Series["Series2"].YValueMembers = "MaxScore";

            Chart1.DataSource = dr;
            Chart1.DataBind();
            dr.Close();
            
        }
        catch (SqlException ex)
        {
            Literal1.Text = "خطای پایگاه داده" + ex.Message;
        }
        catch (Exception ex)
        {
            Literal1.Text = ex.Message;
        }
        finally
        {
            conn.Close();
        }        
    }

    /// <summary>
    /// Maps a status code to an icon path for the markup: P gives ok, F gives no and C gives
    /// Condition. Any other value, including null or lowercase "p", gives the question-mark icon,
    /// because the match is exact and case-sensitive.
    /// </summary>
    public string GetStatusImgPath(string status)
    {
       string imgpath= "img/question_white.png";

       switch (status)
       {
           case "P":  imgpath = "img/ok.png"; break;
           case "F": imgpath = "img/no.png"; break;
           case "C": imgpath = "img/Condition.png"; break;
       }
        
        return imgpath;
    }
   
    /// <summary>
    /// Rebinds ddlExams with ExamName as text and ExamCode as value. The new items replace the old
    /// ones, so the selection falls back to the first exam of this registration.
    /// </summary>
    protected void GetStudentExams(Int32 RegisterCode)
    {
        string constr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(constr);
        try
        {
            SqlCommand cmd = new SqlCommand("GetStudentExams2", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            conn.Open();

            SqlDataReader dr = cmd.ExecuteReader();
            ddlExams.DataSource = dr;
            ddlExams.DataTextField = "ExamName";
            ddlExams.DataValueField = "ExamCode";

            ddlExams.DataBind();           
            dr.Close();
            


        }
        catch (SqlException ex)
        {
            Literal1.Text = "خطای پایگاه داده" + ex.Message;
        }
        catch (Exception ex)
        {
            Literal1.Text = ex.Message;
        }
        finally
        {
            conn.Close();
        }  

    }
    /// <summary>
    /// Reloads the scores, the chart and the print links for the newly chosen exam. It uses the
    /// RegisterCode and PassStatus that Repeater1_ItemCommand stored in ViewState, so that handler
    /// must have run first.
    /// </summary>
    protected void ddlExams_SelectedIndexChanged(object sender, EventArgs e)
    {
        // With no selection there is no exam to load.
        if (ddlExams.SelectedIndex==-1) return;

        string constr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(constr);
        try
        {
            SqlCommand cmd = new SqlCommand("GetStudentScores2", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@RegisterCode", Convert.ToInt32(ViewState["RegisterCode"]));
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@ExamCode", ddlExams.SelectedValue);
            conn.Open();

            SqlDataReader dr = cmd.ExecuteReader();
            Repeater2.DataSource = dr;
            Repeater2.DataBind();
            dr.Close();

            if (ddlExams.SelectedValue != "") PrepareChart(Convert.ToInt32(ViewState["RegisterCode"]), Convert.ToInt32(ddlExams.SelectedValue));

            // The query parameters are in a different order from the links built in ItemCommand
            // but carry the same three values.
            HyperLink1.NavigateUrl = "~/Students/PrintCard.aspx?ECode=" + ddlExams.SelectedValue + "&clsCode=" + ViewState["RegisterCode"].ToString() + "&st=" + ViewState["PassStatus"].ToString();
            HyperLink2.NavigateUrl = "~/Students/PrintCardEn.aspx?ECode=" + ddlExams.SelectedValue + "&clsCode=" + ViewState["RegisterCode"].ToString() + "&st=" + ViewState["PassStatus"].ToString();

            
              
        }
        catch (SqlException ex)
        {
            Literal1.Text = "خطای پایگاه داده" + ex.Message;
        }
        catch (Exception ex)
        {
            Literal1.Text = ex.Message;
        }
        finally
        {
            conn.Close();
        }
    }
}
