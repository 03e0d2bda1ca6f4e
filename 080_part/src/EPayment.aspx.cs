/*
 * Lets a logged-in student review a registration's charges and start an online tuition payment.
 * Page_Load copies the registration code and amount from the query string into session and binds
 * the matching rows to Repeater1. Button1_Click later reads those session values back. Each
 * gateway that is switched on by an app setting first records a payment row through
 * std.Insert_EPayments and sends that row's id to the gateway as the order id. On success the
 * browser is handed to the gateway, by a startup script in one branch and by a redirect in the
 * other.
 */
using System;
using System.Web.Security;
using System.Web.UI;
using System.Configuration;
using System.Web.Configuration;
using System.Data.SqlClient;
using System.Data;
using System.Net;


public partial class Students_EPayment : System.Web.UI.Page
{
    private Students std = new Students();
    private MyDate mdate = new MyDate();
    private MellatPayment mellatpayment = new MellatPayment();
    private FENRERA.EShopServiceSoapClient fenrera;
    private int PayOrderId;

    /// <summary>
    /// A gateway is enabled only when its setting is exactly "1", so a missing setting disables it.
    /// The two flags are independent, so both branches can run in one click.
    /// </summary>
    public static readonly string MellatActive = System.Configuration.ConfigurationManager.AppSettings["Mellat"];
    public static readonly string ParsianActive = System.Configuration.ConfigurationManager.AppSettings["Parsian"];
    public static readonly string PgwSite = System.Configuration.ConfigurationManager.AppSettings["PgwSite"];

