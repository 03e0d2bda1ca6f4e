/*
 * Shows a teacher's paged message list, either received messages filtered by deleted flag and type
 * or the sent messages. Page_Load checks the session and access, copies the query-string filters
 * into ViewState, asks a count procedure for the total and works out the From/To row range, then
 * calls FillData. FillData reads one page from the matching procedure and binds it to the
 * repeater. The delete command on a row calls a delete procedure and rebinds the same page through
 * FillData. All three methods reuse the same ViewState keys.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Web.Configuration;

public partial class Teachers_Inbox2 : System.Web.UI.Page
{
    Students std = new Students();
    int PageSize=15;
    Teachers tchr = new Teachers();


    protected void Page_Load(object sender, EventArgs e)
    {

        // Both session keys must be present. SchoolID is parsed as a Guid just below, so it must
        // also hold Guid text.
        if ((Session["TeacherCode"] == null) ||
            (Session["SchoolID"] == null))
        {

            Response.Redirect("~/Teachers/Login.aspx");
            return;
        }


        Guid SchoolID = new Guid(Session["SchoolID"].ToString());

        // The query-string values are kept in ViewState so that FillData reads the same filters
        // when a repeater command rebinds after a postback. PageIndex must be supplied for the
        // page arithmetic to be meaningful.
        if (Request.QueryString["pageindex"] != null)
        {
            ViewState["PageIndex"] = Request.QueryString["pageindex"];
        }

        if (Request.QueryString["typ"] != null)
        {
            ViewState["typ"] = Request.QueryString["typ"];
        }


        if (Request.QueryString["del"] != null)
        {
            ViewState["del"] = Request.QueryString["del"];
        }

        if (Request.QueryString["sent"] != null)
        {
            ViewState["sent"] = Request.QueryString["sent"];
        }


        ViewState["SchoolID"] = SchoolID;
        ViewState["TeacherCode"] = Session["TeacherCode"];

        // Without the access check passing, the page writes a red notice, hides pnlAll and returns
        // before any message query runs.
        if (!tchr.TeacherAccessPage(SchoolID, 6))
        {
            Response.Write("<span style='color:red;'>شما دسترسی به این امکان را ندارید</span>");
            pnlAll.Visible = false;
            return;
        }
        // On a postback the count and the range are not recomputed. From, To and TotalRecords keep
        // the values stored on the first request.
        if (IsPostBack)
            return;

        // This default range stays in place when the count row is missing, is NULL or is zero.
        ViewState["From"] = 0;
        ViewState["To"] = 0;

        // Only the value "1" selects the sent view. Any other value, or none, falls through to the
        // received view.
        if (ViewState["sent"] != null && ViewState["sent"].ToString() == "1")
        {

            try
            {
                Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
                Cmd = new SqlCommand("SelectAllSentTeacherMessagesCount", Cnc);
                Cmd.CommandType = CommandType.StoredProcedure;

                Cmd.Parameters.AddWithValue("@MessageType", 0);
                Cmd.Parameters.AddWithValue("@TeacherCode", ViewState["TeacherCode"]);
                Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);


                Cnc.Open();
                reader = Cmd.ExecuteReader();


                if (reader.Read() && !reader.IsDBNull(0))
                {

                    int from = 0;
                    int to = 0;

                    ViewState["TotalRecords"] = Convert.ToInt32(reader[0]);

                    if (ViewState["TotalRecords"].ToString() == "0")
                    {
                        from = 0;
                        to = 0;
                    }
                    else
                    {
                        // For example, with PageIndex 3 and PageSize 15, from = 15*2+1 = 31 and to
                        // = 45. With 40 total records, `to` is then clamped to 40.
                        from = (PageSize * (Convert.ToInt32(ViewState["PageIndex"]) - 1)) + 1;
                        to = PageSize * (Convert.ToInt32(ViewState["PageIndex"]));

                        if (to > Convert.ToInt32(ViewState["TotalRecords"]))
                            to = Convert.ToInt32(ViewState["TotalRecords"]);


                        ViewState["From"] = from;
                        ViewState["To"] = to;
                    }
                }


                // The reader and the connection are closed before FillData, because FillData
                // assigns new objects to the same shared Cnc, Cmd and reader fields.
                reader.Close();
                Cnc.Close();
                FillData();
            }
            catch (Exception ex)
            {
                // Errors are written into the response, so a bad PageIndex or a database failure
                // still renders the rest of the page.
                Response.Write(ex.Message);
            }
        }
        else
        {

            try
            {
                Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
                Cmd = new SqlCommand("SelectAllTeacherMessagesCount", Cnc);
                Cmd.CommandType = CommandType.StoredProcedure;

                // Unlike the sent view, this count is filtered by the deleted flag and the type.
                // Both are null when the query string omits them.
                Cmd.Parameters.AddWithValue("@Deleted", ViewState["del"]);
                Cmd.Parameters.AddWithValue("@MessageType", ViewState["typ"]);
                Cmd.Parameters.AddWithValue("@TeacherCode", ViewState["TeacherCode"]);
                Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);


                Cnc.Open();
                reader = Cmd.ExecuteReader();


                if (reader.Read() && !reader.IsDBNull(0))
                {

                    int from = 0;
                    int to = 0;

                    ViewState["TotalRecords"] = Convert.ToInt32(reader[0]);

                    if (ViewState["TotalRecords"].ToString() == "0")
                    {
                        from = 0;
                        to = 0;
                    }
                    else
                    {
                        from = (PageSize * (Convert.ToInt32(ViewState["PageIndex"]) - 1)) + 1;
                        to = PageSize * (Convert.ToInt32(ViewState["PageIndex"]));

                        if (to > Convert.ToInt32(ViewState["TotalRecords"]))
                            to = Convert.ToInt32(ViewState["TotalRecords"]);


                        ViewState["From"] = from;
                        ViewState["To"] = to;
                    }
                }


                reader.Close();
                Cnc.Close();
                FillData();
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }
    }


    /// <summary>
    /// These are shared by Page_Load and FillData. Each query overwrites them, so only one query
    /// may be open at a time.
    /// </summary>
    SqlConnection Cnc;
    SqlCommand Cmd;
    SqlDataReader reader;


     void FillData()
    {
        if (ViewState["sent"] != null && ViewState["sent"].ToString()=="1")
        {
            try
            {
                Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
                Cmd = new SqlCommand("SelectAllSentTeacherMessages", Cnc);
                Cmd.CommandType = CommandType.StoredProcedure;

                // The sent view ignores the typ and del filters and always asks for message type
                // 0.
                Cmd.Parameters.AddWithValue("@MessageType", 0);
                Cmd.Parameters.AddWithValue("@TeacherCode", ViewState["TeacherCode"]);
                Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                Cmd.Parameters.AddWithValue("@PageNo", ViewState["PageIndex"]);
                Cmd.Parameters.AddWithValue("@RowCount", PageSize);

                Cnc.Open();
                reader = Cmd.ExecuteReader();


                // The repeater reads straight from the open reader, so the connection must stay
                // open until DataBind has consumed every row.
                rptrMessages.DataSource = reader;
                rptrMessages.DataBind();

                Cnc.Close();
            }
            catch (Exception ex) {
                Response.Write(ex.Message);
            }
        }
        else
        {
            try
            {
                Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
                Cmd = new SqlCommand("SelectAllTeacherMessages", Cnc);
                Cmd.CommandType = CommandType.StoredProcedure;

                Cmd.Parameters.AddWithValue("@Deleted", ViewState["del"]);
                Cmd.Parameters.AddWithValue("@MessageType", ViewState["typ"]);
                Cmd.Parameters.AddWithValue("@TeacherCode", ViewState["TeacherCode"]);
                Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                Cmd.Parameters.AddWithValue("@PageNo", ViewState["PageIndex"]);
                Cmd.Parameters.AddWithValue("@RowCount", PageSize);

                Cnc.Open();
                reader = Cmd.ExecuteReader();


                rptrMessages.DataSource = reader;
                rptrMessages.DataBind();

                Cnc.Close();
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }

       
    }



    /// <summary>
    /// Handles the repeater's delMsg command, whose argument is the message id. Other command names
    /// are ignored.
    /// </summary>
    protected void rptr_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "delMsg")
        {
            int MessageID = Convert.ToInt32(e.CommandArgument);
            string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection cnn = new SqlConnection(connectionString);

            try
            {
                SqlCommand cmd = new SqlCommand("DeleteMessages", cnn);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.AddWithValue("@MessageID", e.CommandArgument);

                cnn.Open();
                // The list is rebound only when the procedure reports at least one affected row.
                // Otherwise the current rows stay as rendered.
                if (cmd.ExecuteNonQuery() > 0)
                {
                    FillData();
                }
            }
            catch (Exception ex)
            {
                // Database errors are shown in FailureText instead of being written into the
                // response.
                FailureText.Text = "خطای پایگاه داده:" + ex.Message;
            }
            // This runs on both the success and the failure path, because the catch does not
            // rethrow.
            cnn.Close();
        }
    }


    /// <summary>
    /// There is no body here. A click only causes a postback, and Page_Load returns on postbacks
    /// before querying anything.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {

    }
}
