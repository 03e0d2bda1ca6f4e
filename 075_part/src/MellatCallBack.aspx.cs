/*
 * Handles the return request from a payment gateway after an exam-fee payment. Page_Load reads the
 * posted sale fields and asks the gateway to verify the sale. On a "0" reply it calls
 * std.Confirm_EPayments. If that returns true, it records the payment through the SetExamPayment
 * stored procedure, using the exam ID and amount held in session and a payment type code looked up
 * for the school. Settlement is requested only after that insert succeeds. Verify and settle each
 * reinstall the certificate callback and build a new client before calling the gateway.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Guest_MellatCallBack : System.Web.UI.Page
{
    string Description = "پرداخت اینترنتی هزینه آزمون";
    Students std = new Students();
    string  RefId = "";
    string  ResCode = "";
    string SaleOrderId = "";
    string SaleReferenceId= "";
    MellatPayment mellatpayment = new MellatPayment();
    private System.Data.SqlClient.SqlConnection conn;
    private System.Data.SqlClient.SqlCommand Cmd;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Request.Params searches the query string, form, cookies and server variables. A missing
        // field gives null, so long.Parse throws inside VerifyRequest, which returns an "Error: "
        // text and sends control to the else branch.
        RefId = Request.Params["RefId"];
        ResCode = Request.Params["ResCode"];
        SaleOrderId = Request.Params["SaleOrderId"];
        SaleReferenceId = Request.Params["SaleReferenceId"];

        string result = VerifyRequest();

        // Only the exact reply "0" counts as verified. Any other gateway code, or an "Error: "
        // text, is passed to RetMellatErrorMessage.
        if (result == "0")
        {
            // recorded becomes true only when ExecuteNonQuery returns without throwing. A failed
            // confirmation or database error therefore skips settlement.
            bool recorded = false;
            if (std.Confirm_EPayments(Convert.ToInt32(SaleOrderId), SaleReferenceId))
            {
                string C_SolmedexConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings
                    ["SolmedexConnection"].ConnectionString;

                conn = new System.Data.SqlClient.SqlConnection(C_SolmedexConnectionString);

                try
                {
                    // A missing ExamWebID throws NullReferenceException, and a non-GUID value
                    // throws FormatException. Both land in the general catch, which shows the
                    // exception's message.
                    Guid guid = new Guid(Session["ExamWebID"].ToString());
                    // GetEPaymentTypeCode assigns a new connection to the conn field. The command
                    // and conn.Open below use that connection, not the one created above. If no
                    // type is found, the code is 0.
                    int EPaymentTypeCode = GetEPaymentTypeCode();
                    Cmd = new System.Data.SqlClient.SqlCommand("SetExamPayment", conn);
                    Cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    Cmd.Parameters.AddWithValue("@WebID", guid);
                    Cmd.Parameters.AddWithValue("@Cost", Session["ExamAmount"]);
                    Cmd.Parameters.AddWithValue("@PaymentTypeCode", EPaymentTypeCode);
                    // SaleReferenceId is stored as both the document number and the bank
                    // reference.
                    Cmd.Parameters.AddWithValue("@DocNumber", SaleReferenceId);
                    Cmd.Parameters.AddWithValue("@ReferenceBank", SaleReferenceId);
                    Cmd.Parameters.AddWithValue("@ConfirmPayment",true);
                    Cmd.Parameters.AddWithValue("@Description", Description);

                    conn.Open();
                    Cmd.ExecuteNonQuery();
                    recorded = true;
                    lblAuthority.Text = "كد مرجع تراكنش: " + SaleReferenceId;
                    lblResult.Text= "پرداخت شما با موفقيت انجام شد.";
                    conn.Close();
                }
                catch (System.Data.SqlClient.SqlException )
                {
                    lblMessage.Text = "خطاي پايگاه داده";
                }
                catch (Exception ex)
                {
                    lblMessage.Text = ex.Message;
                }
                // The message label is shown on success as well as on failure. Closing an already
                // closed SqlConnection does nothing, so this second Close is harmless after the
                // try block's Close.
                lblMessage.Visible = true;
                conn.Close();
                
            }

                // Settlement runs only once the payment has been confirmed and recorded. A settle
                // error replaces the success text.
                if (recorded)
                {
                    string settle = SettleRequest();
                    if (settle != "0")
                        lblResult.Text = mellatpayment.RetMellatErrorMessage(settle);
                }
            }

            else
            {             
                lblMessage.Text = mellatpayment.RetMellatErrorMessage(result);
            }       
    
    }
    
    /// <summary>
    /// Returns the first PeymentTypeCode with EPayment = 1 for the session's SchoolID. It returns 0
    /// when no row matches or when any step throws, because the empty catch swallows the error.
    /// </summary>
    public int GetEPaymentTypeCode()
    {
        string C_SolmedexConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings[
            "SolmedexConnection"].ConnectionString;
        int result = 0;
        conn = new System.Data.SqlClient.SqlConnection(C_SolmedexConnectionString);
        System.Data.SqlClient.SqlCommand Cmd = new System.Data.SqlClient.SqlCommand(
          "Select PeymentTypeCode From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) ", conn);
        Cmd.CommandType = System.Data.CommandType.Text;
        Cmd.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);
        try
        {
            conn.Open();
            System.Data.SqlClient.SqlDataReader oDr = Cmd.ExecuteReader();
            if (oDr.Read())
            {
                result = oDr.GetInt32(0);
            }
            oDr.Close();
        }
        catch { }
        finally
        {
            conn.Close();
        }

        return result;
    }
    /// <summary>
    /// Returns the gateway's reply string unchanged. SaleOrderId is passed for both order-number
    /// arguments.
    /// </summary>
    protected string VerifyRequest()
    {
        string result;
        try
        {
           BypassCertificateError();
            BankMellat.PaymentGatewayClient ws = new BankMellat.PaymentGatewayClient();

            result = ws.bpVerifyRequest(long.Parse(MellatPayment.TerminalId), MellatPayment.UserName, MellatPayment.UserPassword,
                    long.Parse(SaleOrderId), long.Parse(SaleOrderId), long.Parse(SaleReferenceId));
        }
        catch (Exception ex)
        {
            result = "Error: " + ex.Message;
        }

        return result;
    }

    /// <summary>
    /// On an exception this returns an empty string and writes lblMessage. Because "" is not "0",
    /// Page_Load then replaces lblResult with RetMellatErrorMessage("").
    /// </summary>
    protected string SettleRequest()
    {
        string result = "";
        try
        {
            BypassCertificateError();
            BankMellat.PaymentGatewayClient ws = new BankMellat.PaymentGatewayClient();

            result = ws.bpSettleRequest(long.Parse(MellatPayment.TerminalId), MellatPayment.UserName,
                MellatPayment.UserPassword, long.Parse(SaleOrderId), long.Parse(SaleOrderId), long.Parse(SaleReferenceId));
            
        }
        catch (Exception ex)
        {
            lblMessage.Text = "Settle Error: " + ex.Message;
        }

        return result;
    }

    private void BypassCertificateError()
    {
        // Each call sets this process-wide callback again. It accepts a certificate only when
        // there are no policy errors.
        System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(delegate(object sender1, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // A name mismatch or an untrusted chain gives a non-None value. The certificate is
            // then rejected, and the gateway call fails inside its caller's try block.
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        });
    }
}