    protected void Page_Load(object sender, EventArgs e)
    {

        if (Session["NCode"] == null || Session["SchoolID"] == null)
        {
            Response.Redirect("~/Default.aspx");
        }
        else
        {
            // Runs only on first load, because Button1_Click depends on the session values written
            // below.
            if (IsPostBack) return;

            Session["RegCode"] = Request.QueryString["Reg"];
            // The amount is kept as a string and parsed later with int.Parse and long.Parse, so a
            // missing or non-numeric value throws in the click handler.
            Session["Amount"] = Request.QueryString["Amount"];
            txtAmount.Text = Request.QueryString["Amount"];

            // This call is outside any try. Convert.ToInt32 turns a null code into 0, but a
            // non-numeric code throws FormatException here.
            LoadRegisterLevels(Session["NCode"].ToString(), Convert.ToInt32(Session["RegCode"]));
        }

    }
    public void LoadRegisterLevels(string NCode, int RegisterCode)
    {
        string strConnection = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection MyConnection = new SqlConnection(strConnection);
        try
        {
            // Rows are limited to one student, one registration and one school.
            SqlCommand MyCommand = new SqlCommand("Select RegisterCode,ClassCode,TermName,LevelName,RegisterDate,TeacherFullName,FinalSalary,Discount,StdPayment,Remain From RegisterReportView "
                                                 + " where (NCode=@NCode) and (RegisterCode=@RegisterCode) and (SchoolID=@SchoolID) order by ClassCode Desc", MyConnection);
            MyCommand.CommandType = CommandType.Text;
            // A timeout of 0 removes the time limit on the query.
            MyCommand.CommandTimeout = 0;

            // This value comes from session, not from the NCode argument.
            MyCommand.Parameters.AddWithValue("@NCode", Session["NCode"].ToString());
            MyCommand.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            MyCommand.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);
            MyConnection.Open();
            SqlDataReader Reader = MyCommand.ExecuteReader();

            // The repeater reads straight from the open reader, so binding must finish before the
            // reader and connection are closed.
            Repeater1.DataSource = Reader;
            Repeater1.DataBind();
            Reader.Close();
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
            MyConnection.Close();
        }
    }

    protected void Button1_Click(object sender, EventArgs e)
    {
        string strResult, strmMellatDate, strMellatTime;
        BankMellat.PaymentGatewayClient PaymentGateWayMellat;
        string[] strFirstSplit;

        //--------------------- Mellat payment start ---------------------   
        if (MellatActive == "1")
        {
            try
            {
                // The payment row is inserted before the gateway call because its returned id is
                // the order id. A failure here is shown in lblmessage.
                PayOrderId = std.Insert_EPayments((Guid)Session["SchoolID"], "Registration", Session["RegCode"].ToString(), "", int.Parse(Session["Amount"].ToString()), DateTime.Now.Date, "", "پرداخت اینترنتی شهریه", 0);

                strmMellatDate = mellatpayment.SetDefaultDate();
                strMellatTime = mellatpayment.SetDefaultTime();

                BypassCertificateError();
                PaymentGateWayMellat = new BankMellat.PaymentGatewayClient();
                strResult = PaymentGateWayMellat.bpPayRequest(long.Parse(MellatPayment.TerminalId), MellatPayment.UserName, MellatPayment.UserPassword, PayOrderId,
                                                               long.Parse(Session["Amount"].ToString()), strmMellatDate, strMellatTime, "", MellatPayment.MellatcallbackPage, 0);

                // The reply is comma-separated, and a first field of "0" means accepted. For
                // example, "0,R1" passes R1 to postRefId; any other first field is turned into a
                // message.
                strFirstSplit = strResult.Split(',');
                if (strFirstSplit[0] == "0") //successfull transaction start
                {
                    // The script runs when the page loads and passes the reference id to
                    // postRefId.
                    ClientScript.RegisterStartupScript(typeof(System.Web.UI.Page), "ClientScript", "<script language='javascript' type='text/javascript'> postRefId('" + strFirstSplit[1] + "');</script> ", false);
                }
                else
                {
                    lblmessage.Text = mellatpayment.RetMellatErrorMessage(strFirstSplit[0]);
                }
            }
            catch (Exception ex)
            {
                lblmessage.Text = "Error: " + ex.Message;
            }
        }
        //--------------------- Mellat payment end ---------------------   

        //--------------------- Parsian payment start ---------------------   
        if (ParsianActive == "1")
        {
            // Unlike the other branch, this insert sits outside the try, so its exceptions leave
            // the handler.
            PayOrderId = std.Insert_EPayments((Guid)Session["SchoolID"], "Registration", Session["RegCode"].ToString(), "", int.Parse(Session["Amount"].ToString()), DateTime.Now.Date, "", "پرداخت اینترنتی شهریه", 0);

            string strConnection = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection MyConnection = new SqlConnection(strConnection);
            try
            {
                fenrera = new FENRERA.EShopServiceSoapClient();
                long token = 0;
                byte status = 0;
                int amount = int.Parse(Session["Amount"].ToString());
                string callbackPage = WebConfigurationManager.AppSettings["callbackPage"];
                string pgwPage = WebConfigurationManager.AppSettings["pgwPage"];
                // The service fills token and status through the ref parameters.
                fenrera.PinPaymentRequest(WebConfigurationManager.AppSettings["loginAccount"], amount, PayOrderId, callbackPage, ref token, ref status);
                if (status == (byte)FENRERASolmedex.PgwStatus.pgwSuccessful)
                {
                    Session["authority"] = token.ToString();
                    // Passing true ends the response here, so nothing after this line runs on
                    // success.
                    Response.Redirect(pgwPage + "?au=" + token.ToString(), true);
                }
                else
                    lblmessage.Text = "Status : " + ((FENRERASolmedex.PgwStatus)status).ToString();
            }
            catch (SqlException)
            {
                lblmessage.Text = "خطاي پايگاه داده";
            }
            catch (Exception ex)
            {
                lblmessage.Text = "ERROR : " + ex.Message;
            }
            finally
            {
                MyConnection.Close();
            }
        }

        //--------------------- Parsian payment end ---------------------   
    }


    private void BypassCertificateError()
    {
        // The callback is set on ServicePointManager for the whole process, so it covers every
        // later HTTPS call. It accepts a certificate only when there are no policy errors.
        ServicePointManager.ServerCertificateValidationCallback = delegate(object sender1, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        };
    }

}
