/*
 * Reads a school id and first and last names from the query string on each page load, passes them
 * to the SearchStudents2 stored procedure and binds the returned rows to Repeater3, showing any
 * error text in FailureText.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Admin_SearchStudent : System.Web.UI.Page
{
    /// <summary>
    /// Filled by Page_Load and read by GetStudents, so Page_Load must set them before the search
    /// runs.
    /// </summary>
    string SchoolID, Fname, Lname;
    protected void Page_Load(object sender, EventArgs e)
    {
        SchoolID = Request.QueryString["schoolid"];
        Fname = Request.QueryString["fname"];
        Lname = Request.QueryString["lname"];
        GetStudents();
    }
    protected void GetStudents()
    {
        string connStr = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection connection = new SqlConnection(connStr);
        try
        {
                SqlCommand command = new SqlCommand("SearchStudents2", connection);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddWithValue("@SchoolID", SchoolID);
                // Replaces the Persian yeh and keheh letters with their Arabic forms before
                // passing the names; a missing fname or lname gives null here, and the resulting
                // exception lands in the general catch.
                command.Parameters.AddWithValue("@FName",Fname.Replace('ی','ي').Replace('ک','ك'));
                command.Parameters.AddWithValue("@LName", Lname.Replace('ی', 'ي').Replace('ک', 'ك'));
                connection.Open();
                SqlDataReader dr = command.ExecuteReader();
                // The repeater reads straight from the open reader, so binding must finish before
                // dr.Close.
                Repeater3.DataSource = dr;
                Repeater3.DataBind();
                dr.Close();
           
        }
        catch (SqlException ex)
        {
            FailureText.Text = "خطای پایگاه داده" + ex.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            // Runs after success or either catch, so the connection is closed on every path.
            connection.Close();
        }
    }
}
