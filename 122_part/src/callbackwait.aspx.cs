/*
 * Handles the visitor's return from an online payment gateway and records a confirmed
 * pre-registration payment. Page_Load reads the query parameters "au", "rs" and "Acc_ref" and asks
 * the payment web service for the transaction status. Only a zero status leads on to
 * GetEPaymentTypeCode, the SetConfirmPaymentWait stored procedure and std.OK_WaitList. Session
 * must already hold "Amount" and "SchoolID", and ViewState must hold "WaitID" and "SchoolID". All
 * failures end up as text in lblMessage rather than escaping the page.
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

public partial class Students_CallBackWait : System.Web.UI.Page
{
    string Description = "پرداخت اینترنتی پیش ثبت نام";


    private Students std = new Students();

    // متغيرها

    private int PaymentTypeCode;
    private Double PaymentAmount;
    private String DocNumber;

    protected void Page_Load(object sender, EventArgs e)
	{
        // Database connections
        string connectionStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection ConnectionStudent = new SqlConnection(connectionStr);

        try
        {
            FENRERA.EShopServiceSoapClient myWebService = new FENRERA.EShopServiceSoapClient();

            string ReferenceID = Request.Params["au"];
            string ResultCode = Request.Params["rs"]; 
            // A missing "Acc_ref" converts to 0; a non-numeric value throws FormatException, which
            // the outer catch shows in lblMessage.
            int Account_Ref = Convert.ToInt32(Request.Params["Acc_ref"]);


            // Both a result code of exactly "0" and a present reference are required; anything
            // else shows the failure text.
            if ((ResultCode == "0") && (ReferenceID != null))
            {

                // The reference must fit in Int64, because the enquiry call takes it in that form.
                Int64 rid = Int64.Parse(ReferenceID);
                byte status = 0;

                try
                {

                    // The service writes the transaction state into status through the ref
                    // argument.
                    myWebService.PinPaymentEnquiry(System.Web.Configuration.WebConfigurationManager.AppSettings["loginAccount"], rid, ref status);

                    // The enum member name is shown; a status with no matching member shows as its
                    // number.
                    lblMessage.Text = ((FENRERASolmedex.PgwStatus)status).ToString();

                    // بررسی صحت پاسخ تراکنش
                    if (status == 0)
                    {
                        // دریافت کد متعلق به نام بانک مورد نظر از جدول نوع پرداخت
                        PaymentTypeCode = GetEPaymentTypeCode();

  
                        DocNumber = ReferenceID; 
                        // If Session["Amount"] is missing, ToString throws, and the inner catch
                        // shows the exception message.
                        PaymentAmount = Convert.ToDouble(Session["Amount"].ToString());
                                                 

                        //*****************************ثبت تراکنش در پایگاه داده*****************************************

                        SqlCommand cmd = new SqlCommand("SetConfirmPaymentWait", ConnectionStudent);
                        cmd.CommandType = CommandType.StoredProcedure;


                        cmd.Parameters.AddWithValue("@ReferenceBank", ReferenceID);
                        cmd.Parameters.AddWithValue("@ConfirmPayment", 1);
                        cmd.Parameters.AddWithValue("@PaymentTypeCode", PaymentTypeCode);
                        cmd.Parameters.AddWithValue("@DocNumber", DocNumber);
                        cmd.Parameters.AddWithValue("@Description", Description);
                        
                        cmd.Parameters.AddWithValue("@PaymentAmount", PaymentAmount);
                        cmd.Parameters.AddWithValue("@Account_Ref", Account_Ref);


                        ConnectionStudent.Open();

                        // The payment row is written before the success labels are set, so a
                        // database error leaves only the error text.
                        cmd.ExecuteNonQuery();

                        ConnectionStudent.Close();

                        // نمایش عملیات موفق در پاسخ به درخواست تراکنش
                        lblAuthority.Text = "كد مرجع تراكنش: " + ReferenceID;
                        lblResult.Text = "پرداخت شما با موفقيت انجام شد.";
                        // The waiting-list entry is marked only after the payment row has been
                        // saved.
                        std.OK_WaitList(Convert.ToInt32(ViewState["WaitID"]), new Guid(ViewState["SchoolID"].ToString()));

                        ConnectionStudent.Close();
                    }
                }
                catch (SqlException sExc1)
                {
                    lblMessage.Text = "خطاي پايگاه داده";
                }
                catch (Exception Exc1)
                {
                    lblMessage.Text = Exc1.Message;
                }
            }
            else
            {
                lblMessage.Text = "Failure!!!";
            }



        }
        catch (SqlException sExc)
        {
            lblMessage.Text = "خطاي پايگاه داده";
        }
        catch (Exception Exc)
        {
            lblMessage.Text =  Exc.Message;
        }

        // The message label is shown on every path; closing an already closed SqlConnection does
        // nothing.
        lblMessage.Visible = true;
        ConnectionStudent.Close();
    }



	// تابع کد نوع پرداخت الکترونیکی را از جدول نوع پرداخت بر می گرداند

	public int GetEPaymentTypeCode()
	{
        string connectionStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int PayTypCode = 0;
        SqlConnection ConnectionStudent = new SqlConnection(connectionStr);

        // Only the first row read is used if several payment types are marked for electronic
        // payment.
        SqlCommand cmdEP = new SqlCommand("Select PeymentTypeCode From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) ", ConnectionStudent);
        cmdEP.CommandType = CommandType.Text;

        cmdEP.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);

		try
		{	
			ConnectionStudent.Open();
			SqlDataReader dr = cmdEP.ExecuteReader();

			if(dr.Read())
			{
				// Any read error, including a non-int column, is swallowed by the empty catch,
				// leaving the result at 0.
				PayTypCode = dr.GetInt32(0);
			}
			dr.Close();		
		}
		catch(Exception)
		{

		}
		finally
		{
			ConnectionStudent.Close();
		}	
		return PayTypCode;
	}

}
