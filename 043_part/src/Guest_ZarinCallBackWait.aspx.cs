/*
 * Handles a shopper's return from the payment gateway for a pre-registration waiting-list order
 * and, if the payment is confirmed, records it. Page_Load reads Status, Authority and OrderID from
 * the query string and loads the order's data through GetStdInfoByOrderID into ViewState. It then
 * checks the returned token, verifies the payment with the gateway web service and, on success,
 * confirms the payment and the waiting-list entry. ViewState is the state Page_Load and
 * GetEPaymentTypeCode share, so GetEPaymentTypeCode only finds a school after the order lookup has
 * stored SchoolID. Each failure path writes to lblMessage and returns.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Net;
using zarinpal;


public class Guest_ZarinCallBackWait : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected System.Web.UI.WebControls.Literal FailureText;
    protected System.Web.UI.WebControls.Label lblMessage;
    protected System.Web.UI.WebControls.Label lblResult;
    protected System.Web.UI.WebControls.Label lblAuthority;
    protected System.Web.UI.WebControls.Label lblID;
    protected System.Web.UI.WebControls.HyperLink HyperLink1;
    private MyDate mdate = new MyDate();
    private Students std = new Students();
    private Zarin ZarinPayment = new Zarin();
    private MyWebSite myweb = new MyWebSite();
    /// <summary>
    /// Filled from the gateway's property string in Page_Load. It stays empty if no property names
    /// MerchantID.
    /// </summary>
    string MerchantID = "";

    int PaymentTypeCode;
    string DocNumber;
    int PaymentAmount;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return ((ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        long RefID;

        // Reset on every load so a postback cannot carry an earlier transaction's reference into
        // this request.
        ViewState["RefID"] = "";
        ViewState["FactorID"] = "0";

        // Status and Authority must be non-null and non-empty. OrderID is only checked for null,
        // so an empty OrderID still reaches the stored procedure.
        if (Request.QueryString["Status"] != "" && Request.QueryString["Status"] != null && Request.QueryString["Authority"] != "" && Request.QueryString["Authority"] != null && Request.QueryString["OrderID"] != null)
        {
            // The key "OrederID" is spelled this way here and in every later read, so a change
            // must update all of them together.
            ViewState["OrederID"] = Request.QueryString["OrderID"];

            string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection myConnection = new SqlConnection(ConnectionString);
            try
            {
                SqlCommand myCommand = new SqlCommand("GetStdInfoByOrderID", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.AddWithValue("@OrderID", ViewState["OrederID"]);
                myConnection.Open();
                SqlDataReader myReader = myCommand.ExecuteReader();
                // Only the first row is used. With no row, the page reports incomplete order data
                // and stops before any gateway call.
                if (myReader.Read())
                {
                    ViewState["NCode"] = myReader["NCode"];
                    ViewState["SchoolID"] = myReader["SchoolID"];
                    ViewState["WaitID"] = myReader["RegisterCode"];
                    ViewState["Amount"] = myReader["Amount"];
                    ViewState["GetID"] = myReader["GetID"];
                    ViewState["Token"] = myReader["Token"];
                    myReader.Close();
                }
                else
                {
                    lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
                    lblMessage.Visible = true;
                    myConnection.Close();
                    return;
                }
                myConnection.Close();
            }
            catch (SqlException ex)
            {
                lblMessage.Text = "خطاي پايگاه داده: " + ex.Message;
                lblMessage.Visible = true;
            }
            catch (Exception ex)
            {
                lblMessage.Text = "خطاي : " + ex.Message;
                lblMessage.Visible = true;
            }
            lblMessage.Visible = true;
            myConnection.Close();

            // Token is not part of this check, although the Authority comparison below reads it.
            if (ViewState["NCode"] == null || ViewState["SchoolID"] == null || ViewState["WaitID"] == null || ViewState["Amount"] == null || ViewState["GetID"] == null)
            {
                lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
                lblMessage.Visible = true;
                return;
            }

            // Only a Status of exactly "OK", with the Authority stored for this order, leads to
            // verification. Any other Status is shown HTML-encoded because it comes straight from
            // the query string.
            if (Request.QueryString["Status"].ToString().Equals("OK") && Request.QueryString["Authority"] == ViewState["Token"].ToString())
            {
                if (ViewState["GetID"] != null)
                {
                    // The property string is split on '%'. Each piece containing "MerchantID"
                    // supplies the text after its last '=', so "MerchantID=abc" gives "abc". If
                    // several pieces match, the last one wins.
                    string gatewayProps = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"]));
                    string[] props = gatewayProps.Split('%');
                    foreach (string item in props)
                    {
                        if (item.IndexOf("MerchantID") >= 0)
                        {
                            MerchantID = item.Substring(item.LastIndexOf('=') + 1);
                        }
                    }
                }

                string OrderID = "";

                OrderID = ViewState["OrederID"].ToString();
                System.Guid SchoolID = Guid.Parse(ViewState["SchoolID"].ToString());
                PaymentAmount = Convert.ToInt32(ViewState["Amount"].ToString());

                int t_amount = 0;
                // This is a process-wide ServicePointManager setting. It stops HTTP requests,
                // including the SOAP call below, from sending an Expect: 100-continue header.
                System.Net.ServicePointManager.Expect100Continue = false;
                PaymentGatewayImplementationService myWebService = new PaymentGatewayImplementationService();
                // Integer division drops any remainder, so a stored amount of 125005 is sent as
                // 12500. The undivided PaymentAmount is what gets recorded later.
                t_amount = PaymentAmount / 10;
                // RefID is only meaningful when the result is 100. It is assigned before the
                // branch because it is an out parameter.
                int result = myWebService.PaymentVerification(MerchantID, Request.QueryString["Authority"].ToString(), t_amount, out RefID);

                // 100 is the only result treated as success. Every other code is turned into a
                // message by ZarinError.
                if (result == 100)
                {
                    ViewState["RefID"] = RefID;

                    // The order-level confirmation runs first. The waiting-list payment is written
                    // only when it returns true.
                    if (std.Confirm_EPayments(Convert.ToInt32(OrderID), RefID.ToString()))
                    {
                        string ConfirmConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
                        myConnection = new SqlConnection(ConfirmConnectionString);
                        try
                        {
                            // The accounting reference depends on both the school and the gateway
                            // used.
                            int accountRef = std.GetAccountIDForGetway(SchoolID, Convert.ToInt32(ViewState["GetID"]));


                            // This is 0 when the school has no e-payment type or the lookup fails.
                            // The stored procedure still runs with that value.
                            PaymentTypeCode = GetEPaymentTypeCode();
                            // The gateway reference number serves as both the bank reference and
                            // the document number.
                            DocNumber = RefID.ToString();


                            SqlCommand myCommand = new SqlCommand("SetConfirmPaymentWait", myConnection);
                            myCommand.CommandType = CommandType.StoredProcedure;
                            myCommand.Parameters.AddWithValue("@WaitID", ViewState["WaitID"]);
                            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
                            myCommand.Parameters.AddWithValue("@ReferenceBank", DocNumber);
                            myCommand.Parameters.AddWithValue("@ConfirmPayment", 1);
                            myCommand.Parameters.AddWithValue("@PaymentTypeCode", PaymentTypeCode);
                            myCommand.Parameters.AddWithValue("@DocNumber", DocNumber);
                            myCommand.Parameters.AddWithValue("@Description", "پرداخت اینترنتی پیش ثبت نام");
                            // The full stored amount is recorded here, not the divided value sent
                            // to the gateway.
                            myCommand.Parameters.AddWithValue("@PaymentAmount", PaymentAmount);
                            myCommand.Parameters.AddWithValue("@Account_Ref", accountRef);

                            myConnection.Open();
                            myCommand.ExecuteNonQuery();

                            myConnection.Close();

                            lblAuthority.Text = "كد مرجع تراكنش: " + DocNumber;
                            // The label text contains <br /> markup. An optional guest message
                            // kept in the session is inserted between the success line and the
                            // transaction code.
                            if (Session["GuestMsg"] != null)
                            {
                                lblResult.Text = "پرداخت شما با موفقيت انجام شد." + "<br />" + Session["GuestMsg"].ToString() + "<br />" + "کد تراکنش: " + DocNumber;
                            }
                            else
                            {
                                lblResult.Text = "پرداخت شما با موفقيت انجام شد." + "<br />" + "کد تراکنش: " + DocNumber;
                            }

                            // Both updates run only after SetConfirmPaymentWait succeeds. If
                            // either throws, the payment record and the success text already
                            // exist, and only lblMessage shows the error.
                            std.OK_StudentsWithNCode(ViewState["NCode"].ToString(), Guid.Parse(ViewState["SchoolID"].ToString()));
                            std.OK_WaitList(Convert.ToInt32(ViewState["WaitID"]), Guid.Parse(ViewState["SchoolID"].ToString()));
                            myConnection.Close();
                        }
                        catch (SqlException ex)
                        {
                            lblMessage.Text = "خطاي پايگاه داده: " + ex.Message;
                        }
                        catch (Exception ex)
                        {
                            lblMessage.Text = "خطاي : " + ex.Message;
                        }
                        lblMessage.Visible = true;
                        myConnection.Close();
                        // The return keeps the verified path from reaching the failure branches
                        // below.
                        return;
                    }
                    else
                    {
                        // The gateway accepted the payment but the local confirmation failed. The
                        // reference number is still shown so the payment can be traced.
                        lblMessage.Text = "پرداخت شما با موفقيت انجام شد." + "<br />" + "کد تراکنش: " + RefID.ToString() + "<br /> " + "مشکلی در ثبت و تایید پرداخت شما در پورتال بوجود آمده است";
                        lblMessage.Visible = true;
                        return;
                    }
                }
                else
                {
                    // ViewState's RefID holds failure text rather than a number on every
                    // unsuccessful path.
                    ViewState["RefID"] = "تراکنش ناموفق!";
                    lblMessage.Text = "خطایی در پرداخت رخ داده است: " + ZarinPayment.ZarinError(result);
                    lblMessage.Visible = true;
                    return;
                }
            }
            else
            {
                ViewState["RefID"] = "تراکنش ناموفق!";
                lblMessage.Text = "خطایی در پرداخت رخ داده است:  Status: " + HttpUtility.HtmlEncode(Request.QueryString["Status"].ToString());
                lblMessage.Visible = true;
                return;
            }
        }
        else
        {
            ViewState["RefID"] = "تراکنش ناموفق!";
            lblMessage.Text = "پارامترهای پرداخت صحیح نمی باشد";
            lblMessage.Visible = true;
            return;
        }

    }


    /// <summary>
    /// Returns the PeymentTypeCode of the first PaymentTypes row with EPayment = 1 for the SchoolID
    /// in ViewState. It returns 0 when SchoolID is absent, when no row matches, or when any
    /// exception occurs, because the catch discards all errors.
    /// </summary>
    public int GetEPaymentTypeCode()
    {
        if (ViewState["SchoolID"] == null)
            return 0;

        string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int paymentTypeCode = 0;

        using (SqlConnection Connetion = new SqlConnection(ConnectionString))
        using (SqlCommand Command = new SqlCommand("Select PeymentTypeCode From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) ", Connetion))
        {
            Command.CommandType = CommandType.Text;
            Command.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            try
            {
                Connetion.Open();
                SqlDataReader dr = Command.ExecuteReader();
                if (dr.Read())
                {
                    // GetInt32 needs an integer column. Any other type throws, and the catch turns
                    // that into 0.
                    paymentTypeCode = dr.GetInt32(0);
                }
                dr.Close();
            }
            catch (Exception)
            { 
            }
            finally
            {
                // Closing here as well as at the end of the using block is harmless, because
                // closing an already closed connection does nothing.
                Connetion.Close();
            }

        }

        return paymentTypeCode;
    }
}
