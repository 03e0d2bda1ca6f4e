/*
 * Shows a logged-in student how much is still owed on one registration and forwards a chosen
 * payment amount to the payment page. Page_Load first requires the NCode and SchoolID session
 * values, then on first load reads RegCode from the query string and asks GetRemain for the
 * remaining amount. GetRemain's result fills both the formatted display box and the editable
 * payment box. The RegCode is kept in ViewState so the button handler can build the redirect after
 * a postback.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class Students_RegistrationInfo : System.Web.UI.Page
{
    
    private MyDate mydate = new MyDate();

    protected void Page_Load(object sender, EventArgs e)
    {
        // Both session values are later used as query parameters in GetRemain, so a missing one
        // sends the user back to the default page.
        if (Session["NCode"] == null || Session["SchoolID"] == null)
        {
            Response.Redirect("~/Default.aspx");
            return;
        }

        // Skipping postbacks keeps the amount the user typed in txtPayment from being overwritten.
        if (IsPostBack)
            return;

        // A missing PayActive key gives null, which fails the comparison and hides the panel.
        if (System.Configuration.ConfigurationManager.AppSettings["PayActive"] != "2372")
        {
            Panel1.Visible = false;
        }
        else
        {
            Panel1.Visible = true;
        }

        // With no RegCode in the query string, no lookup happens and both boxes stay as declared.
        ViewState["RegisterCode"] = Request.QueryString["RegCode"];
        if (ViewState["RegisterCode"] != null)
        {
            // GetRemain returns 0 when no row matches or a database error occurs, so 0 is shown in
            // those cases.
            ViewState["Salary"] = GetRemain(Convert.ToInt32(ViewState["RegisterCode"].ToString()));
            if (ViewState["Salary"] != null)
            {
                this.txtFinalSalary.Text = mydate.numberToMoney(ViewState["Salary"].ToString(), true);
                this.txtPayment.Text = ViewState["Salary"].ToString();

            }
        }



    }
    protected void btnReg_Click(object sender, EventArgs e)
    {
        // Only empty text or exactly "0" is rejected; anything else is passed on as typed.
        if (txtPayment.Text == "" || txtPayment.Text == "0")
        {
            FailureText.Text = "لطفا مبلغ پرداختی را وارد نمائید";
            return;
        }

        Response.Redirect("EPayment.aspx?Reg=" + ViewState["RegisterCode"].ToString() + "&Amount=" + txtPayment.Text);
    }

    public int GetRemain(int RegisterCode)
    {
        int result = 0;
        string myConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection myConnection = new SqlConnection(myConnectionString);
        try
        {
            // Rows are filtered by student, school and registration; if several match, only the
            // first one read is used, which is the highest ClassCode. IsNull turns a null Remain
            // into 0.
            SqlCommand myCommand = new SqlCommand("Select IsNull(Remain , 0) as Remain From RegisterReportView " +
                                                        " where (NCode=@NCode) And (RegisterCode=@RegisterCode) and (SchoolID=@SchoolID) order by ClassCode Desc", myConnection);
            myCommand.CommandType = CommandType.Text;
                // A timeout of 0 makes ADO.NET wait without limit.
                myCommand.CommandTimeout = 0;
                myCommand.Parameters.AddWithValue("@NCode", Session["NCode"].ToString());
                myCommand.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);                                        
                myCommand.Parameters.AddWithValue("@RegisterCode", RegisterCode);
                myConnection.Open();
                SqlDataReader myReader = myCommand.ExecuteReader();
                if (myReader.Read())
                {
                    result = Convert.ToInt32(myReader.GetValue(0).ToString());
                }
                myReader.Close();
        }
        catch (SqlException myerror)
        {
            // On failure the message goes to FailureText and result stays 0.
            FailureText.Text = "خطای پایگاه داده" + myerror.Message;
        }
        catch (Exception x)
        {
            FailureText.Text = x.Message;
        }
        finally
        {
            // The finally block closes the connection whether the query succeeded or threw.
            myConnection.Close();
        }
        return result;
    }
}
