/*
 * Shows a logged-in student the classes they registered for at one school, with each class's
 * payment history, and lets them start an online payment for the balance still owed. Page_Load
 * checks the student cookie and the page access check, copies NCode and SchoolID into ViewState,
 * and on first load fills the class list. Every query reads those two ViewState values. Clicking a
 * row's command loads that class's details, payments and balance, and stores its RegisterCode in
 * ViewState. Button1_Click then uses that code for the payment redirect.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Web.Configuration;
using System.Web.Mail;
using System.Web.Caching;

public partial class Students_StudentSalary : System.Web.UI.Page
{


    /// <summary>
    /// Used only to format the balance as money for lblRemain.
    /// </summary>
    MyDate mdate = new MyDate();

    /// <summary>
    /// Used only for the page access check in Page_Load.
    /// </summary>
    Students std = new Students();
    protected void Page_Load(object sender, EventArgs e)
    {

		
		
        // The checks run in this order because reading a key from a missing cookie would throw a
        // NullReferenceException. A cookie that is missing, lacks a key, or has an empty value
        // always sends the user to the login page.
        if (Request.Cookies["StdCookie"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }

        if ((Request.Cookies["StdCookie"]["NCode"] == null)
        || (Request.Cookies["StdCookie"]["SchoolID"] == null))
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }

        if ((Request.Cookies["StdCookie"]["NCode"].ToString() == "")
            || (Request.Cookies["StdCookie"]["SchoolID"].ToString() == ""))
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }


        // These are copied from the cookie on every request, including postbacks, so the ViewState
        // values always match the current cookie.
        ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
        ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();

        // If SchoolID is not a valid GUID, new Guid throws a FormatException here, and nothing in
        // Page_Load catches it.
        Guid _SchoolID = new Guid(ViewState["SchoolID"].ToString());
        if (!std.StudentAccessPage(_SchoolID,13))
        {
            Response.Redirect("~/Students/AccessDenied.aspx");
            return;
        }


        // The class list is bound only on first load; on postbacks Repeater1 keeps its rows from
        // ViewState, so its ItemCommand can still fire.
        if (!Page.IsPostBack)
        {

            LoadRegisterLevels(ViewState["NCode"].ToString());


            ViewState["BPMLogo"] = WebConfigurationManager.AppSettings["BPMLogo"];

            // The logo shows only when the setting is exactly "1"; a missing or other value hides
            // it.
            if (ViewState["BPMLogo"] != null)
            {
                bpm.Visible = ViewState["BPMLogo"].ToString() == "1" ? true : false;
            }
            else
            {
                bpm.Visible = false;
            }
        }

    }

   
   
   




    public void LoadRegisterLevels(string NCode)
    {
        string DB_CONN_String = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(DB_CONN_String);
        try
        {

            // Newest classes come first because rows are ordered by ClassCode descending. The
            // query takes NCode from ViewState, which Page_Load has just set from the same cookie
            // value passed in.
            SqlCommand cmd = new SqlCommand("Select RegisterCode,ClassCode,TermName,LevelName,RegisterDate,TeacherFullName,FinalSalary,Discount,StdPayment,Remain,isOK From RegisterReportView "+
										" where (NCode=@NCode) and (SchoolID=@SchoolID) order by ClassCode Desc", conn);
            cmd.CommandType = CommandType.Text;
            // A timeout of 0 lets the command wait with no time limit.
            cmd.CommandTimeout = 0;



            cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            conn.Open();

            SqlDataReader objdread = cmd.ExecuteReader();

            // DataBind reads the forward-only reader to its end, so the reader must stay open
            // until binding finishes.
            Repeater1.DataSource = objdread;
            Repeater1.DataBind();
            objdread.Close();

        }
        catch (SqlException Exp)
        {
            FailureText.Text = "خطای پایگاه داده" + Exp.Message;
        }
        catch (Exception Exp)
        {
            FailureText.Text = Exp.Message;
        }
        finally
        {
            // The connection is closed here even when the query or binding fails. The error text
            // goes to FailureText and the list stays empty.
            conn.Close();
        }
    }
    protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        RepeaterItem item = e.Item;
        // Header and footer rows are ignored, so only data rows can trigger GetPays.
        if (item.ItemType == ListItemType.Item || item.ItemType == ListItemType.AlternatingItem)
        {
            if (e.CommandName == "GetPays")
            {
                // CommandArgument holds the row's RegisterCode, kept here for Button1_Click.
                ViewState["RegCode"] = e.CommandArgument;

                Label lblClassCode = (Label)item.FindControl("lblClassCode");


                
                lblClassName.Text = GetClassInfo(Convert.ToInt32(lblClassCode.Text));
                GetAllPaymentRows(Convert.ToInt32(e.CommandArgument));

                // GetRemain runs twice, once for the formatted label and once for the plain number
                // in txtPayAmount. Each call opens its own connection.
                lblRemain.Text = mdate.numberToMoney(GetRemain(Convert.ToInt32(e.CommandArgument)).ToString(), true);

                txtPayAmount.Text = GetRemain(Convert.ToInt32(e.CommandArgument)).ToString();

                if ((lblRemain.Text != "0") && (lblRemain.Text != "0"))
                {
                    // The pay panel is shown only when the PayActive setting equals this exact
                    // value. Otherwise it keeps whatever visibility it already had.
                    if (WebConfigurationManager.AppSettings["PayActive"] == "2372")
                    {
                        pnlPay.Visible = true;
                    }
                }
                else
                {
                    pnlPay.Visible = false;
                }
               
                HyperLink1.Focus();

            }

        }
    }


    public string GetClassInfo(int ClassCode)
    {
        string ResultValue = "";

        string DB_CONN_String = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(DB_CONN_String);
        try
        {

            SqlCommand cmd = new SqlCommand("Select ClassCode,TermName,LevelName,TeacherFullName From RegisterReportView "+
										" where (NCode=@NCode) And (SchoolID=@SchoolID) and (ClassCode=@ClassCode)", conn);
            cmd.CommandType = CommandType.Text;
            cmd.CommandTimeout = 0;



            cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@ClassCode", ClassCode);
            conn.Open();

            SqlDataReader objdread = cmd.ExecuteReader();

            // Only the first matching row is used. With no row, or on an error, the method returns
            // an empty string. The fields are separated by runs of &nbsp; entities, which the
            // label writes as raw HTML.
            if (objdread.Read())
            {
                ResultValue = "کد: " + objdread["ClassCode"].ToString();
                ResultValue = ResultValue + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;ترم: " + objdread["TermName"].ToString();
                ResultValue = ResultValue + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;درس/سطح: " + objdread["LevelName"].ToString();
                ResultValue = ResultValue + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;استاد: " + objdread["TeacherFullName"].ToString();
            }

            objdread.Close();

        }
        catch (SqlException Exp)
        {
            Literal1.Text = "خطای پایگاه داده" + Exp.Message;
        }
        catch (Exception Exp)
        {
            Literal1.Text = Exp.Message;
        }
        finally
        {
            conn.Close();
        }


        return ResultValue;
    }


    public void GetAllPaymentRows(int RegisterCode)
    {
        string DB_CONN_String = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(DB_CONN_String);
        try
        {

            // The filter includes NCode and SchoolID as well as RegisterCode, so a register code
            // that is not this student's at this school binds no payment rows.
            SqlCommand cmd = new SqlCommand("Select * from RecievedPayments_View Where NCode=@NCode " +
											"And RegisterCode=@RegisterCode And SchoolID=@SchoolID ", conn);
            cmd.CommandType = CommandType.Text;
            cmd.CommandTimeout = 0;



            cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
          
			
			cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
			
			conn.Open();

            SqlDataReader objdread = cmd.ExecuteReader();

            Repeater2.DataSource = objdread;
            Repeater2.DataBind();
            objdread.Close();

        }
        catch (SqlException Exp)
        {
            Literal1.Text = "خطای پایگاه داده: " + Exp.Message;
        }
        catch (Exception Exp)
        {
            Literal1.Text = Exp.Message;
        }
        finally
        {
            conn.Close();
        }
    }


    public int GetRemain(int RegisterCode)
    {
        int RemainValue = 0;


        string DB_CONN_String = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(DB_CONN_String);
        try
        {

            // IsNull turns a null Remain into 0.
            SqlCommand cmd = new SqlCommand("Select IsNull(Remain , 0) as Remain From RegisterReportView "+
										" where (NCode=@NCode) And (RegisterCode=@RegisterCode) "+
										"and (SchoolID=@SchoolID) order by ClassCode Desc", conn);
            cmd.CommandType = CommandType.Text;
            cmd.CommandTimeout = 0;



            cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            conn.Open();

            SqlDataReader objdread = cmd.ExecuteReader();

            // If no row matches, or an error is caught, the method returns 0. That is the same
            // result as a fully paid registration.
            if (objdread.Read())
            {
                RemainValue = Convert.ToInt32 (objdread.GetValue(0).ToString());
            }

            objdread.Close();

        }
        catch (SqlException Exp)
        {
            Literal1.Text = "خطای پایگاه داده" + Exp.Message;
        }
        catch (Exception Exp)
        {
            Literal1.Text = Exp.Message;
        }
        finally
        {
            conn.Close();
        }


        return RemainValue;
    }
    protected void Button1_Click(object sender, EventArgs e)
    {

        // Only an empty box is rejected; any other text is passed on unchanged.
        if (txtPayAmount.Text == "")
        {
            lblmessage.Text = "لطفا مبلغ را وارد نمائید";
            return;
        }

        // This needs a row to have been chosen first, because ViewState["RegCode"] is set only in
        // Repeater1_ItemCommand. Without it, ToString throws a NullReferenceException.
        Response.Redirect("~/Students/EPayment.aspx?Reg=" + ViewState["RegCode"].ToString() + "&Amount=" + txtPayAmount.Text);
    }
}
