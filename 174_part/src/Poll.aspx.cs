/*
 * Shows a class poll to a logged-in student and stores the student's answers. Page_Load reads the
 * student keys from the StdCookie cookie and loads the poll assignment named by the ID query
 * string. Only when that assignment belongs to the student's school and to a class the student is
 * counted in does it put the poll, class and student keys into ViewState and bind the questions.
 * rptrQuestions_ItemDataBound then gives each question row a radio list, a check box list or a
 * text box, chosen by its type value. On post back, btnReg_Click reads the same ViewState keys,
 * checks again for an earlier vote, and inserts one answer header and then one row per chosen
 * option or text answer.
 */
using System;
using System.Web.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Profile;
public partial class Students_Poll : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // All checks and binding run only on the first request; on post back the values come back
        // from ViewState and the repeater rebuilds its rows, so btnReg_Click can read the
        // student's choices.
        if (IsPostBack)
        {
        }
        else
        {
            // The student needs a StdCookie with non-empty NCode and SchoolID values; a missing
            // cookie, a missing value or an empty value each send the student to the login page.
            if (Request.Cookies["StdCookie"] == null)
            {
                Response.Redirect("~/Students/Login.aspx");
                return;
            }
            else
            {
                if (Request.Cookies["StdCookie"]["NCode"] == null || Request.Cookies["StdCookie"]["SchoolID"] == null)
                {
                    Response.Redirect("~/Students/Login.aspx");
                    return;
                }
                else
                {
                    if (Request.Cookies["StdCookie"]["NCode"].ToString() == "" || Request.Cookies["StdCookie"]["SchoolID"].ToString() == "")
                    {
                        Response.Redirect("~/Students/Login.aspx");
                        return;
                    }
                }
            }
            // Copied into ViewState so that btnReg_Click works with the values seen on first load
            // rather than re-reading the cookie.
            ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
            ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();

            long PollClassAssign_ID = 0;
            // Defaults that stay in place when no valid poll is found or SelectClass reads no row.
            ViewState["ClassCode"] = "0";
            ViewState["ClassTitle"] = "";
            ViewState["LevelName"] = "";
            ViewState["TeacherName"] = "";
            if (string.IsNullOrEmpty(Request.QueryString["ID"]) == false)
            {
                // A non-numeric ID such as "abc" makes long.Parse throw.
                PollClassAssign_ID = long.Parse(Request.QueryString["ID"]);
                // Stored before the ownership checks below; btnReg_Click still refuses to save
                // unless QuestionGroup_ID was also set, which only happens when those checks pass.
                ViewState["PollClassAssign_ID"] = PollClassAssign_ID;
                Por_PollClassAssign Por_PollClassAssign = Por_PollClassAssign.SelectPor_PollClassAssign(PollClassAssign_ID);
                // Only a poll given to a class of the student's own school that the student is registered in.
                if (Por_PollClassAssign.PollClassAssign_ID > 0
                    && Por_PollClassAssign.PollClassAssign_SchoolID == Guid.Parse(ViewState["SchoolID"].ToString())
                    && StudentPoll.SelectStudentsClassPollCount(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), null, null, null, Por_PollClassAssign.PollClassAssign_Class_Ref) > 0)
                {
                    // The question group is loaded only for its name; the questions themselves are
                    // fetched by the same poll reference further down.
                    Por_QuestionGroup Por_QuestionGroup = Por_QuestionGroup.SelectPor_QuestionGroup(Por_PollClassAssign.PollClassAssign_Poll_Ref);
                    ViewState["QuestionGroup_Name"] = Por_QuestionGroup.QuestionGroup_Name;
                    ViewState["ClassCode"] = Por_PollClassAssign.PollClassAssign_Class_Ref;
                    ViewState["QuestionGroup_ID"] = Por_PollClassAssign.PollClassAssign_Poll_Ref;
                    // Replaces the empty ClassTitle, LevelName and TeacherName defaults when the
                    // class row is found.
                    SelectClass(Por_PollClassAssign.PollClassAssign_Class_Ref, Por_PollClassAssign.PollClassAssign_SchoolID.ToString());

                    // When a vote already exists, the page shows the message, hides the submit
                    // button and returns before binding, so the repeater stays empty.
                    if (StudentPoll.StudentsVotedClassPoll(
                        ViewState["NCode"].ToString(), 
                        ViewState["SchoolID"].ToString(), 
                        Por_PollClassAssign.PollClassAssign_ID
                        ) == true)// Students Voted Class Poll
                    {
                        lblMessage.Text = "شما قبلا در این نظرسنجی شرکت نموده اید";
                        pnlMessage.Attributes["class"] = "alert alert-danger";
                        pnlMessage.Visible = true;
                        btnReg.Visible = false;
                        return;
                    }
                    else
                    {
                        // Binding raises rptrQuestions_ItemDataBound once for each question row.
                        rptrQuestions.DataSource = Por_Question.SelectAllPor_Question(Por_PollClassAssign.PollClassAssign_Poll_Ref);
                        rptrQuestions.DataBind();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Runs the SelectClass stored procedure for one class in one school and reads only its first
    /// row into ViewState. If no row comes back, or any exception is thrown, the values set in
    /// Page_Load are kept.
    /// </summary>
    private void SelectClass(int ClassCode, string SchoolID)
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);
        SqlCommand cmd = new SqlCommand("SelectClass", conn);
        cmd.CommandType = CommandType.StoredProcedure;
        // A CommandTimeout of 0 lets the command wait with no time limit.
        cmd.CommandTimeout = 0;
        cmd.Parameters.AddWithValue("@ClassCode", ClassCode);
        cmd.Parameters.AddWithValue("@SchoolID", SchoolID);
        try
        {
            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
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
            // do nothing so far
        }
        finally
        {
            conn.Close();
        }
    }
    /// <summary>
    /// Only Item and AlternatingItem rows hold questions, so header, footer and separator rows are
    /// skipped. The hidden type value picks the control: "1" binds a radio list, "2" binds a check
    /// box list, and any other value shows the text box. Any exception, for example a non-numeric
    /// hQuestion_ID, is caught and that row is left without its options bound.
    /// </summary>
    protected void rptrQuestions_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        RepeaterItem item = e.Item;
        if (item.ItemType == ListItemType.AlternatingItem || item.ItemType == ListItemType.Item)
        {
            HiddenField hQuestion_ID = (HiddenField)item.FindControl("hQuestion_ID");
            HiddenField hQuestion_QuestionType = (HiddenField)item.FindControl("hQuestion_QuestionType");

            string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection conn = new SqlConnection(connectionString);
            try
            {
                if (hQuestion_QuestionType.Value == "1")// Radio Buttom
                {
                    RadioButtonList rbOptionList = (RadioButtonList)item.FindControl("rbOptionList");
                    // The option ID becomes each list item's value, which btnReg_Click parses back
                    // with long.Parse as the chosen option reference.
                    rbOptionList.DataValueField = "QuestionOption_ID";
                    rbOptionList.DataTextField = "QuestionOption_Text";
                    rbOptionList.DataSource = Por_QuestionOption.SelectAllPor_QuestionOption(long.Parse(hQuestion_ID.Value));
                    rbOptionList.DataBind();
                    rbOptionList.Visible = true;
                }
                else if (hQuestion_QuestionType.Value == "2")// Check Box
                {
                    CheckBoxList cbOptionList = (CheckBoxList)item.FindControl("cbOptionList");
                    cbOptionList.DataValueField = "QuestionOption_ID";
                    cbOptionList.DataTextField = "QuestionOption_Text";
                    cbOptionList.DataSource = Por_QuestionOption.SelectAllPor_QuestionOption(long.Parse(hQuestion_ID.Value));
                    cbOptionList.DataBind();
                    cbOptionList.Visible = true;
                }
                else// Text Box
                {
                    // A text question has no options to load; the box is only styled and made
                    // visible.
                    TextBox txtOption = (TextBox)item.FindControl("txtOption");
                    txtOption.CssClass = "form-control";
                    txtOption.Visible = true;
                }
            }
            catch (SqlException)
            {
            }
            catch (Exception)
            {
                // do nothing
            }
            finally
            {
                conn.Close();
            }
        }
    }
    /// <summary>
    /// Saves one submission: a header row, then answer rows linked to the header's new ID. Any
    /// exception during the save is shown to the student as an error message.
    /// </summary>
    protected void btnReg_Click(object sender, EventArgs e)
    {
        // QuestionGroup_ID is set only when Page_Load showed the poll as the student's own.
        if (ViewState["QuestionGroup_ID"] == null)
            return;
        // Checked again at submit time, because a vote may have been stored after the page was
        // first shown, for example when the form is submitted twice.
        if (StudentPoll.StudentsVotedClassPoll(
            ViewState["NCode"].ToString(), 
            ViewState["SchoolID"].ToString(), 
            Convert.ToInt64(ViewState["PollClassAssign_ID"])
            ) == true)// Students Voted Class Poll
        {
            lblMessage.Text = "شما قبلا در این نظرسنجی شرکت نموده اید";
            pnlMessage.Attributes["class"] = "alert alert-danger";
            pnlMessage.Visible = true;
            btnReg.Visible = false;
            return;
        }

        // ValidAns counts questions that got at least one stored row. For example, a radio choice,
        // two checked boxes on one question and a blank text box, all stored, give 1 + 1 + 1 = 3.
        int ValidAns = 0;
        bool isCheked = false;
        // save answer
        Por_PollAnswer Por_PollAnswer = new Por_PollAnswer();
        // ID 0 goes in, and the insert returns the new ID through the ref parameter; a positive ID
        // afterwards is taken as success.
        Por_PollAnswer.PollAnswer_ID = 0;
        Por_PollAnswer.PollAnswer_NCode = ViewState["NCode"].ToString();
        Por_PollAnswer.PollAnswer_SchoolID = Guid.Parse(ViewState["SchoolID"].ToString());
        Por_PollAnswer.PollAnswer_QustionGroup_Ref = Convert.ToInt64(ViewState["QuestionGroup_ID"]);
        Por_PollAnswer.PollAnswer_PollClassAssign_Ref = Convert.ToInt64(ViewState["PollClassAssign_ID"]);
        Por_PollAnswer.PollAnswer_Date = DateTime.Now;
        try
        {
            Por_PollAnswer.InsertPor_PollAnswer(ref Por_PollAnswer);
            // If the header insert gives no positive ID, no answer rows are written, ValidAns
            // stays 0 and no message is set.
            if (Por_PollAnswer.PollAnswer_ID > 0)
            {
                foreach (RepeaterItem rptItem in rptrQuestions.Items)
                {
                    // Reset for each question so that one check box question's result does not
                    // carry into the next.
                    isCheked = false;
                    HiddenField hQuestion_ID = (HiddenField)rptItem.FindControl("hQuestion_ID");
                    HiddenField hQuestion_QuestionType = (HiddenField)rptItem.FindControl("hQuestion_QuestionType");
                    if (hQuestion_QuestionType.Value == "1")// Radio Buttom
                    {
                        RadioButtonList rbOptionList = (RadioButtonList)rptItem.FindControl("rbOptionList");
                        if (rbOptionList != null)
                        {
                            // A RadioButtonList allows one selection, so this loop stores at most
                            // one row per radio question.
                            for (int i = 0; i < rbOptionList.Items.Count; i++)
                            {
                                if (rbOptionList.Items[i].Selected)
                                {
                                    Por_PollAnswerQuestion Por_PollAnswerQuestion = new Por_PollAnswerQuestion();
                                    Por_PollAnswerQuestion.PollAnswerQuestion_ID = 0;
                                    Por_PollAnswerQuestion.PollAnswerQuestion_PollAnswer_Ref = Por_PollAnswer.PollAnswer_ID;
                                    // The item value is the option ID bound in
                                    // rptrQuestions_ItemDataBound.
                                    Por_PollAnswerQuestion.PollAnswerQuestion_QuestionOption_Ref = long.Parse(rbOptionList.Items[i].Value);
                                    Por_PollAnswerQuestion.PollAnswerQuestion_Question_Ref = long.Parse(hQuestion_ID.Value);
                                    Por_PollAnswerQuestion.PollAnswerQuestion_Text = "";
                                    Por_PollAnswerQuestion.InsertPor_PollAnswerQuestion(ref Por_PollAnswerQuestion);
                                    if (Por_PollAnswerQuestion.PollAnswerQuestion_ID > 0)
                                    {
                                        ValidAns++;
                                    }
                                }
                            }
                        }
                    }
                    else if (hQuestion_QuestionType.Value == "2")// Check Box
                    {
                        CheckBoxList cbOptionList = (CheckBoxList)rptItem.FindControl("cbOptionList");
                        if (cbOptionList != null)
                        {
                            for (int i = 0; i < cbOptionList.Items.Count; i++)
                            {
                                if (cbOptionList.Items[i].Selected)
                                {
                                    Por_PollAnswerQuestion Por_PollAnswerQuestion = new Por_PollAnswerQuestion();
                                    Por_PollAnswerQuestion.PollAnswerQuestion_ID = 0;
                                    Por_PollAnswerQuestion.PollAnswerQuestion_PollAnswer_Ref = Por_PollAnswer.PollAnswer_ID;
                                    Por_PollAnswerQuestion.PollAnswerQuestion_QuestionOption_Ref = long.Parse(cbOptionList.Items[i].Value);
                                    Por_PollAnswerQuestion.PollAnswerQuestion_Question_Ref = long.Parse(hQuestion_ID.Value);
                                    Por_PollAnswerQuestion.PollAnswerQuestion_Text = "";
                                    Por_PollAnswerQuestion.InsertPor_PollAnswerQuestion(ref Por_PollAnswerQuestion);
                                    if (Por_PollAnswerQuestion.PollAnswerQuestion_ID > 0)
                                    {
                                        isCheked = true;
                                    }
                                }
                            }
                        }
                        // A check box question adds 1 however many boxes were stored, so three
                        // stored boxes still count once.
                        if(isCheked)
                        {
                            ValidAns++;
                        }
                    }
                    else// Text Box
                    {
                        TextBox txtOption = (TextBox)rptItem.FindControl("txtOption");
                        if (txtOption != null)
                        {
                            // A text answer is inserted even when the box is empty, with no option
                            // reference and the typed text.
                            Por_PollAnswerQuestion Por_PollAnswerQuestion = new Por_PollAnswerQuestion();
                            Por_PollAnswerQuestion.PollAnswerQuestion_ID = 0;
                            Por_PollAnswerQuestion.PollAnswerQuestion_PollAnswer_Ref = Por_PollAnswer.PollAnswer_ID;
                            Por_PollAnswerQuestion.PollAnswerQuestion_QuestionOption_Ref = null;
                            Por_PollAnswerQuestion.PollAnswerQuestion_Question_Ref = long.Parse(hQuestion_ID.Value);
                            Por_PollAnswerQuestion.PollAnswerQuestion_Text = txtOption.Text;
                            Por_PollAnswerQuestion.InsertPor_PollAnswerQuestion(ref Por_PollAnswerQuestion);
                            if (Por_PollAnswerQuestion.PollAnswerQuestion_ID > 0)
                            {
                                ValidAns++;
                            }
                        }
                    }
                }
            }


            // The success message appears only when at least one answer row was stored; otherwise
            // this method sets no message.
            if (ValidAns > 0)
            {
                lblMessage.Text = "پاسخ شما به سوالات نظرسنجی با موفقیت ذخیره شد";
                pnlMessage.Attributes["class"] = "alert alert-success";
                pnlMessage.Visible = true;
            }
        }
        catch (Exception ex)
        {
            // Failures from parsing or inserting end the loop here and show the exception message
            // in the danger style.
            lblMessage.Text = "خطایی رخ داده است: " + ex.Message;
            pnlMessage.Attributes["class"] = "alert alert-danger";
            pnlMessage.Visible = true;
        }
    }
}
