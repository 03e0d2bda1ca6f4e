/*
 * Records an online payment after the payment page returns to this one. The page reads au and rs
 * from the request and, only when rs is "0", asks the FENRERA service for the status of au. On
 * pgwSuccessful, FillReqFlds loads the next payment code, the e-payment type and the registration
 * fields into page fields. Page_Load then sends those, together with the session values SchoolID,
 * RegCode and Amount, to the insert_Payments procedure. The helper methods share the conn field
 * and each replaces it with a new connection. Every outcome ends as text in lblMessage, lblResult
 * and lblAuthority.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.Configuration;
using System.Web.UI.Adapters;
public partial class Admin_CallBack : System.Web.UI.Page
{
    SqlConnection conn;
    SqlCommand Cmd;
    string Description = "پرداخت اینترنتی " ;
    /// <summary>
    /// Holds the current highest PaymentCode; the insert uses one more than it.
    /// </summary>
    Int32  PaymentCode ;
    string SchlCode;
    Int32  PeymentTypeCode;
    DateTime PaymentDate;
    int  Sent = 3;
    Int32 GroupID;
    string stdCode;
    int TermCode;
    protected void Page_Load(object sender, EventArgs e)
    {
        string MyConnString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        conn = new SqlConnection(MyConnString);
        try
        {
            FENRERA.EShopServiceSoapClient fenreraService = new FENRERA.EShopServiceSoapClient();
            // Request.Params searches the query string, form, cookies and server variables, so au
            // and rs may come from any of them.
            string sAu = Request.Params["au"];
            string Rs = Request.Params["rs"];
            // Any other rs, or a missing au, only shows "Failure!!!" and writes nothing to the
            // database.
            if (Rs == "0" && sAu != null)
            {
                // A non-numeric au makes long.Parse throw, and the outer catch shows its message.
                long au = long.Parse(sAu);
                byte resultCode = 0;
                try
                {
                    // resultCode is passed by ref, so the status comes back through it rather than
                    // as a return value.
                    fenreraService.PinPaymentEnquiry(WebConfigurationManager.AppSettings["loginAccount"], au, ref resultCode);
                }
                catch (SqlException exp)
                {
                    lblMessage.Text = @"خطای پایگاه داده";
                    // Rethrowing hands the exception to the outer catch, which overwrites this
                    // label text with its own.
                    throw;
                }
                catch (Exception Exf)
                {
                    lblMessage.Text = Exf.Message;
                    throw;
                }
                

                // Casting the byte to PgwStatus makes the label show the enum name, or the bare
                // number if the value has no name.
                this.lblMessage.Text = ((FENRERASolmedex.PgwStatus)resultCode).ToString();

                if (resultCode == (byte)FENRERASolmedex.PgwStatus.pgwSuccessful)
                {
                    // This must run before the command is built, because it sets every page field
                    // that the parameters below read. A missing NCode or RegCode in the session
                    // throws here, and the outer catch reports it.
                    FillReqFlds ( Session["NCode"].ToString() , Convert.ToInt32( Session["RegCode"].ToString()) );
                    
                    Cmd  = new SqlCommand("insert_Payments", conn );
                    Cmd .CommandType = CommandType.StoredProcedure;
                    // With a current maximum of 41 the new row gets 42; an empty table gives 0, so
                    // the first row gets 1.
                    Cmd.Parameters.AddWithValue("@PaymentCode", PaymentCode + 1);
                    Cmd.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);
                    Cmd.Parameters.AddWithValue("@SchlCode", SchlCode);
                    Cmd.Parameters.AddWithValue("@PeymentTypeCode", PeymentTypeCode);
                    Cmd.Parameters.AddWithValue("@PaymentAmount",  Convert.ToInt32( Session["Amount"].ToString()));
                    // The authority number au is stored both as @DocNumber and as @ReferenceBank.
                    Cmd.Parameters.AddWithValue("@DocNumber", sAu);
                    Cmd.Parameters.AddWithValue("@PaymentDate", PaymentDate);
                    Cmd.Parameters.AddWithValue("@Description", Description );
                    Cmd.Parameters.AddWithValue("@Sent", Sent );
                    Cmd.Parameters.AddWithValue("@IsLone", 0);
                    Cmd.Parameters.AddWithValue("@GroupID", GroupID);
                    Cmd.Parameters.AddWithValue("@stdCode", stdCode);
                    Cmd.Parameters.AddWithValue("@TermCode", TermCode);
                    Cmd.Parameters.AddWithValue("@RegisterCode", Convert.ToInt32(Session["RegCode"].ToString()));
                    Cmd.Parameters.AddWithValue("@ReferenceBank", sAu);
                    Cmd.Parameters.AddWithValue("@ConfirmPayment", 1);
                    Cmd.Parameters.AddWithValue("@FromWeb", 1);

                    // At this point conn is the connection that GetEPaymentTypeCode created during
                    // FillReqFlds.
                    conn.Open();
                    Cmd.ExecuteNonQuery();
                    
                    lblAuthority.Text = "كد مرجع تراكنش: " + sAu;
                    lblResult.Text = "پرداخت شما با موفقيت انجام شد.";
                    conn.Close();
                }
            }
            else
            {
                lblMessage.Text = "Failure!!!";
            }
        }
        catch (SqlException sqlEx)
        {
            lblMessage.Text = @"خطاي پايگاه داده" + sqlEx.Message ;
        }
        catch (Exception ex)
        {
            lblMessage.Text = ex.Message;
        }
        lblMessage.Visible = true;
        // This second Close also covers paths where an exception skipped the close inside the try;
        // closing an already closed connection has no effect.
        conn.Close();

    }

    public Int32 GetMaxPaymentCode()
    {
        string MyConnString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        Int32 iPaymentCode = 0;

        conn = new SqlConnection(MyConnString);
        // IsNull turns the NULL that Max returns on an empty table into 0.
        SqlCommand Cmd = new SqlCommand("Select IsNull(Max(PaymentCode),0) as MaxPayCode From Payments " , conn);
        Cmd.CommandType = CommandType.Text;

        // Any failure is caught and ignored, so the method returns 0 and the next payment code
        // becomes 1.
        try
        {
            conn.Open();
            SqlDataReader Reader = Cmd.ExecuteReader();

            if (Reader.Read())
            {
                iPaymentCode = Reader.GetInt32(0);
            }

            Reader.Close();
        }
        catch
        {

        }
        finally
        {
            conn.Close();
        }

        return iPaymentCode;
    }

    /// <summary>
    /// Fills the page fields the insert needs. If no registration row matches, the string fields
    /// stay null and GroupID and TermCode stay 0. Errors are shown in lblMessage rather than
    /// thrown.
    /// </summary>
    public void FillReqFlds( string NCode, int RegisterCode)
    {
        PaymentCode = GetMaxPaymentCode();
        PeymentTypeCode = GetEPaymentTypeCode();
        // Keeps only the date, so the stored time is midnight.
        PaymentDate = DateTime.Now.Date;
        
        string MyConnString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        System.Data.SqlClient.SqlConnection MyConn = new SqlConnection(MyConnString);
        System.Data.SqlClient.SqlCommand MyCmd;
        System.Data.SqlClient.SqlDataReader MyReader;
        try
        {
            MyCmd = new SqlCommand("Select SchlCode,GroupID,stdCode,TermCode From RegisterReportView "+
                                    " where (NCode=@NCode) and (RegisterCode=@RegisterCode) and (SchoolID=@SchoolID) ", MyConn);
            MyCmd.CommandType = CommandType.Text;

            MyCmd.Parameters.AddWithValue("@NCode",   Session["NCode"].ToString() );
            MyCmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            MyCmd.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);

            MyConn.Open();

            MyReader = MyCmd.ExecuteReader();

            if (MyReader.Read())
            {
                // A NULL in any of these columns makes the typed getter throw, and the catch below
                // reports it.
                SchlCode  = MyReader.GetString (0);
                GroupID = MyReader.GetInt32(1);
                stdCode = MyReader.GetString (2);
                TermCode = MyReader.GetInt32(3);
            }

            MyReader.Close();
        }
        catch (SqlException SqlE)
        {
            lblMessage.Text = "خطای پایگاه داده" + SqlE.Message;
        }
        catch (Exception exc)
        {
            lblMessage.Text = exc.Message;
        }
        finally
        {
            MyConn.Close();
        }
       

    }

    /// <summary>
    /// Returns the PeymentTypeCode of the first PaymentTypes row marked EPayment = 1 for the
    /// session's school. It returns 0 when there is no such row or when the query fails.
    /// </summary>
    public Int32 GetEPaymentTypeCode()
    {
        string MyConnString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        Int32 iRet = 0;

        conn = new SqlConnection(MyConnString);
        SqlCommand Cmd = new SqlCommand("Select PeymentTypeCode From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) " , conn);
        Cmd.CommandType = CommandType.Text;

        Cmd.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);
        try
        {
            conn.Open();
            SqlDataReader Reader = Cmd.ExecuteReader();

            if (Reader.Read())
            {
                iRet = Reader.GetInt32(0);
            }

            Reader.Close();
        }
        catch
        {

        }
        finally
        {
            conn.Close();
        }

        return iRet;
    }
    
}
