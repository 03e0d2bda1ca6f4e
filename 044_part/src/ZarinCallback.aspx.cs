/*
 * Handles the browser's return from the payment gateway for an online tuition order. Page_Load
 * checks the query string, loads the order into ViewState through GetStdInfoByOrderID, and
 * verifies the payment with the gateway only when Status is "OK" and Authority matches the stored
 * token. A verified payment with status 100 is confirmed through Confirm_EPayments. FillReqFlds
 * then fills the fields that the insert_Payments call needs, and the registration and related
 * records are marked as approved. Each failure path writes its text to lblMessage instead of
 * throwing, so the page always renders.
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
using System.Data.SqlClient;

public partial class Students_ZarinCallback : System.Web.UI.Page
{
    /// <summary>
    /// This field is not the connection used in Page_Load, because Page_Load declares a local conn
    /// that hides it; only GetEPaymentTypeCode assigns this field.
    /// </summary>
    private SqlConnection conn;
    private SqlCommand Cmd;
    /// <summary>
    /// SchlCode, GroupID, stdCode and TermCode are set by FillReqFlds from RegisterReportView. If
    /// no row matches, they keep their defaults of null and 0 and are still passed to
    /// insert_Payments.
    /// </summary>
    private string SchlCode;
    private int PeymentTypeCode;
    private DateTime PaymentDate;
    private int GroupID;
    private string stdCode;
    private int TermCode;
    private string Description = "پرداخت اینترنتی شهریه";
    private Students std = new Students();
    private MyWebSite myweb = new MyWebSite();
    private Zarin ZarinPayment = new Zarin();
    /// <summary>
    /// This stays empty when no gateway property contains "MerchantID", and the empty value is then
    /// sent to PaymentVerification.
    /// </summary>
    private string MerchantID = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        // The gateway's PaymentVerification fills this as an out parameter; only a status of 100
        // causes it to be used.
        long RefID;
        // RefID ends up holding the numeric reference on a verified payment, or the failure text
        // on any failure branch.
        ViewState["RefID"] = "";
        ViewState["FactorID"] = "0";
        // The page goes ahead only when Status and Authority are both non-empty and OrderID is
        // present. An empty OrderID still passes this check and fails later at the database
        // lookup.
        if (!((Request.QueryString["Status"] == "" || Request.QueryString["Status"] == null) || (Request.QueryString["Authority"] == "" || Request.QueryString["Authority"] == null) || Request.QueryString["OrderID"] == null))
        {
            // The key "OrederID" is spelled this way in every read below, so all reads must use
            // the same spelling.
            ViewState["OrederID"] = Request.QueryString["OrderID"];
            string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection conn = new SqlConnection(connectionString);
            try
            {
                //اجرای دستور گرفتن مشخصات دانش آموز
                SqlCommand Cmd = new SqlCommand("GetStdInfoByOrderID", conn);
                Cmd.CommandType = CommandType.StoredProcedure;
                Cmd.Parameters.AddWithValue("@OrderID", ViewState["OrederID"]);
                conn.Open();
                SqlDataReader dr = Cmd.ExecuteReader();
                // If the order is not found, the reader and connection are closed and the page
                // returns here.
                if (dr.Read())
                {
                    // Token is copied here but is left out of the null check below. It is read
                    // only when Authority is compared.
                    ViewState["NCode"] = dr["NCode"];
                    ViewState["SchoolID"] = dr["SchoolID"];
                    ViewState["RegCode"] = dr["RegisterCode"];
                    ViewState["Amount"] = dr["Amount"];
                    ViewState["GetID"] = dr["GetID"];
                    ViewState["Token"] = dr["Token"];
                    dr.Close();
                }
                else
                {
                    lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
                    lblMessage.Visible = true;
                    dr.Close();
                    conn.Close();
                    return;
                }
                conn.Close();
            }
            catch (SqlException SQLError)
            {
                lblMessage.Text = "خطاي پايگاه داده: " + HttpUtility.HtmlEncode(SQLError.Message);
            }
            catch (Exception Er)
            {
                lblMessage.Text = HttpUtility.HtmlEncode(Er.Message);
            }
            // The label is shown here even on success. It is empty then, unless one of the catch
            // blocks above set a message.
            lblMessage.Visible = true;
            conn.Close();
            // If either catch block ran, some of these ViewState keys were never set. This check
            // then stops the payment path. The single | operator evaluates every operand, which is
            // harmless here because none of them has side effects.
            if (ViewState["NCode"] == null | ViewState["SchoolID"] == null | ViewState["RegCode"] == null | ViewState["Amount"] == null | ViewState["GetID"] == null)
            {
                lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
                lblMessage.Visible = true;
            }
            else
            {
                // Any Status other than exactly "OK", or an Authority other than the one stored
                // for this order, is treated as a cancelled or failed payment and the gateway is
                // not asked to verify.
                if (Request.QueryString["Status"].ToString().Equals("OK") && Request.QueryString["Authority"] == ViewState["Token"].ToString())
                {
                    if (ViewState["GetID"] != null)
                    {
                        // The properties come back as one string split on '%'. For a piece such as
                        // "MerchantID=abc", the text after the last '=' gives "abc". If several
                        // pieces contain the name, the last one wins.
                        string gatewayProps = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"]));
                        string[] props = gatewayProps.Split('%');
                        foreach (string prop in props)
                        {
                            if (prop.IndexOf("MerchantID") >= 0)
                            {
                                MerchantID = prop.Substring(prop.LastIndexOf('=') + 1);
                            }
                        }
                    }

                    int Amount = 0;
                    string orderId = ViewState["OrederID"].ToString();
                    Guid SchoolID = Guid.Parse(ViewState["SchoolID"].ToString());
                    // The order amount read from the stored order; it is only used to derive the
                    // verification amount below.
                    int totalAmount = Convert.ToInt32(ViewState["Amount"].ToString());
                    // This is a process-wide ServicePointManager setting. It turns off the Expect:
                    // 100-continue handshake for later HTTP requests, including the gateway's SOAP
                    // call.
                    System.Net.ServicePointManager.Expect100Continue = false;


                    zarinpal.PaymentGatewayImplementationService gateway = new zarinpal.PaymentGatewayImplementationService();
                    // Integer division truncates. For example, a stored amount of 500000 sends
                    // 50000 to the gateway, and 125 would send 12.
                    Amount = totalAmount / 10;

                    int Status = gateway.PaymentVerification(MerchantID, Request.QueryString["Authority"].ToString(), Amount, out RefID);

                    // Only status 100 leads to confirmation and recording. Any other status is
                    // passed to ZarinError to build the failure message.
                    if (Status == 100)
                    {
                        ViewState["RefID"] = RefID;
                        // The insert and approval steps run only if Confirm_EPayments returns true
                        // for this order and reference.
                        if (std.Confirm_EPayments(Convert.ToInt32(orderId), RefID.ToString()))
                        {
                            // This assigns the local connection declared above, not the field, so
                            // the reassignment inside GetEPaymentTypeCode does not affect it.
                            conn = new SqlConnection(connectionString);
                            try
                            {
                                Guid schoolId = new Guid(ViewState["SchoolID"].ToString());
                                Guid MyWebID = Guid.NewGuid();
                                // FillReqFlds must run before the parameters are built. It sets
                                // PaymentCode in ViewState and fills the fields that the following
                                // parameters read.
                                FillReqFlds(ViewState["NCode"].ToString(), Convert.ToInt32(ViewState["RegCode"].ToString()));
                                // The Cmd declared earlier was local to the first try block, so
                                // this line assigns the class field.
                                Cmd = new SqlCommand("insert_Payments", conn);
                                Cmd.CommandType = CommandType.StoredProcedure;
                                Cmd.Parameters.AddWithValue("@PaymentCode", ViewState["PaymentCode"]);
                                Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                                Cmd.Parameters.AddWithValue("@SchlCode", SchlCode);
                                Cmd.Parameters.AddWithValue("@PeymentTypeCode", PeymentTypeCode);
                                Cmd.Parameters.AddWithValue("@PaymentAmount", Convert.ToInt32(ViewState["Amount"].ToString()));
                                Cmd.Parameters.AddWithValue("@DocNumber", RefID.ToString());
                                Cmd.Parameters.AddWithValue("@PaymentDate", PaymentDate);
                                Cmd.Parameters.AddWithValue("@Description", Description);
                                Cmd.Parameters.AddWithValue("@Sent", 3);
                                Cmd.Parameters.AddWithValue("@IsLone", 0);
                                Cmd.Parameters.AddWithValue("@GroupID", GroupID);
                                Cmd.Parameters.AddWithValue("@stdCode", stdCode);
                                Cmd.Parameters.AddWithValue("@TermCode", TermCode);
                                Cmd.Parameters.AddWithValue("@RegisterCode", Convert.ToInt32(ViewState["RegCode"].ToString()));
                                Cmd.Parameters.AddWithValue("@ReferenceBank", RefID.ToString());
                                Cmd.Parameters.AddWithValue("@ConfirmPayment", 1);
                                Cmd.Parameters.AddWithValue("@FromWeb", 1);
                                // The account reference is resolved from the school and the
                                // gateway ID stored with the order.
                                Cmd.Parameters.AddWithValue("@Account_Ref", std.GetAccountIDForGetway(schoolId, Convert.ToInt32(ViewState["GetID"])));
                                Cmd.Parameters.AddWithValue("@WebID", MyWebID);
                                conn.Open();
                                Cmd.ExecuteNonQuery();
                                lblAuthority.Text = "كد مرجع تراكنش: " + RefID.ToString();
                                lblResult.Text = "پرداخت شما با موفقيت انجام شد.";
                                //تایید همه عملیات، شامل ثبت نام موفقیت آمیز
                                std.OK_StudentsWithNCode(ViewState["NCode"].ToString(), Guid.Parse(ViewState["SchoolID"].ToString()));
                                std.OK_Registration(Convert.ToInt32(ViewState["RegCode"]), Guid.Parse(ViewState["SchoolID"].ToString()));
                                std.OK_DiscountWithRegCode(Convert.ToInt32(ViewState["RegCode"]), Guid.Parse(ViewState["SchoolID"].ToString()));
                                std.OK_DocumentsWithRegCode(Convert.ToInt32(ViewState["RegCode"]), Guid.Parse(ViewState["SchoolID"].ToString()));
                                std.SendRegNotifyToAdmin(ViewState["SchoolID"].ToString(), ViewState["RegCode"].ToString(), RefID.ToString(), ViewState["Amount"].ToString());
                                conn.Close();
                            }
                            catch (SqlException)
                            {
                                lblMessage.Text = "خطاي پايگاه داده";
                            }
                            catch (Exception Er)
                            {
                                lblMessage.Text = Er.Message;
                            }
                            lblMessage.Visible = true;
                            conn.Close();
                        }
                        else
                        {
                            // The gateway accepted the payment but Confirm_EPayments returned
                            // false. The reference number is shown so the payment can still be
                            // traced.
                            lblMessage.Text = "پرداخت شما با موفقيت انجام شد.<br />" + "کد تراکنش: " + RefID.ToString() + "<br /> " + "مشکلی در ثبت و تایید پرداخت شما در پورتال بوجود آمده است";
                            lblMessage.Visible = true;
                        }
                    }
                    else
                    {
                        ViewState["RefID"] = "تراکنش ناموفق!";
                        lblMessage.Text = "خطایی در پرداخت رخ داده است: " + ZarinPayment.ZarinError(Status);
                        lblMessage.Visible = true;
                    }
                }
                else
                {
                    ViewState["RefID"] = "تراکنش ناموفق!";
                    // Authority and Status come from the query string and are HTML-encoded before
                    // they are put into the label.
                    lblMessage.Text = "خطایی در پرداخت رخ داده است: " + " Authority: " + HttpUtility.HtmlEncode(Request.QueryString["Authority"].ToString()) + " Status: " + HttpUtility.HtmlEncode(Request.QueryString["Status"].ToString());
                    lblMessage.Visible = true;
                }
            }
        }
        else
        {
            ViewState["RefID"] = "تراکنش ناموفق!";
            lblMessage.Text = "پارامترهای پرداخت صحیح نمی باشد";
            lblMessage.Visible = true;
        }
    }
    /// <summary>
    /// The returned value becomes PaymentCode for the new insert_Payments row.
    /// </summary>
    public int GetMinPaymentCode()
    {
        return std.GetLastTableID("WPayments");
    }
    /// <summary>
    /// The NCode argument is not used; the query reads NCode from ViewState instead. Errors go to
    /// lblMessage and are not rethrown, so the caller goes on to insert with whatever fields were
    /// filled.
    /// </summary>
    public void FillReqFlds(string NCode, int RegisterCode)
    {
        ViewState["PaymentCode"] = GetMinPaymentCode();

        PeymentTypeCode = GetEPaymentTypeCode();
        // Only the date part of the server's local time is kept, so the time of day is midnight.
        PaymentDate = System.DateTime.Now.Date;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);
        try
        {
            //گرفتن کد گروه و کد کهنودی از جدول
            SqlCommand Cmd = new SqlCommand("Select SchlCode,GroupID,stdCode,TermCode From RegisterReportView  where (NCode=@NCode) and (RegisterCode=@RegisterCode) and (SchoolID=@SchoolID) ", conn);
            Cmd.CommandType = CommandType.Text;
            Cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            Cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            conn.Open();
            SqlDataReader dr = Cmd.ExecuteReader();
            // Only the first matching row is read. Columns 0 to 3 must be a string, an int, a
            // string and an int, or GetString/GetInt32 will throw into the catch block below.
            if (dr.Read())
            {
                SchlCode = dr.GetString(0);
                GroupID = dr.GetInt32(1);
                stdCode = dr.GetString(2);
                TermCode = dr.GetInt32(3);
            }
            dr.Close();
        }
        catch (SqlException Er)
        {
            lblMessage.Text = "خطای پایگاه داده" + Er.Message;
        }
        catch (Exception Er)
        {
            lblMessage.Text = Er.Message;
        }
        finally
        {
            conn.Close();
        }
    }
    /// <summary>
    /// Returns the code of the first payment type marked EPayment = 1 for the school in ViewState.
    /// It returns 0 when no row matches or when any exception occurs, because the empty catch
    /// swallows the exception.
    /// </summary>
    public int GetEPaymentTypeCode()
    {
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int PeymentTypeCode = 0;
        // This overwrites the class-level conn field, which the finally block closes.
        conn = new SqlConnection(connectionString);
        System.Data.SqlClient.SqlCommand Cmd = new System.Data.SqlClient.SqlCommand("Select PeymentTypeCode From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) ", conn);
        Cmd.CommandType = CommandType.Text;
        Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            conn.Open();
            System.Data.SqlClient.SqlDataReader dr = Cmd.ExecuteReader();
            if (dr.Read())
            {
                PeymentTypeCode = dr.GetInt32(0);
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
        return PeymentTypeCode;
    }
}
