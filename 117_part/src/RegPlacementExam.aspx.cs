/*
 * Registers the signed-in student for one placement exam of one term. Page_Load checks the student
 * cookie on every request. On the first load only, it copies the student, school, exam and term
 * codes into ViewState and binds the exam row. btnReg_Click reads those values back on postback,
 * so it does anything only after a first load that found the exam. The click inserts a
 * registration row built from the student's stored name and phones, then either goes on to the
 * payment page or shows a success message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Configuration;
using System.Web.UI.WebControls;

// The placement exam a student picks at PlacementRegister.aspx (RegPlacementExam.aspx?ID=<exam>&TCode=<term>): the
// exam and the student's registration in it, as RegisterExamSession.aspx registers one in a session of an exam; with a
// fee and PayActive set, CompleteExamReg.aspx takes the payment.
public class Students_RegPlacementExam : System.Web.UI.Page
{
    protected Literal FailureText;
    protected Label lblMessage;
    protected Repeater Repeater1;

    protected Students std = new Students();

    protected virtual void Page_Load(object sender, EventArgs e)
    {
        // This check runs before the postback test, so a postback whose cookie has lost NCode or
        // SchoolID is also sent to the login page.
        if (Request.Cookies["StdCookie"] == null || string.IsNullOrEmpty(Request.Cookies["StdCookie"]["NCode"])
            || string.IsNullOrEmpty(Request.Cookies["StdCookie"]["SchoolID"]))
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }
        if (IsPostBack) return;
        // These values are kept so that a later postback uses what this first request saw. Select
        // reads SchoolID from ViewState, so it has to be stored before the call below.
        ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"];
        ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"];
        ViewState["PlcCode"] = Request.QueryString["ID"];
        ViewState["TermCode"] = Request.QueryString["TCode"];
        DataTable exam = Select("GetExamForRegistration", "@TermCode", ViewState["TermCode"], "@PlacementExamCode", ViewState["PlcCode"]);
        Repeater1.DataSource = exam;
        Repeater1.DataBind();
        // With no row, SchlCode stays unset and btnReg_Click returns at once.
        if (exam.Rows.Count > 0)
        {
            ViewState["SchlCode"] = exam.Rows[0]["SchlCode"].ToString();
            ViewState["GroupID"] = exam.Rows[0]["GroupID"];
            ViewState["ExamCost"] = exam.Rows[0]["ExamCost"].ToString();
        }
    }

    // The rows of the school's procedure, given these parameters' names and values.
    protected DataTable Select(string procedure, params object[] parameters)
    {
        DataTable table = new DataTable();
        SqlCommand cmd = new SqlCommand(procedure, new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString));
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        // Arguments must come in name, value pairs. The call in Page_Load passes four, which adds
        // @TermCode and @PlacementExamCode after @SchoolID; an odd count makes parameters[i + 1]
        // throw.
        for (int i = 0; i < parameters.Length; i += 2)
            cmd.Parameters.AddWithValue((string)parameters[i], parameters[i + 1]);
        try
        {
            // Fill opens and closes the connection itself. On an error the message goes to
            // FailureText and the empty table is returned.
            new SqlDataAdapter(cmd).Fill(table);
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        return table;
    }

    protected void btnReg_Click(object sender, EventArgs e)
    {
        if (ViewState["SchlCode"] == null) return;
        string StdCode = "";
        int HighGroupID = 0, GroupID = 0, CustomerID = 0;
        std.GetStdFieldsByMelliCode(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), ref StdCode, ref HighGroupID, ref GroupID, ref CustomerID);
        // This number becomes the new row's @StdCode and is later passed to CompleteExamReg.aspx
        // as StdCode, together with WebID.
        int newStdCode = std.GetLastTableID("WPExamStudents");
        Guid WebID = Guid.NewGuid();
        SqlConnection conn = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        try
        {
            SqlCommand cmd = new SqlCommand("Select FName,LName,Phone,Mobil From Students where (NCode=@NCode) And (SchoolID=@SchoolID)", conn);
            cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            dr.Read();
            SqlCommand ins = new SqlCommand("Insert_PExamStudents", conn);
            ins.CommandType = CommandType.StoredProcedure;
            ins.Parameters.AddWithValue("@StdCode", newStdCode);
            ins.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            ins.Parameters.AddWithValue("@SchlCode", ViewState["SchlCode"]);
            ins.Parameters.AddWithValue("@PlacementExamCode", ViewState["PlcCode"]);
            ins.Parameters.AddWithValue("@FName", dr["FName"].ToString());
            ins.Parameters.AddWithValue("@LName", dr["LName"].ToString());
            ins.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            ins.Parameters.AddWithValue("@RegisterDate", DateTime.Now.Date);
            ins.Parameters.AddWithValue("@Sent", 3);
            ins.Parameters.AddWithValue("@Phone", dr["Phone"].ToString());
            ins.Parameters.AddWithValue("@Tel", dr["Mobil"].ToString());
            ins.Parameters.AddWithValue("@Cost", 0);
            ins.Parameters.AddWithValue("@GroupID", ViewState["GroupID"]);
            ins.Parameters.AddWithValue("@PaymentTypeCode", 0);
            ins.Parameters.AddWithValue("@DocNumber", "");
            ins.Parameters.AddWithValue("@WebID", WebID);
            ins.Parameters.AddWithValue("@Customer_Ref", CustomerID);
            // The reader's name and phone values have already been copied into the parameters. It
            // is closed before ExecuteNonQuery because both commands share one connection.
            dr.Close();
            ins.ExecuteNonQuery();
        }
        catch (Exception ex)
        {
            // The error is shown and nothing more happens; the finally block still closes the
            // connection.
            FailureText.Text = ex.Message;
            return;
        }
        finally
        {
            conn.Close();
        }
        // Payment is requested only when the exam cost text is not "0" and the PayActive setting
        // equals the value compared here. Response.Redirect ends the request, so the message below
        // appears only when no payment step follows.
        if (ViewState["ExamCost"].ToString() != "0" && WebConfigurationManager.AppSettings["PayActive"] == "2372")
            Response.Redirect("~/Students/CompleteExamReg.aspx?ExamCode=" + ViewState["PlcCode"] + "&WebID=" + WebID + "&StdCode=" + newStdCode + "&TCode=" + ViewState["TermCode"] + "&NCode=" + ViewState["NCode"]);
        lblMessage.Text = "ثبت نام در آزمون با موفقیت انجام شد و منتظر تایید مدیریت می باشد";
    }
}
