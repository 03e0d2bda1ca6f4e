/*
 * Builds a student's summary page from the StdCookie cookie. It reads the national code and school
 * ID from the cookie, checks page access, then fills seven repeaters: registrations, received
 * payments, due payments, payment info, stuffs, discounts and waiting-list levels. It also sets a
 * formatted stuffs total. Each loader opens its own SQL connection, binds a data reader straight
 * to its repeater and writes any error to its own literal, so a failing section leaves the others
 * filled. The loaders read NCode and SchoolID from ViewState, so Page_Load must store both before
 * calling any of them.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Students_Summery : System.Web.UI.Page
{
    /// <summary>
    /// std supplies the page-access check and the permission list; mDate supplies the money
    /// formatting used for the stuffs total.
    /// </summary>
    Students std = new Students();
    MyDate mDate = new MyDate();

    /// <summary>
    /// There is no IsPostBack check, so access is rechecked and every section is queried again on
    /// each request, postbacks included.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Three guards in turn send the user to login: the cookie is missing, one of its two keys
        // is missing, or a key holds an empty string. Response.Redirect with one argument ends the
        // response, so the else branches never run after it.
        if (Request.Cookies["StdCookie"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
        }
        else
        {
            if (Request.Cookies["StdCookie"]["NCode"] == null || Request.Cookies["StdCookie"]["SchoolID"] == null)
            {
                Response.Redirect("~/Students/Login.aspx");
            }
            else
            {
                if (Request.Cookies["StdCookie"]["NCode"].ToString() == "" || Request.Cookies["StdCookie"]["SchoolID"].ToString() == "")
                {
                    Response.Redirect("~/Students/Login.aspx");
                }
                else
                {
                    // ViewState holds both values because every loader below reads them from there
                    // rather than from the cookie.
                    ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
                    ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();
                    // The Guid constructor throws FormatException when SchoolID is not GUID text,
                    // and nothing here catches it.
                    Guid schoolId = new Guid(ViewState["SchoolID"].ToString());

                    //check access
                    if (!std.StudentAccessPage(schoolId, 23))
                    {
                        // The return stops the loaders from running for a student who fails the
                        // access check.
                        Response.Redirect("~/Students/AccessDenied.aspx");
                        return;
                    }


                    // The loaders are independent and can run in any order. Only
                    // GetSumStdudentStuffs and GetAllStdudentStuffsInfo share an error literal, so
                    // the later call's message is the one left showing.
                    LoadRegisterLevels(ViewState["NCode"].ToString());
                    GetAllPaymentRows(ViewState["NCode"].ToString());
                    GetAllPaymentDue(ViewState["NCode"].ToString());
                    GetAllPaymentInfo(ViewState["NCode"].ToString());
                    GetAllStdudentStuffsInfo(ViewState["NCode"].ToString());
                    lblStuffSum.Text = GetSumStdudentStuffs(ViewState["NCode"].ToString());
                    GetAllDiscounts(ViewState["NCode"].ToString());
                    LoadWaitLevels(ViewState["NCode"].ToString());

                    // The returned list names the page sections to hide for this school.
                    System.Collections.ArrayList arrItems = std.StudentAccessPermission(schoolId);

                    // Each entry is compared with six fixed names. Unknown entries are ignored, a
                    // duplicate just hides the same section again, and sections not listed keep
                    // their current visibility.
                    for (int i = 0; i < arrItems.Count; i++)
                    {
                        if (arrItems[i].ToString() == "item1")
                        {
                            item1.Visible = false;
                        }
                        if (arrItems[i].ToString() == "item2")
                        {
                            item2.Visible = false;
                        }

                        if (arrItems[i].ToString() == "item3")
                        {
                            item3.Visible = false;
                        }


                        if (arrItems[i].ToString() == "item4")
                        {
                            item4.Visible = false;
                        }


                        if (arrItems[i].ToString() == "item5")
                        {
                            item5.Visible = false;
                        }

                        if (arrItems[i].ToString() == "item6")
                        {
                            item6.Visible = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Binds this student's rows from RegisterReportView to Repeater1, newest RegisterCode first,
    /// and shows errors in FailureText.
    /// </summary>
    public void LoadRegisterLevels(string NCode)
    {
        
        string connection = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connection);
        try
        {
            string CommandText = "Select * From RegisterReportView  where (NCode=@NCode) And (SchoolID=@SchoolID) order by RegisterCode Desc";
            SqlCommand comm = new SqlCommand(CommandText, conn);
            comm.CommandType = CommandType.Text;
            // A CommandTimeout of 0 lets the query run with no time limit.
            comm.CommandTimeout = 0;
            comm.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            // SchoolID goes in as the string held in ViewState, so AddWithValue types the
            // parameter as text and SQL Server converts it when comparing.
            comm.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            conn.Open();
            SqlDataReader myData;
            myData = comm.ExecuteReader();
            // DataBind reads the whole reader while the connection is still open, which is why the
            // reader is closed only after binding.
            Repeater1.DataSource = myData;
            Repeater1.DataBind();
            myData.Close();
        }
        catch (System.Data.SqlClient.SqlException ex)
        {
            FailureText.Text = "خطای پایگاه داده" + ex.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            // The finally closes the connection whether the bind succeeded or threw, so a failure
            // leaves no connection open.
            conn.Close();
        }
    }
    
    /// <summary>
    /// Binds the result of the GetAllPaymentsInfo stored procedure to Repeater2. No CommandTimeout
    /// is set here, so the default of 30 seconds applies.
    /// </summary>
    public void GetAllPaymentInfo(string NCode)
    {
      
        string connection = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connection);
        try
        {
            string CommandText = "GetAllPaymentsInfo";  
            SqlCommand comm = new SqlCommand(CommandText, conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            comm.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            conn.Open();
            SqlDataReader myData;
            myData = comm.ExecuteReader();
            Repeater2.DataSource = myData;
            Repeater2.DataBind();
            myData.Close();
        }
        catch (System.Data.SqlClient.SqlException ex)
        {
            PaymentFailure.Text = "خطای پایگاه داده:" + ex.Message;
        }
        catch (Exception ex)
        {
            PaymentFailure.Text = ex.Message;
        }
        finally
        {
            conn.Close();
        }
    }

    /// <summary>
    /// Binds the GetAllStdudentStuffsInfo stored procedure's rows to Repeater3 and shows errors in
    /// StuffFailure.
    /// </summary>
    public void GetAllStdudentStuffsInfo(string NCode)
    {
        string connection = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connection);
        try
        {
            string CommandText = "GetAllStdudentStuffsInfo";
            SqlCommand comm = new SqlCommand(CommandText, conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            comm.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            conn.Open();
            SqlDataReader myData;
            myData = comm.ExecuteReader();
            Repeater3.DataSource = myData;
            Repeater3.DataBind();
            myData.Close();
        }
        catch (System.Data.SqlClient.SqlException ex)
        {
            StuffFailure.Text = "خطای پایگاه داده:" + ex.Message;
        }
        catch (Exception ex)
        {
            StuffFailure.Text = ex.Message;
        }
        finally
        {
            conn.Close();
        }
    }

    /// <summary>
    /// Returns this student's stuffs total as formatted text by running the GetSumStdudentStuffs
    /// stored procedure.
    /// </summary>
    public string GetSumStdudentStuffs(string NCode)
    {
        // The value "0" is returned unchanged when the procedure yields no row or any exception is
        // caught.
        string ReturnValue = "0";

        string connection = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connection);
        try
        {
            string CommandText = "GetSumStdudentStuffs";
            SqlCommand comm = new SqlCommand(CommandText, conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            comm.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            conn.Open();
            SqlDataReader myData;
            myData = comm.ExecuteReader();
            if (myData.Read())
            {
                // Only the first row is read. If SumStuffs is DBNull, ToString gives an empty
                // string, and that is what reaches numberToMoney.
                ReturnValue = mDate.numberToMoney(myData["SumStuffs"].ToString(),true);
            }
            myData.Close();
        }
        catch (System.Data.SqlClient.SqlException ex)
        {
            // This writes to the same StuffFailure literal as GetAllStdudentStuffsInfo, and its
            // message replaces any text already there.
            StuffFailure.Text = "خطای پایگاه داده:" + ex.Message;
        }
        catch (Exception ex)
        {
            StuffFailure.Text = ex.Message;
        }
        finally
        {
            conn.Close();
        }

        return ReturnValue;
    }

    /// <summary>
    /// Binds every row of RecievedPayments_View for this student to Repeater4 in the order the
    /// server returns them, since no ORDER BY is given.
    /// </summary>
    public void GetAllPaymentRows(string NCode)
    {
        string connection = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connection);
        try
        {
            string CommandText = "Select * from RecievedPayments_View Where NCode=@NCode And (SchoolID=@SchoolID) ";
            SqlCommand comm = new SqlCommand(CommandText, conn);
            comm.CommandType = CommandType.Text;
            comm.CommandTimeout = 0;
            comm.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            comm.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

            conn.Open();
            SqlDataReader myData;
            myData = comm.ExecuteReader();
            Repeater4.DataSource = myData;
            Repeater4.DataBind();
            myData.Close();
        }
        catch (System.Data.SqlClient.SqlException ex)
        {
            Literal1.Text = "خطای پایگاه داده:" + ex.Message;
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

    public void GetAllPaymentDue(string NCode)
    {
        string connection = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connection);
        try
        {
            // Only these eight columns are selected, so Repeater5 items can use no other fields.
            string CommandText = "Select TermName,LevelName,amount,dueDate,PayAmount,payoffDate,Dirkard,PenaltyAmount from PaymentDueDatesView Where NCode=@NCode And SchoolID=@SchoolID ";
            SqlCommand comm = new SqlCommand(CommandText, conn);
            comm.CommandType = CommandType.Text;
            comm.CommandTimeout = 0;
            comm.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            comm.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            conn.Open();
            SqlDataReader myData;
            myData = comm.ExecuteReader();
            Repeater5.DataSource = myData;
            Repeater5.DataBind();
            myData.Close();
        }
        catch (System.Data.SqlClient.SqlException ex)
        {
            Literal2.Text = "خطای پایگاه داده:" + ex.Message;
        }
        catch (Exception ex)
        {
            Literal2.Text = ex.Message;
        }
        finally
        {
            conn.Close();
        }
    }

    /// <summary>
    /// Binds this student's discounts to Repeater6 with only the Discount, DiscountName,
    /// Description and isOK columns, and shows errors in Literal3.
    /// </summary>
    public void GetAllDiscounts(string NCode)
    {
        string connection = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connection);
        try
        {
            string CommandText = "Select Discount,DiscountName,Description,isOK  from DiscountsView Where NCode=@NCode  And SchoolID=@SchoolID ";
            SqlCommand comm = new SqlCommand(CommandText, conn);
            comm.CommandType = CommandType.Text;
            comm.CommandTimeout = 0;
            comm.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            comm.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            conn.Open();
            SqlDataReader myData;
            myData = comm.ExecuteReader();
            Repeater6.DataSource = myData;
            Repeater6.DataBind();
            myData.Close();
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
            conn.Close();
        }
    }

    /// <summary>
    /// Binds the GetStudentWaitList stored procedure's rows to Repeater7. Unlike the other loaders,
    /// it takes NCode from its parameter rather than from ViewState.
    /// </summary>
    public void LoadWaitLevels(string NCode)
    {

        string connection = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connection);
        try
        {
            string CommandText = "GetStudentWaitList";
            SqlCommand comm = new SqlCommand(CommandText, conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.CommandTimeout = 0;
            comm.Parameters.AddWithValue("@NCode", NCode);         
            comm.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            // DBNull.Value sends SQL NULL for @WebID. A C# null here would leave the parameter
            // unsent.
            comm.Parameters.AddWithValue("@WebID",System.DBNull.Value);


            conn.Open();
            SqlDataReader myData;
            myData = comm.ExecuteReader();
            Repeater7.DataSource = myData;
            Repeater7.DataBind();
            myData.Close();
        }
        catch (System.Data.SqlClient.SqlException ex)
        {
            Literal4.Text = "خطای پایگاه داده: " + ex.Message.ToString();
        }
        catch (Exception ex)
        {
            Literal4.Text = ex.Message;
        }
        finally
        {
            conn.Close();
        }
    }

    /// <summary>
    /// Maps a one-letter status to an icon path. For example, "P" gives img/ok.png, "F" gives
    /// img/no.png and "C" gives img/Condition.png. Any other value, including null or an empty
    /// string, falls through to the question-mark image.
    /// </summary>
    public string GetStatusImgPath(string status) 
    {
        string ImageUrl = "img/question_white.png";

        switch (status)
        {
            case "P": ImageUrl = "img/ok.png";
                break;
            case "F": ImageUrl = "img/no.png";
                break;
            case "C": ImageUrl = "img/Condition.png";
                break;
        }
        return ImageUrl;
    }
}
