/*
 * Handles a payment gateway's return to the site: it reads the au and rs request values, asks the
 * FENRERA.EShopServiceSoapClient service for the status of that authority, and shows the result.
 * When the service reports success and no Payments row already carries that authority for the
 * session's school, it gathers registration fields through FillReqFlds and GetEPaymentTypeCode
 * into page fields and ViewState, inserts the payment through insert_Payments, and then calls the
 * Students confirmation methods. Session must already hold SchoolID, NCode, RegCode and Amount.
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


public class Students_CallBack : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected Literal FailureText;
    protected Label lblMessage;
    protected Label lblResult;
    protected Label lblAuthority;
    protected Label lblID;
    protected HyperLink HyperLink1;

    /// <summary>
    /// These fields are set by FillReqFlds and GetEPaymentTypeCode and read by the insert in
    /// Page_Load, so they only hold data after FillReqFlds has run in the same request.
    /// </summary>
    SqlConnection conn;
    SqlCommand Cmd;
    string SchlCode;
    int PeymentTypeCode;
    DateTime PaymentDate;
    int GroupID;
    string stdCode;
    int TermCode;

    String Description = "پرداخت اینترنتی شهریه";
    Students std = new Students();

    protected void Page_Load(object sender, EventArgs e)
    {
        String StrConnectionStringSolmedex = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        conn = new SqlConnection(StrConnectionStringSolmedex);
        try
        {

            FENRERA.EShopServiceSoapClient EShop = new FENRERA.EShopServiceSoapClient();
            string au = Request.Params["au"];
            string rs = Request.Params["rs"];
            // Any rs other than "0", or a missing au, goes straight to the failure message without
            // asking the service.
            if (rs == "0" && au != null)
            {
                // A non-numeric au throws FormatException here, which lands in the general catch
                // and shows the exception text.
                long AU_Num = long.Parse(au);
                byte Status = 0;
                EShop.PinPaymentEnquiry(System.Web.Configuration.WebConfigurationManager.AppSettings["loginAccount"], AU_Num, ref Status);
                // Casting the byte to the enum gives its member name, or the bare number when the
                // byte matches no member.
                lblMessage.Text = ((FENRERASolmedex.PgwStatus)Status).ToString();
                // A callback whose authority is already recorded as a payment is a reload or replay: nothing more is inserted.
                SqlCommand Chk = new SqlCommand("Select Count(*) From Payments Where (ReferenceBank=@ReferenceBank) And (SchoolID=@SchoolID) ", conn);
                Chk.Parameters.AddWithValue("@ReferenceBank", au);
                Chk.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);
                conn.Open();
                bool Recorded = Convert.ToInt32(Chk.ExecuteScalar()) > 0;
                conn.Close();
                // Both conditions are needed: a successful status that is already recorded inserts
                // nothing and leaves only the status text shown.
                if (Status == (byte)FENRERASolmedex.PgwStatus.pgwSuccessful && !Recorded)
                {
                    Guid SchoolID = new System.Guid(Session["SchoolID"].ToString());
                    Guid WebID = Guid.NewGuid();
                    // FillReqFlds calls GetEPaymentTypeCode, which replaces the conn field, so the
                    // insert command created below is bound to that new connection, closed by then
                    // and reopened before execution. Errors inside FillReqFlds are caught there,
                    // so the insert still runs with whatever fields were set.
                    FillReqFlds(Session["NCode"].ToString(), Convert.ToInt32(Session["RegCode"].ToString()));

                    Cmd = new SqlCommand("insert_Payments", conn);
                    Cmd.CommandType = CommandType.StoredProcedure;
                    // Read from ViewState because FillReqFlds stored it there earlier in this
                    // request.
                    Cmd.Parameters.AddWithValue("@PaymentCode", ViewState["PaymentCode"]);
                    Cmd.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);
                    Cmd.Parameters.AddWithValue("@SchlCode", SchlCode);
                    Cmd.Parameters.AddWithValue("@PeymentTypeCode", PeymentTypeCode);
                    // Amount must be an integer string in Session; anything else throws and is
                    // reported by the general catch.
                    Cmd.Parameters.AddWithValue("@PaymentAmount", Convert.ToInt32(Session["Amount"].ToString()));
                    Cmd.Parameters.AddWithValue("@DocNumber", au);
                    Cmd.Parameters.AddWithValue("@PaymentDate", PaymentDate);
                    Cmd.Parameters.AddWithValue("@Description", Description);
                    Cmd.Parameters.AddWithValue("@Sent", 3);
                    Cmd.Parameters.AddWithValue("@IsLone", 0);
                    Cmd.Parameters.AddWithValue("@GroupID", GroupID);
                    Cmd.Parameters.AddWithValue("@stdCode", stdCode);
                    Cmd.Parameters.AddWithValue("@TermCode", TermCode);
                    Cmd.Parameters.AddWithValue("@RegisterCode", Convert.ToInt32(Session["RegCode"].ToString()));
                    Cmd.Parameters.AddWithValue("@ReferenceBank", au);
                    Cmd.Parameters.AddWithValue("@ConfirmPayment", 1);
                    Cmd.Parameters.AddWithValue("@FromWeb", 1);
                    // The school GUID parsed above is passed with 0 as the second argument.
                    Cmd.Parameters.AddWithValue("@Account_Ref", std.GetAccountIDForGetway(SchoolID, 0));
                    Cmd.Parameters.AddWithValue("@WebID", WebID);


                    conn.Open();
                    Cmd.ExecuteNonQuery();
                    // These labels are set only after ExecuteNonQuery returns, so a failed insert
                    // never shows the success text.
                    lblAuthority.Text = "كد مرجع تراكنش: " + au;
                    lblResult.Text = "پرداخت شما با موفقيت انجام شد.";

                    // The three confirmation calls run only after a successful insert; an
                    // exception in any of them skips the rest and the Close below.
                    std.OK_Registration(Convert.ToInt32(Session["RegCode"]), Guid.Parse(Session["SchoolID"].ToString()));
                    std.OK_DiscountWithRegCode(Convert.ToInt32(Session["RegCode"]), Guid.Parse(Session["SchoolID"].ToString()));
                    std.OK_DocumentsWithRegCode(Convert.ToInt32(Session["RegCode"]), Guid.Parse(Session["SchoolID"].ToString()));

                    conn.Close();


                }
            }
            else
            {
                lblMessage.Text = "Failure!!!";
            }
        }
        catch (SqlException ex)
        {
            // Database errors show a fixed message, while other exceptions show their own text.
            lblMessage.Text = "خطاي پايگاه داده";

        }
       
        catch (Exception ex)
        {
            lblMessage.Text = ex.Message;
        }
        // Runs on every path, including after a caught exception; Close on an already closed
        // connection has no effect.
        lblMessage.Visible = true;
        conn.Close();
    }
    public int GetMinPaymentCode()
    {
        return std.GetLastTableID("WPayments");
    }

    public void FillReqFlds(string NCode, int RegisterCode)
    {
        // Stored in ViewState so Page_Load can read it as @PaymentCode.
        ViewState["PaymentCode"] = GetMinPaymentCode();
        PeymentTypeCode = GetEPaymentTypeCode();
        // Only the date part is kept, so the time is midnight of the current day.
        PaymentDate = System.DateTime.Now.Date;
        String StrConnectionStringSolmedex = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        // This local connection shadows the conn field, unlike GetEPaymentTypeCode, which assigns
        // the field.
        SqlConnection conn = new SqlConnection(StrConnectionStringSolmedex);
        try
        {
            SqlCommand Cmd = new SqlCommand("Select SchlCode,GroupID,stdCode,TermCode From RegisterReportView  where (NCode=@NCode) and (RegisterCode=@RegisterCode) and (SchoolID=@SchoolID) ", conn);
            Cmd.CommandType = CommandType.Text;
            Cmd.Parameters.AddWithValue("@NCode", Session["NCode"].ToString());
            Cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            Cmd.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);

            conn.Open();
            SqlDataReader dr = Cmd.ExecuteReader();
            // Only the first matching row is used; with no row the fields keep their earlier
            // values, null for the strings and 0 for the numbers.
            if (dr.Read())
            {
                SchlCode = dr.GetString(0);
                GroupID = dr.GetInt32(1);
                stdCode = dr.GetString(2);
                TermCode = dr.GetInt32(3);

            }
            dr.Close();
        }
        catch (SqlException ex)
        {
            // Unlike Page_Load, this message appends the SQL error text.
            lblMessage.Text = "خطای پایگاه داده" + ex.Message;
        }
        catch (Exception ex)
        {
            lblMessage.Text = ex.Message;
        }
        finally
        {
            conn.Close();
        }
    }
    public int GetEPaymentTypeCode()
    {
        String StrConnectionStringSolmedex = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        // Stays 0 when no electronic payment type exists for the school or when the query fails,
        // since the empty catch only moves on to finally.
        int PaymentTypeCode = 0;
        // Assigning the field rather than a local means later uses of conn in Page_Load refer to
        // this connection.
        conn = new SqlConnection(StrConnectionStringSolmedex);
        SqlCommand Cmd = new SqlCommand("Select PeymentTypeCode From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) ", conn);
        Cmd.CommandType = CommandType.Text;
        Cmd.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);
        try
        {
            conn.Open();
            SqlDataReader dr = Cmd.ExecuteReader();
            if (dr.Read())
            {
                PaymentTypeCode = dr.GetInt32(0);
            }
            dr.Close();
        }
        catch
        {

        }
        finally
        {
            conn.Close();
        }
        return PaymentTypeCode;
    }

}
