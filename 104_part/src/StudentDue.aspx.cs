/*
 * Shows a signed-in student's class registrations. For a chosen registration it also shows the
 * payments received, the scheduled installments and the remaining balance, and offers an online
 * payment path for an unpaid installment. Every request first checks the student cookie for NCode
 * and SchoolID, copies both into ViewState and verifies page access. Picking a registration in
 * Repeater1 rewrites the cookie with that registration code and fills the class header, both
 * detail repeaters and both remainder labels. Picking an installment in Repeater5 reads RegCode
 * back from the request cookie, so it relies on a registration having been picked first. Each
 * query opens its own connection, closes it in finally and writes any error into a literal instead
 * of throwing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.Data.SqlClient;
using System.Configuration;

public partial class Students_StudentDue : System.Web.UI.Page, IRequiresSessionState
{
    protected Literal FailureText;
    protected Repeater Repeater1;
    protected UpdateProgress UpdateProgress1;
    protected Label lblClassName;
    protected Literal Literal3;
    protected Repeater Repeater5;
    protected Label lblRemain;
    protected Literal Literal1;
    protected Repeater Repeater2;
    protected Label lblRemain2;
    protected HyperLink HyperLink1;
    protected UpdatePanel UpdatePanel1;
    protected HtmlImage bpm;

    /// <summary>
    /// Formats amounts for display through numberToMoney and parses them back through
    /// moneyToNumber.
    /// </summary>
    MyDate mdate = new MyDate();
    /// <summary>
    /// Supplies the page-access check and the cookie rewriting used by both item handlers.
    /// </summary>
    Students std = new Students();
    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing cookie, a missing value or an empty value all lead to the login page, checked
        // in that order so the later checks never index a null cookie.
        if (Request.Cookies["StdCookie"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }

        if (Request.Cookies["StdCookie"]["NCode"] == null || Request.Cookies["StdCookie"]["SchoolID"] == null )
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }

        if (Request.Cookies["StdCookie"]["NCode"].ToString() == "" || Request.Cookies["StdCookie"]["SchoolID"].ToString() == "")
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }

        // These values are copied on every request, postbacks included, and every query method
        // reads them from ViewState rather than from the cookie.
        ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
        ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();

        // A SchoolID that is not a GUID makes this constructor throw before the access check runs.
        Guid SchoolID = new Guid(ViewState["SchoolID"].ToString());
        // The access check passes the fixed value 14 along with the school.
        if (!std.StudentAccessPage(SchoolID, 14))
        {
            Response.Redirect("~/Students/AccessDenied.aspx");
            return;
        }

        // The list is bound only on first load so postbacks keep the rendered rows, and
        // ItemCommand can then locate the clicked row's controls.
        if (!Page.IsPostBack)
        {
            LoadRegisterLevels(ViewState["NCode"].ToString());
            // The logo is shown only when the setting is exactly "1"; a missing setting hides it.
            ViewState["BPMLogo"] = System.Web.Configuration.WebConfigurationManager.AppSettings["BPMLogo"];
            if (ViewState["BPMLogo"] != null)
                bpm.Visible = (ViewState["BPMLogo"].ToString() == "1");
            else
                bpm.Visible = false;
         }
    }

    /// <summary>
    /// Binds every registration of the student at the school, ordered with the highest class code
    /// first.
    /// </summary>
    public void LoadRegisterLevels(string NCode)
    {
        string connectionString;

        connectionString = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection con = new SqlConnection(connectionString);
        try
        {
            SqlCommand cmd = new SqlCommand("Select RegisterCode,ClassCode,TermName,LevelName,RegisterDate,TeacherFullName,FinalSalary,Discount,StdPayment,Remain,isOK From RegisterReportView  where (NCode=@NCode) and (SchoolID=@SchoolID) order by ClassCode Desc", con);
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

            con.Open();
            SqlDataReader rdr = cmd.ExecuteReader();
            // DataBind enumerates the reader at once, which is why closing it on the next line is
            // fine.
            Repeater1.DataSource = rdr;
            Repeater1.DataBind();
            rdr.Close();

        }
        catch (System.Data.SqlClient.SqlException ex)
        {
            // On failure the error text goes to FailureText and the list stays empty, but the page
            // still renders.
            FailureText.Text = "خطای پایگاه داده" + ex.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            con.Close();
        }
    }
    /// <summary>
    /// Handles the "GetPays" button of a registration row and fills every detail section for that
    /// registration.
    /// </summary>
    protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        RepeaterItem item = e.Item;

        // Header, footer and separator items carry no row data, so they are ignored.
        if ((item.ItemType == ListItemType.Item) || (item.ItemType == ListItemType.AlternatingItem))
        {
            if (e.CommandName == "GetPays")
            {
                // The clicked registration code, passed as CommandArgument, is written into the
                // cookie; Repeater5_ItemCommand later reads RegCode from the request cookie.
                std.SetNewCookie(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), "yes", "", "", e.CommandArgument.ToString(), "0", "0", "0", "");
                Label lblClassCode = (Label)item.FindControl("lblClassCode");
                // The class code comes from the row's label rather than from CommandArgument;
                // non-numeric label text throws here uncaught.
                lblClassName.Text = GetClassInfo(Convert.ToInt32(lblClassCode.Text));
                GetAllPaymentRows(Convert.ToInt32(e.CommandArgument));
                GetAllPaymentDue(Convert.ToInt32(e.CommandArgument));

                // GetRemain yields 0 when no row matches or the query fails, so the label then
                // shows 0 in money format.
                lblRemain.Text = mdate.numberToMoney(GetRemain(Convert.ToInt32(e.CommandArgument)).ToString(),true);
                lblRemain2.Text = lblRemain.Text;
                HyperLink1.Focus();
            }            
        }

    }
    /// <summary>
    /// Returns one display line built from class code, term, level and teacher, separated by runs
    /// of non-breaking spaces. It returns an empty string when nothing matches or an error occurs.
    /// </summary>
    public string GetClassInfo(int ClassCode)
    {
        string connectionString;
        string ClassInfo = "";

        connectionString = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection con = new SqlConnection(connectionString);
        try
        {
            SqlCommand cmd = new SqlCommand("Select ClassCode,TermName,LevelName,TeacherFullName From RegisterReportView  where (NCode=@NCode) And (SchoolID=@SchoolID) and (ClassCode=@ClassCode)", con);
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@ClassCode", ClassCode);

            con.Open();
            SqlDataReader rdr = cmd.ExecuteReader();
            // Only the first matching row is used, even if several exist.
            if (rdr.Read())
            {
                ClassInfo = "کد کلاس: " + rdr["ClassCode"].ToString();
                ClassInfo = ClassInfo + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;ترم: " + rdr["TermName"].ToString();
                ClassInfo = ClassInfo + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;درس/سطح: " + rdr["LevelName"].ToString();
                ClassInfo = ClassInfo + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;استاد: " + rdr["TeacherFullName"].ToString();
            }
            rdr.Close();
        }
        catch (System.Data.SqlClient.SqlException ex)
        {
            Literal1.Text = "خطای پایگاه داده" + ex.Message;
        }
        catch (Exception ex)
        {
            Literal1.Text = ex.Message;
        }
        finally
        {
            con.Close();
        }
        return ClassInfo;
    }
    /// <summary>
    /// Binds every received payment of one registration into Repeater2, filtered by the same
    /// student and school.
    /// </summary>
    public void GetAllPaymentRows(int RegisterCode)
    {
        string connectionString;

        connectionString = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection con = new SqlConnection(connectionString);
        try
        {
            SqlCommand cmd = new SqlCommand("Select * from RecievedPayments_View Where NCode=@NCode And RegisterCode=@RegisterCode And SchoolID=@SchoolID ", con);
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

            con.Open();
            SqlDataReader rdr = cmd.ExecuteReader();
            Repeater2.DataSource = rdr;
            Repeater2.DataBind();
            rdr.Close();
        }
        catch (System.Data.SqlClient.SqlException ex)
        {
            Literal1.Text = "خطای پایگاه داده: " + ex.Message;
        }
        catch (Exception ex)
        {
            Literal1.Text = ex.Message;
        }
        finally
        {
            con.Close();
        }
    }
    /// <summary>
    /// Returns the remaining balance of one registration. If several rows match, the ordering picks
    /// the one with the highest class code.
    /// </summary>
    public int GetRemain(int RegisterCode)
    {
        int Remain = 0;
        string connectionString;

        connectionString = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection con = new SqlConnection(connectionString);
        try
        {
            // IsNull turns a NULL remainder into 0, so an unset balance reads as zero, not as
            // DBNull.
            SqlCommand cmd = new SqlCommand("Select IsNull(Remain , 0) as Remain From RegisterReportView  where (NCode=@NCode) And (RegisterCode=@RegisterCode) and (SchoolID=@SchoolID) order by ClassCode Desc", con);
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);

            con.Open();
            SqlDataReader rdr = cmd.ExecuteReader();
            if (rdr.Read())
            {
                // The value goes through its string form into Int32; text that does not parse
                // lands in the general catch and 0 is returned.
                Remain = Convert.ToInt32(rdr.GetValue(0).ToString());
            }
            rdr.Close();
        }
        catch (System.Data.SqlClient.SqlException ex)
        {
            Literal1.Text = "خطای پایگاه داده" + ex.Message;
        }
        catch (Exception ex)
        {
            Literal1.Text = ex.Message;
        }
        finally
        {
            con.Close();
        }
        return Remain;
    }
    /// <summary>
    /// Binds the installment schedule of one registration, with its amount, due date, payment and
    /// penalty columns, into Repeater5.
    /// </summary>
    public void GetAllPaymentDue(int RegisterCode)
    {
        string connectionString;

        connectionString = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection con = new SqlConnection(connectionString);
        try
        {
            SqlCommand cmd = new SqlCommand("Select paymentDueDatesID,TermName,LevelName,amount,dueDate,PayAmount,payoffDate,Dirkard,PenaltyAmount from PaymentDueDatesView Where (NCode=@NCode) And (RegisterCode=@RegisterCode) And (SchoolID=@SchoolID)", con);
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

            con.Open();
            SqlDataReader rdr = cmd.ExecuteReader();
            Repeater5.DataSource = rdr;
            Repeater5.DataBind();
            rdr.Close();
        }
        catch (System.Data.SqlClient.SqlException ex)
        {
            Literal3.Text = "خطای پایگاه داده:" + ex.Message;
        }
        catch (Exception ex)
        {
            Literal3.Text = ex.Message;
        }
        finally
        {
            con.Close();
        }
    }
    /// <summary>
    /// Handles the "GoPay" button of an installment row and starts online payment only for an
    /// installment with no payoff date.
    /// </summary>
    protected void Repeater5_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        RepeaterItem item = e.Item;

        if ((item.ItemType == ListItemType.Item) || (item.ItemType == ListItemType.AlternatingItem))
        {
            if (e.CommandName == "GoPay")
            {
                // Payment is allowed only when the PayActive setting equals this exact string; a
                // missing setting also blocks it.
                if (System.Web.Configuration.WebConfigurationManager.AppSettings["PayActive"] != "2372")
                {
                    Literal3.Text = "امکان پرداخت این قسط وجود ندارد";
                    return;
                }
                // CommandArgument holds the installment's paymentDueDatesID.
                ViewState["DueID"] = e.CommandArgument;
                Label lblpayoffDate = (Label)item.FindControl("lblpayoffDate");
                Label lblAmount = (Label)item.FindControl("lblAmount");
                // The amount is recovered from the row's displayed money text, not from the
                // database, so it must parse to an integer.
                int Amount = Convert.ToInt32(mdate.moneyToNumber(lblAmount.Text));

                // The cookie is rewritten with the registration code from the current cookie, the
                // amount and the installment id, in the order SetNewCookie takes them.
                std.SetNewCookie(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), "yes", "", "", Request.Cookies["StdCookie"]["RegCode"], Amount.ToString(), "0", ViewState["DueID"].ToString(), "");
                // An empty payoff date marks the installment as unpaid.
                if ((lblpayoffDate.Text == string.Empty) || (lblpayoffDate.Text == "") || (lblpayoffDate.Text == null))
                {
                    // The installment id and amount are also passed in the query string of the
                    // payment page.
                    Response.Redirect("~/Students/EPaymentDue.aspx?DueID=" + ViewState["DueID"].ToString() + "&Amount=" + Amount.ToString());
                    return;
                }
                // Reached only when the row already shows a payoff date.
                Literal3.Text = "این قسط پرداخت شده است.";
            }
        }
    }
}
