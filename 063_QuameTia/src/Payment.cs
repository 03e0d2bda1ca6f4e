/*
 * Records online payments and turns confirmed amounts into accounting rows, using SQL Server
 * stored procedures on the "DefaultConnection" connection string. Each method opens and closes its
 * own SqlConnection, so no state is shared between calls. Lookup helpers return 0 or an empty
 * string when a row is missing or any exception occurs, and callers treat 0 as "stop".
 * InsertCachAndCredit chains several of these lookups before inserting a cash row. The
 * InsertCreditPayment methods each resolve a year and a charge place, insert a credit row, and
 * some then update the linked record. Insert methods return the procedure's RETURN value as an
 * Int64.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Configuration;
using xml = System.Xml;

namespace QuameTia
{
    public class Payment
    {   
        #region OnlinePayment

        /// <summary>
        /// Inserts a row through InsertCsh_OnlinePayment, stamped with the web server's local
        /// clock, and returns the procedure's RETURN value. There is no try/catch here, so a failed
        /// Open or a procedure error reaches the caller instead of turning into 0.
        /// </summary>
        public static Int64 InsertOnlinePayment(Int64 Branch_ID, Int64 Customer_ID, Int64 Gateway_ID, decimal Price, Int64? Department_ID=null, Int64? Term_ID=null)
        {
            string connectionString = WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection myConnection = new SqlConnection(connectionString);
            
            SqlCommand myCommand = new SqlCommand("InsertCsh_OnlinePayment", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@OnlinePayment_Branch_Ref", Branch_ID);
            myCommand.Parameters.AddWithValue("@OnlinePayment_Customer_Ref", Customer_ID);
            myCommand.Parameters.AddWithValue("@OnlinePayment_Gateway_Ref", Gateway_ID);
            // A null Department_ID or Term_ID is boxed as a plain null rather than DBNull.Value.
            // SqlClient sends such a parameter without a value, so the procedure's own default for
            // it applies.
            myCommand.Parameters.AddWithValue("@OnlinePayment_Department_Ref", Department_ID);
            myCommand.Parameters.AddWithValue("@OnlinePayment_Term_Ref", Term_ID);

            myCommand.Parameters.AddWithValue("@OnlinePayment_Date", DateTime.Now);
            myCommand.Parameters.AddWithValue("@OnlinePayment_Price", Price);
            // A ReturnValue-direction parameter captures the integer the procedure passes to
            // RETURN. Its Value is filled only after execution, which is why it is read after
            // ExecuteNonQuery.
            SqlParameter output = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
            output.Direction = System.Data.ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(output);

            myConnection.Open();
            myCommand.ExecuteNonQuery();
            Int64 NewID = Convert.ToInt64(output.Value);
            myConnection.Close();

            return NewID;
        }

        /// <summary>
        /// Sets the confirmed flag and the bank reference on an existing online payment whose flag
        /// differs. It returns true only if at least one row was affected, so a payment already
        /// confirmed is not confirmed (and credited) again. Every exception is swallowed, so a
        /// missing row and a database failure both return false.
        /// </summary>
        public static bool UpdateOnlinePayment(Int64 OnlinePayment_ID, bool Confirmed, string BankRef)
        {
            // Starts false so that an exception anywhere before the assignment below leaves false
            // as the result.
            bool Result = false;
            string connectionString = WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection myConnection = new SqlConnection(connectionString);
            SqlCommand myCommand = new SqlCommand("UpdateCsh_OnlinePayment", myConnection);
            try
            {
                myCommand.CommandType = System.Data.CommandType.StoredProcedure;
                myCommand.Parameters.AddWithValue("@OnlinePayment_ID", OnlinePayment_ID);
                myCommand.Parameters.AddWithValue("@OnlinePayment_Confirmed", Confirmed);
                myCommand.Parameters.AddWithValue("@OnlinePayment_BankRef", BankRef);

                myConnection.Open();
                // The count comes from the procedure's row-count messages. If the procedure runs
                // with SET NOCOUNT ON, ExecuteNonQuery returns -1 and this yields false even when
                // a row was changed.
                Result = myCommand.ExecuteNonQuery() > 0;
            }
            catch
            {
            }
            finally
            {
                // Runs on success and on failure alike. Closing a connection that never opened has
                // no effect.
                myConnection.Close();
            }
            return Result;
        }


        /// <summary>
        /// Returns Gateway_GatewayType_Ref from the first row of Portal_SelectGateway, or 0 when no
        /// row exists or any error occurs. A DBNull column also gives 0, because Convert.ToInt64
        /// throws on DBNull and the catch swallows it.
        /// </summary>
        public static Int64 GetGatewayType(Int64 Gateway_ID)
        {
            Int64 Result = 0;
            string connectionString = WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection myConnection = new SqlConnection(connectionString);

            SqlCommand myCommand = new SqlCommand("Portal_SelectGateway", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // A CommandTimeout of 0 removes the time limit, so this call waits until the procedure
            // finishes.
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@Gateway_ID", Gateway_ID);

            try
            {
                myConnection.Open();
                SqlDataReader sqr = myCommand.ExecuteReader();

                
                // Only the first row is used; any further rows are ignored.
                if (sqr.Read())
                {
                    Result = Convert.ToInt64(sqr["Gateway_GatewayType_Ref"]);
                }

                sqr.Close();
            }
            catch
            {
            }
            finally
            {
                myConnection.Close();
            }

            return Result;
        }
        /// <summary>
        /// Concatenates every row of Portal_SelectGatewayProps into "Name=Value" pairs joined by
        /// '%', in the order the reader returns them. For example, rows (a,1) and (b,2) give
        /// "a=1%b=2". Names and values are inserted without escaping. The result is "" when there
        /// are no rows; if an error occurs mid-loop, the pairs gathered so far are returned. This
        /// command keeps the default 30-second timeout.
        /// </summary>
        public static string GetGatewayProp(Int64 Gateway_ID)
        {
            string Result = "";
            string SPName = "Portal_SelectGatewayProps";
            string connectionString = WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection myConnection = new SqlConnection(connectionString);

            SqlCommand myCommand = new SqlCommand(SPName, myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Gateway_ID", Gateway_ID);

            try
            {
                myConnection.Open();
                SqlDataReader sqr = myCommand.ExecuteReader();


                while (sqr.Read())
                {
                    // An empty Result marks the first pair, so the output never starts with '%'.
                    // Every pair contains '=', so Result is never empty again after that.
                    if (Result == "")
                    {
                        // ToString on a DBNull column gives "", so a null value produces "Name=".
                        Result = sqr["GatewayDtl_Name"].ToString() + "=" + sqr["GatewayDtl_Value"].ToString();
                    }
                    else
                    {
                        Result = Result + "%" + sqr["GatewayDtl_Name"].ToString() + "=" + sqr["GatewayDtl_Value"].ToString();
                    }
                }

                sqr.Close();
            }
            catch
            {
            }
            finally
            {
                myConnection.Close();
            }
            return Result;
        }
        #endregion

        #region Token

        /// <summary>
        /// Stores Token against the payment through Portal_UpdateCsh_OnlinePaymentToken. It returns
        /// true only when the procedure reports at least one affected row, and false on any
        /// exception.
        /// </summary>
        public static bool UpdateOnlinePayment_Token(Int64 OnlinePayment_ID, string Token)
        {
            bool Result = false;
            string connectionString = WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection myConnection = new SqlConnection(connectionString);
            SqlCommand myCommand = new SqlCommand("Portal_UpdateCsh_OnlinePaymentToken", myConnection);
            try
            {
                myCommand.CommandType = System.Data.CommandType.StoredProcedure;
                myCommand.Parameters.AddWithValue("@OnlinePayment_ID", OnlinePayment_ID);
                myCommand.Parameters.AddWithValue("@Token", Token);

                myConnection.Open();
                Result = myCommand.ExecuteNonQuery() > 0;
            }
            catch
            {
            }
            finally
            {
                myConnection.Close();
            }
            return Result;
        }
        
        #endregion

        #region Chash

        /// <summary>
        /// Returns Year_ID from the first row for the company. 0 means no row, a null column, or an
        /// error. InsertCachAndCredit and every InsertCreditPayment method check for this 0 and
        /// return 0 before writing anything.
        /// </summary>
        public static Int64 GetCurrentYear(Int64 CompanyID)
        {
            Int64 Result = 0;
            string connectionString = WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection myConnection = new SqlConnection(connectionString);

            SqlCommand myCommand = new SqlCommand("SelectCurrentYear", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@Year_Company_Ref", CompanyID);

            try
            {
                myConnection.Open();
                SqlDataReader sqr = myCommand.ExecuteReader();


                if (sqr.Read())
                {
                    Result = Convert.ToInt64(sqr["Year_ID"]);
                }

                sqr.Close();
            }
            catch
            {
            }
            finally
            {
                myConnection.Close();
            }

            return Result;
        }
        /// <summary>
        /// Returns DefaultTerm_Term_Ref from the first row for the branch, or 0 when there is no
        /// row, the column is null, or the query fails.
        /// </summary>
        public static Int64 GetCurrentTerm(Int64 Branch_ID)
        {
            Int64 Result = 0;
            string connectionString = WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection myConnection = new SqlConnection(connectionString);

            SqlCommand myCommand = new SqlCommand("Portal_SelectDefaultTerm", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@Branch_ID", Branch_ID);

            try
            {
                myConnection.Open();
                SqlDataReader sqr = myCommand.ExecuteReader();


                if (sqr.Read())
                {
                    Result = Convert.ToInt64(sqr["DefaultTerm_Term_Ref"]);
                }

                sqr.Close();
            }
            catch
            {
            }
            finally
            {
                myConnection.Close();
            }

            return Result;
        }
        /// <summary>
        /// Returns PaymentType_ID for the company, or 0 when it is missing or the query fails.
        /// InsertCachAndCredit aborts on that 0.
        /// </summary>
        public static Int64 SelectEPaymentType(Int64 CompanyID)
        {
            Int64 Result = 0;
            string connectionString = WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection myConnection = new SqlConnection(connectionString);

            SqlCommand myCommand = new SqlCommand("Portal_SelectEPaymentType", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@Company_ID", CompanyID);

            try
            {
                myConnection.Open();
                SqlDataReader sqr = myCommand.ExecuteReader();


                if (sqr.Read())
                {
                    Result = Convert.ToInt64(sqr["PaymentType_ID"]);
                }

                sqr.Close();
            }
            catch
            {
            }
            finally
            {
                myConnection.Close();
            }

            return Result;
        }
        /// <summary>
        /// Returns the gateway's Gateway_Account_Ref, or 0 when it is missing or the query fails.
        /// InsertCachAndCredit aborts on that 0 before anything is inserted.
        /// </summary>
        private static Int64 SelectAccountType(Int64 Gateway_ID)
        {
            Int64 Result = 0;
            string connectionString = WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection myConnection = new SqlConnection(connectionString);

            SqlCommand myCommand = new SqlCommand("Portal_SelectAccountType", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@Gateway_ID", Gateway_ID);

            try
            {
                myConnection.Open();
                SqlDataReader sqr = myCommand.ExecuteReader();


                if (sqr.Read())
                {
                    Result = Convert.ToInt64(sqr["Gateway_Account_Ref"]);
                }

                sqr.Close();
            }
            catch
            {
            }
            finally
            {
                myConnection.Close();
            }

            return Result;
        }
        /// <summary>
        /// Returns the first ChargePlace_ID matching the company, the branch and the
        /// ChargeType_LName code, or 0. Each insert method below passes its own code and converts
        /// the 0 to null rather than aborting.
        /// </summary>
        private static Int64 SelectChargePlaces(Int64 Company_ID,Int64 Branch_ID,string ChargeType_LName)
        {
            Int64 Result = 0;
            string connectionString = WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection myConnection = new SqlConnection(connectionString);

            SqlCommand myCommand = new SqlCommand("SelectChargePlaces", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@ChargePlace_Company_Ref", Company_ID);
            myCommand.Parameters.AddWithValue("@ChargePlace_Branch_Ref", Branch_ID);
            myCommand.Parameters.AddWithValue("@ChargeType_LName", ChargeType_LName);

            try
            {
                myConnection.Open();
                SqlDataReader sqr = myCommand.ExecuteReader();


                if (sqr.Read())
                {
                    Result = Convert.ToInt64(sqr["ChargePlace_ID"]);
                }

                sqr.Close();
            }
            catch
            {
            }
            finally
            {
                myConnection.Close();
            }

            return Result;
        }
        /// <summary>
        /// Reads the first column of the first row and returns it plus one. For example, 41 gives
        /// 42. With no row, a NULL value (which makes Convert.ToInt64 throw) or any error, Result
        /// stays 0 and the method returns 1.
        /// </summary>
        private static Int64 SelectCsh_CashMaxNumber(Int64 Branch_ID, Int64 Year_ID)
        {
            Int64 Result = 0;
            string connectionString = WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection myConnection = new SqlConnection(connectionString);

            SqlCommand myCommand = new SqlCommand("SelectCsh_CashMaxNumber", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            myCommand.Parameters.AddWithValue("@Year_ID", Year_ID);


            try
            {
                myConnection.Open();
                SqlDataReader sqr = myCommand.ExecuteReader();

                if (sqr.Read())
                {
                    Result = Convert.ToInt64(sqr[0]);
                }

                sqr.Close();
            }
            catch
            {
            }
            finally
            {
                myConnection.Close();
            }

            // The increment sits outside the try block, so the failure paths also produce 1 rather
            // than 0.
            return Result + 1;
        }
        /// <summary>
        /// Builds and inserts one cash row through Portal_InsertCashAndCredit. First it resolves
        /// the year, payment type and account; a 0 from any of these returns 0 with nothing
        /// written. It then computes the next Cash_Number, the charge place and the next document
        /// number. It returns the procedure's RETURN value.
        /// </summary>
        public static Int64 InsertCachAndCredit(Int64 CompanyID, Int64 Cash_Branch_Ref, Int64? Cash_Department_Ref, Int64? Cash_Term_Ref,
                                                Int64 Cash_Customer_Ref, string Cash_RefferenceNumber, decimal Cash_Price, Int64 Gateway_ID, Int64? OnlinePayment_ID)
        {
            // The guards run in sequence and each returns immediately. A missing year therefore
            // means the payment type and account are never queried.
            Int64 Year_Ref = Payment.GetCurrentYear(CompanyID);
            if (Year_Ref == 0) 
            {
                return 0;
            }

            Int64 PaymentType_Ref = Payment.SelectEPaymentType(CompanyID);
            if (PaymentType_Ref == 0)
            {
                return 0;
            }

            Int64 Account_Ref = Payment.SelectAccountType(Gateway_ID);
            if (Account_Ref == 0)
            {
                return 0;
            }

            // The helper already adds one to the maximum. A stored
            // maximum of 7 therefore gives a Cash_Number of 8.
            Int64 Cash_Number = Payment.SelectCsh_CashMaxNumber(Cash_Branch_Ref, Year_Ref);

            // Declared as nullable so that a lookup result of 0 (missing or failed) can be passed
            // on as null instead of as the value 0.
            Int64? Cash_ChargePlace_Ref = Payment.SelectChargePlaces(CompanyID, Cash_Branch_Ref, "ACCTYPE_CREDIT");
            if (Cash_ChargePlace_Ref == 0)
            {
                Cash_ChargePlace_Ref = null;
            }
            // The previous document number is handled as text that may contain digits, not as a
            // number.
            string Cash_DocNumber =  Csh_Cash.SelectCsh_CashMaxDocNumber(1, Year_Ref, Account_Ref);
            if(!string.IsNullOrEmpty(Cash_DocNumber))
            {
                // Every run of digits is replaced by its value plus one, formatted without
                // decimals, and other characters are kept. For example, "A-12/9" becomes
                // "A-13/10", and "0099" becomes "100" because leading zeros are lost. \d also
                // matches non-ASCII decimal digits, which decimal.Parse rejects with a
                // FormatException. A run longer than decimal can hold throws an OverflowException.
                // Neither exception is caught here.
                Cash_DocNumber = System.Text.RegularExpressions.Regex.Replace(Cash_DocNumber, @"\d+", m => (decimal.Parse(m.Value) + decimal.One).ToString("F0"));
            }
            else
            {
                // With no previous document number, numbering starts at "1".
                Cash_DocNumber = "1";
            }

            #region InsertCachAndCredit

            string connectionString = WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection myConnection = new SqlConnection(connectionString);

            SqlCommand myCommand = new SqlCommand("Portal_InsertCashAndCredit", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@Cash_Branch_Ref", Cash_Branch_Ref);
            myCommand.Parameters.AddWithValue("@Cash_Year_Ref", Year_Ref);
            myCommand.Parameters.AddWithValue("@Cash_Department_Ref", Cash_Department_Ref);
            myCommand.Parameters.AddWithValue("@Cash_Term_Ref", Cash_Term_Ref);
            myCommand.Parameters.AddWithValue("@Cash_Customer_Ref", Cash_Customer_Ref);
            myCommand.Parameters.AddWithValue("@Cash_Account_Ref", Account_Ref);
            myCommand.Parameters.AddWithValue("@Cash_PaymentType_Ref", PaymentType_Ref);
            myCommand.Parameters.AddWithValue("@Cash_ChargePlace_Ref", Cash_ChargePlace_Ref);
            myCommand.Parameters.AddWithValue("@Cash_OnlinePayment_Ref", OnlinePayment_ID);

            myCommand.Parameters.AddWithValue("@Cash_Number", Cash_Number);
            myCommand.Parameters.AddWithValue("@Cash_DocNumber", Cash_DocNumber);
            myCommand.Parameters.AddWithValue("@Cash_RefferenceNumber", Cash_RefferenceNumber);
            // DateTime.Now is read separately for RegDate and Date, so the two values can differ
            // by a few ticks.
            myCommand.Parameters.AddWithValue("@Cash_RegDate", DateTime.Now);
            myCommand.Parameters.AddWithValue("@Cash_Date", DateTime.Now);
            myCommand.Parameters.AddWithValue("@Cash_Price", Cash_Price);
            myCommand.Parameters.AddWithValue("@Cash_Kind", 1);
            myCommand.Parameters.AddWithValue("@Cash_Type", 2);
            myCommand.Parameters.AddWithValue("@Cash_Cancel", false);
            myCommand.Parameters.AddWithValue("@Cash_Archive", false);
            
         

            // The text fields below are sent as empty strings, the description as a fixed
            // constant, and the account-code fields as 0. Only the parameters above carry values
            // computed by this method.
            myCommand.Parameters.AddWithValue("@Cash_BankName", "");
            myCommand.Parameters.AddWithValue("@Cash_BranchName", "");
            myCommand.Parameters.AddWithValue("@Cash_PayTo", "");
            myCommand.Parameters.AddWithValue("@Cash_For", "");
            myCommand.Parameters.AddWithValue("@Cash_Description", "افزایش اعتبار");
            myCommand.Parameters.AddWithValue("@Cash_Barat", "");
            myCommand.Parameters.AddWithValue("@Cash_Wage", 0);
            myCommand.Parameters.AddWithValue("@Cash_Coll", 0);
            myCommand.Parameters.AddWithValue("@Cash_Moin", 0);
            myCommand.Parameters.AddWithValue("@Cash_Joz1", 0);
            myCommand.Parameters.AddWithValue("@Cash_Joz2", 0);
            myCommand.Parameters.AddWithValue("@Cash_Joz3", 0);
            myCommand.Parameters.AddWithValue("@Cash_Joz4", 0);
            myCommand.Parameters.AddWithValue("@Cash_Joz5", 0);
            myCommand.Parameters.AddWithValue("@Cash_PayTo_Coll", 0);
            myCommand.Parameters.AddWithValue("@Cash_PayTo_Moin", 0);
            myCommand.Parameters.AddWithValue("@Cash_PayTo_Joz1", 0);
            myCommand.Parameters.AddWithValue("@Cash_PayTo_Joz2", 0);
            myCommand.Parameters.AddWithValue("@Cash_PayTo_Joz3", 0);
            myCommand.Parameters.AddWithValue("@Cash_PayTo_Joz4", 0);
            myCommand.Parameters.AddWithValue("@Cash_PayTo_Joz5", 0);




            SqlParameter output = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
            output.Direction = System.Data.ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(output);

            // The insert has no try/catch, so connection or procedure errors propagate to the
            // caller after all the lookups above have already run.
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            Int64 NewID = Convert.ToInt64(output.Value);
            myConnection.Close();
            

            return NewID;

            #endregion
        }
        #endregion

        #region CreditPayment

        /// <summary>
        /// Resolves the year (0 returns 0) and the ACCTYPE_PAYMENT charge place (0 becomes null),
        /// then inserts a credit row linked to Registration_ID with the caller's IsDue flag. Any
        /// exception in the insert is swallowed and 0 is returned. Failures in the follow-up
        /// registration update do not change the returned value.
        /// </summary>
        public static Int64 InsertCreditPaymentRegistration(Int64 Company_ID, Int64 Branch_ID, Int64? Department_ID,
            Int64? Term_ID, Int64 Customer_ID, decimal Price, Int64? Chash_Ref, Int64 Registration_ID, bool IsDue)
        {
            Int64 Year_Ref = Payment.GetCurrentYear(Company_ID);
            if (Year_Ref == 0)
            {
                return 0;
            }

            Int64? ChargePlace_Ref = Payment.SelectChargePlaces(Company_ID, Branch_ID, "ACCTYPE_PAYMENT");
            if (ChargePlace_Ref == 0)
            {
                ChargePlace_Ref = null;
            }

            Int64 NewID = 0;
            #region InsertCreditPaymentRegistration

            string connectionString = WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection myConnection = new SqlConnection(connectionString);

            SqlCommand myCommand = new SqlCommand("InsertCreditPaymentRegistration", myConnection);
            try
            {
                myCommand.CommandType = System.Data.CommandType.StoredProcedure;
                
                myCommand.Parameters.AddWithValue("@Credit_Branch_Ref", Branch_ID);
                myCommand.Parameters.AddWithValue("@Credit_Year_Ref", Year_Ref);
                myCommand.Parameters.AddWithValue("@Credit_Department_Ref", Department_ID);
                myCommand.Parameters.AddWithValue("@Credit_Term_Ref", Term_ID);
                myCommand.Parameters.AddWithValue("@Credit_Customer_Ref", Customer_ID);
                myCommand.Parameters.AddWithValue("@Credit_Cash_Ref", Chash_Ref);
                myCommand.Parameters.AddWithValue("@Credit_ChargePlace_Ref", ChargePlace_Ref);
                myCommand.Parameters.AddWithValue("@Credit_Date", DateTime.Now);
                myCommand.Parameters.AddWithValue("@Credit_Price", Price);
                myCommand.Parameters.AddWithValue("@Credit_Description", "");
                myCommand.Parameters.AddWithValue("@Payment_Registration_Ref", Registration_ID);
                myCommand.Parameters.AddWithValue("@Payment_IsReturn", false);
                myCommand.Parameters.AddWithValue("@Payment_IsDue", IsDue);




                SqlParameter output = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
                output.Direction = System.Data.ParameterDirection.ReturnValue;
                myCommand.Parameters.Add(output);

                myConnection.Open();

                //اگر پرداخت با موفقیت آمده بود ، ثبت نام تایید اولیه شده و در زمان انتظار در دسترس نباشد
                if (myCommand.ExecuteNonQuery() > 0)
                {
                    try
                    {
                        // The follow-up runs only when the insert reports affected rows. It has
                        // its own catch, so a failure here still lets NewID be read below.
                        Edu_Registration.UpdateEdu_Registration_Ok(Registration_ID, true);

                        string illegalClasses = "";
                        // The registration is loaded again to get its Registration_Class_Ref,
                        // which SynchClass takes together with a by-ref string.
                        OnlineClassFunctions.SynchClass(Edu_Registration.SelectEdu_Registration(Registration_ID).Registration_Class_Ref, ref illegalClasses);
                    }
                    catch (Exception ex)
                    {
                    }
                }

                 // Read whether or not rows were reported as affected. The return value is already
                 // set once ExecuteNonQuery has returned.
                 NewID = Convert.ToInt64(output.Value);
            }
            catch (Exception ex)
            {
            }
            finally
            {
                myConnection.Close();
            }

            #endregion
             return NewID;


        }
        /// <summary>
        /// Same flow as the registration variant, using the ACCTYPE_PREREGISTER charge place and
        /// Payment_WaitingList_Ref, with no IsDue parameter. After an insert that affects rows, it
        /// marks the waiting-list entry through Edu_WaitingList. Any exception in the insert gives
        /// 0.
        /// </summary>
        public static Int64 InsertCreditPaymentWaitingList(Int64 Company_ID, Int64 Branch_ID, Int64? Department_ID,
            Int64? Term_ID, Int64 Customer_ID, decimal Price, Int64? Chash_Ref, Int64 WaitingList_ID)
        {
            Int64 Year_Ref = Payment.GetCurrentYear(Company_ID);
            if (Year_Ref == 0)
            {
                return 0;
            }

            Int64? ChargePlace_Ref = Payment.SelectChargePlaces(Company_ID, Branch_ID, "ACCTYPE_PREREGISTER");
            if (ChargePlace_Ref == 0)
            {
                ChargePlace_Ref = null;
            }

            Int64 NewID = 0;
            #region InsertCreditPaymentWaitingList

            string connectionString = WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection myConnection = new SqlConnection(connectionString);

            SqlCommand myCommand = new SqlCommand("InsertCreditPaymentWaitingList", myConnection);
            try
            {
                myCommand.CommandType = System.Data.CommandType.StoredProcedure;

                myCommand.Parameters.AddWithValue("@Credit_Branch_Ref", Branch_ID);
                myCommand.Parameters.AddWithValue("@Credit_Year_Ref", Year_Ref);
                myCommand.Parameters.AddWithValue("@Credit_Department_Ref", Department_ID);
                myCommand.Parameters.AddWithValue("@Credit_Term_Ref", Term_ID);
                myCommand.Parameters.AddWithValue("@Credit_Customer_Ref", Customer_ID);
                myCommand.Parameters.AddWithValue("@Credit_Cash_Ref", Chash_Ref);
                myCommand.Parameters.AddWithValue("@Credit_ChargePlace_Ref", ChargePlace_Ref);
                myCommand.Parameters.AddWithValue("@Credit_Date", DateTime.Now);
                myCommand.Parameters.AddWithValue("@Credit_Price", Price);
                myCommand.Parameters.AddWithValue("@Credit_Description", "");
                myCommand.Parameters.AddWithValue("@Payment_WaitingList_Ref", WaitingList_ID);
                myCommand.Parameters.AddWithValue("@Payment_IsReturn", false);


                SqlParameter output = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
                output.Direction = System.Data.ParameterDirection.ReturnValue;
                myCommand.Parameters.Add(output);

                myConnection.Open();

                //اگر پرداخت با موفقیت آمده بود ، ثبت نام تایید اولیه شده و در زمان انتظار در دسترس نباشد
                if (myCommand.ExecuteNonQuery() > 0)
                {
                    try
                    {
                        // Exceptions from the waiting-list update are swallowed so that the credit
                        // row's ID is still returned.
                        Edu_WaitingList.UpdateEdu_WaitingList_Ok(WaitingList_ID, true);
                    }
                    catch
                    {
                    }
                }

                NewID = Convert.ToInt64(output.Value);
            }
            catch (Exception ex)
            {
            }
            finally
            {
                myConnection.Close();
            }

            #endregion
            return NewID;


        }
        /// <summary>
        /// Same flow again, with the ACCTYPE_FREEEXAM charge place. FreeExam_ID is sent as
        /// Payment_ExamRegistration_Ref and is also the key used to mark Edu_FreeExamDtl once the
        /// insert affects rows.
        /// </summary>
        public static Int64 InsertCreditPaymentExamRegistration(Int64 Company_ID, Int64 Branch_ID, Int64? Department_ID,
            Int64? Term_ID, Int64 Customer_ID, decimal Price, Int64? Chash_Ref, Int64 FreeExam_ID)
        {
            Int64 Year_Ref = Payment.GetCurrentYear(Company_ID);
            if (Year_Ref == 0)
            {
                return 0;
            }

            Int64? ChargePlace_Ref = Payment.SelectChargePlaces(Company_ID, Branch_ID, "ACCTYPE_FREEEXAM");
            if (ChargePlace_Ref == 0)
            {
                ChargePlace_Ref = null;
            }

            Int64 NewID = 0;
            #region InsertCreditPaymentExamRegistration

            string connectionString = WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection myConnection = new SqlConnection(connectionString);

            SqlCommand myCommand = new SqlCommand("InsertCreditPaymentExamRegistration", myConnection);
            try
            {
                myCommand.CommandType = System.Data.CommandType.StoredProcedure;

                myCommand.Parameters.AddWithValue("@Credit_Branch_Ref", Branch_ID);
                myCommand.Parameters.AddWithValue("@Credit_Year_Ref", Year_Ref);
                myCommand.Parameters.AddWithValue("@Credit_Department_Ref", Department_ID);
                myCommand.Parameters.AddWithValue("@Credit_Term_Ref", Term_ID);
                myCommand.Parameters.AddWithValue("@Credit_Customer_Ref", Customer_ID);
                myCommand.Parameters.AddWithValue("@Credit_Cash_Ref", Chash_Ref);
                myCommand.Parameters.AddWithValue("@Credit_ChargePlace_Ref", ChargePlace_Ref);
                myCommand.Parameters.AddWithValue("@Credit_Date", DateTime.Now);
                myCommand.Parameters.AddWithValue("@Credit_Price", Price);
                myCommand.Parameters.AddWithValue("@Credit_Description", "");
                myCommand.Parameters.AddWithValue("@Payment_ExamRegistration_Ref", FreeExam_ID);
                myCommand.Parameters.AddWithValue("@Payment_IsReturn", false);


                SqlParameter output = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
                output.Direction = System.Data.ParameterDirection.ReturnValue;
                myCommand.Parameters.Add(output);

                myConnection.Open();

                //اگر پرداخت با موفقیت آمده بود ، ثبت نام تایید اولیه شده و در زمان انتظار در دسترس نباشد
                if (myCommand.ExecuteNonQuery() > 0)
                {
                    try
                    {
                        // Its own catch keeps a failed exam update from discarding the ID read
                        // below.
                        Edu_FreeExamDtl.UpdateEdu_FreeExamDtl_Ok(FreeExam_ID, true);
                    }
                    catch
                    {
                    }
                }

                NewID = Convert.ToInt64(output.Value);
            }
            catch
            {

            }
            finally
            {
                myConnection.Close();
            }

            #endregion
            return NewID;


        }
        /// <summary>
        /// Resolves the year and the ACCTYPE_CERTIFICATE charge place, then inserts a credit row
        /// linked to CertificateRequest_ID. It sends no department or term and performs no
        /// follow-up update. It returns the RETURN value, or 0 on a missing year or any exception.
        /// </summary>
        public static Int64 InsertCreditPaymentCertificateRequest(Int64 Company_ID, Int64 Branch_ID, Int64 Customer_ID, decimal Price, Int64? Chash_Ref, Int64 CertificateRequest_ID)
        {
            Int64 Year_Ref = Payment.GetCurrentYear(Company_ID);
            if (Year_Ref == 0)
            {
                return 0;
            }

            Int64? ChargePlace_Ref = Payment.SelectChargePlaces(Company_ID, Branch_ID, "ACCTYPE_CERTIFICATE");
            if (ChargePlace_Ref == 0)
            {
                ChargePlace_Ref = null;
            }

            Int64 NewID = 0;
            #region InsertCreditPaymentCertificateRequest

            string connectionString = WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection myConnection = new SqlConnection(connectionString);

            SqlCommand myCommand = new SqlCommand("InsertCreditPaymentCertificateRequest", myConnection);
            try
            {
                myCommand.CommandType = System.Data.CommandType.StoredProcedure;

                myCommand.Parameters.AddWithValue("@Credit_Branch_Ref", Branch_ID);
                myCommand.Parameters.AddWithValue("@Credit_Year_Ref", Year_Ref);
                myCommand.Parameters.AddWithValue("@Credit_Customer_Ref", Customer_ID);
                myCommand.Parameters.AddWithValue("@Credit_Cash_Ref", Chash_Ref);
                myCommand.Parameters.AddWithValue("@Credit_ChargePlace_Ref", ChargePlace_Ref);
                myCommand.Parameters.AddWithValue("@Credit_Date", DateTime.Now);
                myCommand.Parameters.AddWithValue("@Credit_Price", Price);
                myCommand.Parameters.AddWithValue("@Credit_Description", "");
                myCommand.Parameters.AddWithValue("@Payment_CertificateRequest_Ref", CertificateRequest_ID);
                myCommand.Parameters.AddWithValue("@Payment_IsReturn", false);

                SqlParameter output = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
                output.Direction = System.Data.ParameterDirection.ReturnValue;
                myCommand.Parameters.Add(output);

                myConnection.Open();
                // The affected-row count is ignored here, unlike in the other credit inserts,
                // because no follow-up step depends on it.
                myCommand.ExecuteNonQuery();

                NewID = Convert.ToInt64(output.Value);
            }
            catch
            {

            }
            finally
            {
                myConnection.Close();
            }

            #endregion
            return NewID;


        }
        #endregion
    }
}
