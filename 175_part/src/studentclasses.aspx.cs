/*
 * Shows a signed-in student's class registrations at one school, with each class's meeting times
 * nested under it, and lets the student delete a registration. Page_Load checks the StdCookie
 * values, copies NCode and SchoolID into ViewState, and on first load checks page access before
 * LoadRegisterLevels binds the outer repeater. As each outer row binds, Repeater1_ItemDataBound
 * loads that class's times into an inner repeater with its own query. A delete runs a stored
 * procedure and, only when it reports affected rows, removes documents and discounts and rebinds
 * the list. Errors are written to FailureText, not thrown.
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

public partial class Students_StudentClasses : System.Web.UI.Page
{
    /// <summary>
    /// Used for the page access check and for deleting discounts.
    /// </summary>
    Students std = new Students();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.Cookies["StdCookie"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }

        // A missing subkey, or an empty one at the next check, also sends the student to login.
        // These checks run on postbacks too, so later handlers always find non-empty NCode and
        // SchoolID in ViewState.
        if (Request.Cookies["StdCookie"]["NCode"] == null || Request.Cookies["StdCookie"]["SchoolID"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }

        if (Request.Cookies["StdCookie"]["NCode"].ToString() == "" || Request.Cookies["StdCookie"]["SchoolID"].ToString() == "")
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }

        ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
        ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();



        // On postbacks the repeater comes back from view state, and the delete handler rebinds it
        // itself.
        if (IsPostBack)
            return;

        // new Guid throws a FormatException if the cookie value is not a GUID, and nothing here
        // catches it.
        Guid SchID = new Guid(ViewState["SchoolID"].ToString());
        if (!std.StudentAccessPage(SchID, 8))
        {
            Response.Redirect("~/Students/AccessDenied.aspx");
            return;
        }


        LoadRegisterLevels(ViewState["NCode"].ToString());

    }
    /// <summary>
    /// Binds Repeater1 directly to a live SqlDataReader, with the highest class codes first.
    /// DataBind raises ItemDataBound for every row while this reader and connection are still open.
    /// </summary>
    public void LoadRegisterLevels(string NCode)
    {
        string db = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection cnn = new SqlConnection(db);

        try
        {
            SqlCommand cmd = new SqlCommand("Select RegisterCode,Sent,ClassCode,ClassTitle,TermName,LevelName,BeginDate,EndDate,ExamDate,ClassTypeName,TeacherFullName,isOK,LevelGrpName From RegisterReportView  where (NCode=@NCode) And (SchoolID = @SchoolID) order by ClassCode Desc", cnn);
            cmd.CommandType = CommandType.Text;
            // Zero means the command has no time limit.
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cnn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            Repeater1.DataSource = dr;
            Repeater1.DataBind();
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
            cnn.Close();
        }
    }
    /// <summary>
    /// Header, footer and separator items are skipped. The class code comes from the row's bound
    /// lblClassCode label. If the template lacks Repeater2 or lblClassCode, the resulting
    /// NullReferenceException is caught below and shown.
    /// </summary>
    protected void Repeater1_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        RepeaterItem ri = e.Item;
        if (ri.ItemType == ListItemType.Item || ri.ItemType == ListItemType.AlternatingItem)
        {
            Repeater innerRepeater = (Repeater)ri.FindControl("Repeater2");
            Label lblClassCode = (Label)ri.FindControl("lblClassCode");

            string db = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            // A second connection is needed because the outer reader still holds the page's first
            // connection busy.
            SqlConnection cnn = new SqlConnection(db);

            try
            {
                SqlCommand cmd = new SqlCommand("Select DayName,TimeName,RoomName From ClassTimesView  where (ClassCode=@ClassCode) And (SchoolID=@SchoolID) order by DayID", cnn);
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 0;
                cmd.Parameters.AddWithValue("@ClassCode", lblClassCode.Text);
                cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                cnn.Open();
                SqlDataReader dr = cmd.ExecuteReader();
                innerRepeater.DataSource = dr;
                innerRepeater.DataBind();
                dr.Close();

            }

            catch (SqlException ex)
            {
                // Each failing row overwrites FailureText and later rows keep binding, so only the
                // last message stays.
                FailureText.Text = "خطای پایگاه داده" + ex.Message;
            }

            catch (Exception ex)
            {
                FailureText.Text = ex.Message;
            }


            finally
            {
                cnn.Close();
            }
        }
    }
    /// <summary>
    /// Handles delReg commands whose CommandArgument carries the RegisterCode. Convert.ToInt32 runs
    /// outside the try, so a non-numeric argument throws.
    /// </summary>
    protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
    {

        if (e.CommandName == "delReg")
        {
            int RegCode = System.Convert.ToInt32(e.CommandArgument);
            string db = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection cnn = new SqlConnection(db);
            try
            {
                SqlCommand cmd = new SqlCommand("DeleteRegistration", cnn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@RegisterCode", e.CommandArgument);
                cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);


                cnn.Open();
                // If the procedure reports zero or -1 affected rows, for example with NOCOUNT on,
                // cleanup and the rebind are skipped.
                if (cmd.ExecuteNonQuery() > 0)
                {
                    // Documents are removed first and discounts second, and then the list is
                    // reloaded so the deleted row disappears.
                    DeleteDocuments(RegCode);
                    std.DeleteDiscounts(RegCode, Guid.Parse(ViewState["SchoolID"].ToString()));
                    LoadRegisterLevels(ViewState["NCode"].ToString());
                }
            }
            catch (Exception ex)
            {
                FailureText.Text = "خطای پایگاه داده:" + ex.Message;
            }

            cnn.Close();

        }


    }
    /// <summary>
    /// Deletes the documents of one registration within the current school. A failure only sets
    /// FailureText, so the caller still goes on to delete discounts.
    /// </summary>
    protected void DeleteDocuments(int RegCode)
    {
        string db = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection cnn = new SqlConnection(db);
        try
        {

            SqlCommand cmd = new SqlCommand("DeleteDocumentByRegCode", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@RegisterCode", RegCode);
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

            cnn.Open();
            cmd.ExecuteNonQuery();


        }
        catch (Exception ex)
        {
            FailureText.Text = "خطای پایگاه داده:" + ex.Message;
        }
        cnn.Close();
    }
}
