/*
 * Gives a student portal its database access, login cookies and notification e-mails. Each public
 * method opens its own SqlConnection from the configured connection string, runs one query or
 * stored procedure, and closes the connection in a finally block or right after the catch. Almost
 * every catch takes every exception and leaves the method's starting value, so callers get false,
 * 0, "", Guid.Empty, a fixed fallback or an empty DataSet instead of an exception. Only steps
 * placed before a try reach the caller as exceptions. Login methods write the "StdCookie" cookie
 * and session keys that later calls such as GetCurrentClassCode, ChangeStudentPass and
 * CanDeleteRegistration read back. Registration methods take a temporary code from GetMinStdCode,
 * insert through a stored procedure, and then mail an HTML template filled through $$Name$$
 * placeholders.
 */
using System;
using System.Data;
using System.Configuration;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Net.NetworkInformation;

/// <summary>
/// Has no fields, so every call stands on its own and an instance can be created per request.
/// Shared state lives only in the database, the request's cookies, the session and the web.config
/// settings, which are read again on each call.
/// </summary>
public class Students
{
	/// <summary>
	/// Empty constructor. No setup is needed because every method reads its configuration at call
	/// time.
	/// </summary>
	public Students()
	{
    }

    /// <summary>
    /// Logs a student in by national code. It returns true when any Students row with that NCode
    /// has a Password string-equal to pwd, and it sets Active from the row it read last. The caller
    /// must check both values: true with Active false means the password matched a disabled
    /// account, and no cookie or session value was written. Only the first matching active row
    /// writes the cookie and the session, and then the loop stops.
    /// </summary>
    public bool verifyStudentPassword(string melliCode,string pwd,ref bool Active)
    {
        bool ok = false;
        // Starts as true, so a melliCode with no rows, or a query that fails, reports an active
        // account. Only a row read below can turn it false.
        Active = true;// اگر مدیر سیستم کاربری را غیر فعال کرده باشد
        #region Section 1:
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        // Matches on NCode only. If several rows share one NCode, for example one row per school,
        // each row is tried in the order the server returns them.
        SqlCommand myCommand = new SqlCommand("Select StdCode,SchlCode,Password,Fname,LName,SexState,SchoolID,Active From Students where (NCode=@NCode)", myConnection);
        myCommand.CommandType = System.Data.CommandType.Text;
        myCommand.Parameters.AddWithValue("@NCode", melliCode);

        
        try
        {
         
            myConnection.Open();
            
            SqlDataReader myReader = myCommand.ExecuteReader();

            // Each row overwrites Active before the password test. After the loop, Active reflects
            // the matching row when the loop breaks, and otherwise the final row examined.
            while (myReader.Read())
            {
                string StdCode = myReader["StdCode"].ToString(); 
                string pass = myReader["Password"].ToString();
                Active = Convert.ToBoolean(myReader["Active"]);
                // Plain ordinal string comparison. pwd must arrive in exactly the form the
                // Password column stores, so a trailing space or a change of letter case fails the
                // match.
                if (pass == pwd)
                {
                    ok = true;
                    // ok is already true at this point. That is how the caller tells a disabled
                    // account (true, Active false) apart from a wrong password (false).
                    if (Active == true)
                    {
                        //بک کوکی خودم
                        HttpCookie stdcookie = new HttpCookie("StdCookie");
                        // The cookie carries the login identity plus the payment and registration
                        // slots RegCode, Amount, PayOrderId, DueID and WebID, reset to neutral
                        // values. Adding a cookie with the same name replaces the browser's copy,
                        // so values left over from an earlier payment flow are overwritten on each
                        // login.
                        stdcookie["NCode"] = melliCode;                        
                        stdcookie["SchoolID"] = myReader["SchoolID"].ToString();
                        stdcookie["ok"] = "yes"; 
                        stdcookie["StdCode"] = myReader["StdCode"].ToString();                        
                        stdcookie["SchlCode"] = myReader["SchlCode"].ToString();
                        stdcookie["RegCode"] = "0";
                        stdcookie["Amount"] = "0";
                        stdcookie["PayOrderId"] = "0";
                        stdcookie["DueID"] = "0";
                        stdcookie["WebID"] = "";
                        stdcookie["Sx"] = myReader["SexState"].ToString();
                        // Expires one day from the server's local time. After that the browser
                        // drops the cookie, and GetCurrentClassCode then returns 0 because the
                        // cookie is missing.
                        stdcookie.Expires = DateTime.Now.AddDays(1);
                        HttpContext.Current.Response.Cookies.Add(stdcookie);
                        //Sessions
                        HttpContext.Current.Session["SchoolID"] = GetSchoolIDByMelliCode(melliCode);
                        // The session keeps NCode alongside the cookie, and ChangeStudentPass
                        // refuses to run without it. The SchoolID set just above comes from
                        // GetSchoolIDByMelliCode. That is a second query on its own connection,
                        // and it takes the first row for this NCode, which need not be the row
                        // matched here.
                        HttpContext.Current.Session["NCode"] = melliCode;
                        // Stops at the first active match, so the cookie and the session describe
                        // exactly one student row.
                        break;
                    }
                }
            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            // Closing the connection also ends an open reader. This finally therefore frees both
            // the connection and the reader if Read or a cookie step throws.
            myConnection.Close();
        }
        return ok;
    #endregion     
    }

    /// <summary>
    /// بررسی درست بودن کلمه عبور
    /// </summary>
    /// <param name="EMail">پست الکترونیکی</param>
    /// <param name="pwd">کلمه عبور رمز شده</param>
    /// <param name="Active">آیا حساب فعال است یا خیر</param>
    /// <returns></returns>
    public bool verifyStudentPasswordByEmail(string EMail, string pwd, ref bool Active)
    {
        // Same login flow as verifyStudentPassword, keyed by EMail instead of NCode. The national
        // code placed in the cookie and the session is read from the matched row.
        bool ok = false;
        Active = true;// اگر مدیر سیستم کاربری را غیر فعال کرده باشد
        #region Section 1:
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        // NCode is selected here because an e-mail login has no national code of its own to copy
        // into the cookie and the session.
        SqlCommand myCommand = new SqlCommand("Select StdCode,SchlCode,Password,Fname,LName,NCode,SexState,SchoolID,Active From Students where (EMail=@EMail)", myConnection);
        myCommand.CommandType = System.Data.CommandType.Text;

        myCommand.Parameters.AddWithValue("@Email", EMail);

        try
        {

            myConnection.Open();

            SqlDataReader myReader = myCommand.ExecuteReader();

            // A shared e-mail address yields several rows. Each row is tried in turn, and the
            // first active row with the right password wins.
            while (myReader.Read())
            {
                string StdCode = myReader["StdCode"].ToString();
                string pass = myReader["Password"].ToString();
                string melliCode = myReader["NCode"].ToString();
                Active = Convert.ToBoolean(myReader["Active"]);
                if (pass == pwd)
                {                    
                    ok = true;
                    if (Active == true)
                    {
                        //بک کوکی خودم
                        HttpCookie stdcookie = new HttpCookie("StdCookie");
                        stdcookie["NCode"] = melliCode;
                        stdcookie["SchoolID"] = myReader["SchoolID"].ToString();
                        stdcookie["ok"] = "yes";
                        stdcookie["StdCode"] = myReader["StdCode"].ToString();
                        stdcookie["SchlCode"] = myReader["SchlCode"].ToString();
                        stdcookie["RegCode"] = "0";
                        stdcookie["Amount"] = "0";
                        stdcookie["PayOrderId"] = "0";
                        stdcookie["DueID"] = "0";
                        stdcookie["WebID"] = "";
                        stdcookie["Sx"] = myReader["SexState"].ToString();
                        stdcookie.Expires = DateTime.Now.AddDays(1);
                        HttpContext.Current.Response.Cookies.Add(stdcookie);
                        //Sessions
                        HttpContext.Current.Session["SchoolID"] = GetSchoolIDByEmail(EMail);
                        // Session SchoolID is fetched by GetSchoolIDByEmail with a separate query
                        // on its own connection. It takes that query's first row for this address.
                        HttpContext.Current.Session["NCode"] = melliCode;
                        break;
                    }
                }
            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ok;
        #endregion     
    }
    /// <summary>
    /// گرفتن نام مدرسه برای هدر
    /// </summary>
    /// <returns></returns>
    public string GetSchoolName(Guid SchoolID)
    {
        // Starts with a fixed Persian portal title, so the header always has text. The title stays
        // when no Schools row matches or when the query fails.
        string name = "سامانه اطلاع رسانی پارسان";
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Select SchoolName From Schools where (SchoolID=@SchoolID)", myConnection);
        myCommand.CommandType = System.Data.CommandType.Text;

        myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);

        try
        {

            myConnection.Open();

            SqlDataReader myReader = myCommand.ExecuteReader();

            // Only the first row is read. A NULL SchoolName becomes an empty string through
            // ToString and replaces the fallback title.
            if (myReader.Read())
            {
                name = myReader["SchoolName"].ToString();

            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return name;
    }
    /// <summary>
    /// گرفتن نام مدرسه انگلیسی برای هدر
    /// </summary>
    /// <returns></returns>
    public string GetSchoolNameEn(Guid SchoolID)
    {
        // Falls back to the same Persian title as GetSchoolName, so a school with no SchoolNameEn
        // value still shows a header.
        string name = "سامانه اطلاع رسانی پارسان";
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Select SchoolNameEn From Schools where (SchoolID=@SchoolID)", myConnection);
        myCommand.CommandType = System.Data.CommandType.Text;

        myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);

        try
        {

            myConnection.Open();

            SqlDataReader myReader = myCommand.ExecuteReader();

            if (myReader.Read())
            {
                name = myReader["SchoolNameEn"].ToString();

            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return name;
    }
    /// <summary>
    /// گرفتن آدرس تصویر مدرسه برای هدر
    /// </summary>
    /// <returns></returns>
    public string GetSchoolLogo(Guid SchoolID)
    {
        // The empty start value doubles as the "no logo" marker that is tested after the
        // connection closes.
        string name = "";
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Select Logo From Schools where (SchoolID=@SchoolID)", myConnection);
        myCommand.CommandType = System.Data.CommandType.Text;

        myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);

        try
        {

            myConnection.Open();

            SqlDataReader myReader = myCommand.ExecuteReader();

            if (myReader.Read())
            {
                // A NULL Logo column reads back as an empty string through ToString. That sends it
                // to the configured fallback below, just like a missing row does.
                name = myReader["Logo"].ToString();
            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        // Runs after the finally, so the fallback also covers a failed query. The CenterLogo app
        // setting is used whenever the school has no logo of its own. If that setting is absent
        // too, null is returned.
        if (name == "")
        {
            name = System.Web.Configuration.WebConfigurationManager.AppSettings["CenterLogo"];
        }
        return name;
    }

   

    /// <summary>
    /// ثبت لاگ های مربوط به درگاه بانک ملت
    /// </summary>
    public void InsertKhcai(int payOrderId, long khcaiorderID)
    {
        // Stores one pairing of an internal payment order ID with the external Khcai order number,
        // so that GetKhcaiOrderID can map the number back later. Any exception ends the method
        // quietly, and the caller gets no result either way.
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("Insert into dbo.Khcai (OrderID,KhcaiOrderID) Values (@OrderID,@KhcaiOrderID)", myConnection);
            myCommand.CommandType = CommandType.Text;
            // A CommandTimeout of 0 lets the command wait without limit instead of the default 30
            // seconds.
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@OrderID", payOrderId);
            myCommand.Parameters.AddWithValue("@KhcaiOrderID", khcaiorderID);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
    }

    /// <summary>
    /// Reverse lookup for InsertKhcai. Given the external order number, it returns the internal
    /// OrderID stored with it. It returns 0 when no row exists or the query fails, and it uses only
    /// the first matching row.
    /// </summary>
    public long GetKhcaiOrderID(long khcaiorderID)
    {
        long ret = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("Select OrderID From dbo.Khcai Where KhcaiOrderID =@KhcaiOrderID", myConnection);
            myCommand.CommandType = CommandType.Text;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@KhcaiOrderID", khcaiorderID);
            myConnection.Open();
            SqlDataReader dr = myCommand.ExecuteReader();
            if (dr.Read())
            {
                // Convert.ToInt64 widens the stored order ID to long. A NULL OrderID throws
                // InvalidCastException here, which ends in the catch and leaves 0.
                ret = Convert.ToInt64(dr["OrderID"]);
            }
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ret;
    }

    /// <summary>
    /// The database joins FName and LName with one space. An empty string comes back when nothing
    /// matches. A NULL in either part makes the whole concatenation NULL under SQL Server's default
    /// settings, and ToString then turns that into an empty string.
    /// </summary>
    public string GetStudentFullName(string melliCode)
    {
        string name = "";
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Select Fname+' '+LName as FullName From Students where (NCode=@NCode)", myConnection);
        myCommand.CommandType = System.Data.CommandType.Text;

        myCommand.Parameters.AddWithValue("@NCode", melliCode);

        try
        {

            myConnection.Open();

            SqlDataReader myReader = myCommand.ExecuteReader();

            if (myReader.Read())
            {
                name = myReader["FullName"].ToString();
                
            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return name;
    }

    /// <summary>
    /// The default "0" is the same value SetNewGuestCookie writes into Sx. An unknown national code
    /// therefore gives the same Sx value as a guest.
    /// </summary>
    public string GetStudentSex(string melliCode)
    {
        string sex = "0";
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Select SexState From Students where (NCode=@NCode)", myConnection);
        myCommand.CommandType = System.Data.CommandType.Text;

        myCommand.Parameters.AddWithValue("@NCode", melliCode);

        try
        {

            myConnection.Open();

            SqlDataReader myReader = myCommand.ExecuteReader();

            if (myReader.Read())
            {
                sex = myReader["SexState"].ToString();

            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return sex;
    }
    /// <summary>
    /// Builds the Latin-script name from LFname and LLName. The fallback is a Persian welcome text
    /// rather than an empty string, so text bound to this result is never blank when no row
    /// matches.
    /// </summary>
    public string GetStudentFullNameEn(string melliCode)
    {
        string name = "خوش آمدید";
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Select LFname+' '+LLName as FullName From Students where (NCode=@NCode)", myConnection);
        myCommand.CommandType = System.Data.CommandType.Text;

        myCommand.Parameters.AddWithValue("@NCode", melliCode);

        try
        {

            myConnection.Open();

            SqlDataReader myReader = myCommand.ExecuteReader();

            if (myReader.Read())
            {
                name = myReader["FullName"].ToString();

            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return name;
    }
    /// <summary>
    /// گرفتن کد مدرسه برای دانش آموز بر اساس کد ملی
    /// </summary>
    /// <param name="melliCode"></param>
    /// <returns></returns>
    public Guid GetSchoolIDByMelliCode(string melliCode)
    {
        // Guid.Empty is the value for both "not found" and "failure". verifyStudentPassword stores
        // whatever comes back here in the session, so code reading Session["SchoolID"] may see
        // Guid.Empty.
        Guid SchoolID = Guid.Empty;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Select SchoolID From Students where (NCode=@NCode)", myConnection);
        myCommand.CommandType = System.Data.CommandType.Text;

        myCommand.Parameters.AddWithValue("@NCode", melliCode);

        try
        {

            myConnection.Open();

            SqlDataReader myReader = myCommand.ExecuteReader();

            if (myReader.Read())
            {
                // GetGuid(0) requires SchoolID to be a uniqueidentifier column. A NULL value
                // throws, the catch absorbs it, and Guid.Empty remains.
                SchoolID = myReader.GetGuid(0);
                
            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return SchoolID;
    }
    /// <summary>
    /// گرفتن کد مدرسه برای دانش آموز بر اساس ایمیل
    /// </summary>
    /// <param name="Email"></param>
    /// <returns></returns>
    public Guid GetSchoolIDByEmail(string Email)
    {
        // Twin of GetSchoolIDByMelliCode, keyed by e-mail. When several students share the
        // address, the first row the server returns decides the school.
        Guid SchoolID = Guid.Empty;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Select SchoolID From Students where (Email=@Email)", myConnection);
        myCommand.CommandType = System.Data.CommandType.Text;

        myCommand.Parameters.AddWithValue("@Email", Email);

        try
        {

            myConnection.Open();

            SqlDataReader myReader = myCommand.ExecuteReader();

            if (myReader.Read())
            {
                SchoolID = myReader.GetGuid(0);
                
            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return SchoolID;
    }

    /// <summary>
    /// گرفتن کد ملی با توجه به ایمیل دانش آموز
    /// </summary>
    /// <param name="Email"></param>
    /// <returns></returns>
    public string GetMelliCodeByEmail(string Email)
    {
        // Returns an empty string when no student has this address or the query fails. With
        // several students on one address, the first row's NCode is returned.
        string ncode = "";
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Select NCode From Students where (Email=@Email)", myConnection);
        myCommand.CommandType = System.Data.CommandType.Text;

        myCommand.Parameters.AddWithValue("@Email", Email);

        try
        {

            myConnection.Open();

            SqlDataReader myReader = myCommand.ExecuteReader();

            if (myReader.Read())
            {
                ncode = myReader["NCode"].ToString();

            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ncode;
    }
    /// <summary>
    /// گرفتن مشخصات تحصیلی دانش آموز
    /// </summary>
    /// <param name="melliCode"></param>
    /// <param name="SchoolID"></param>
    /// <param name="StdCode"></param>
    /// <param name="HighGroupID"></param>
    /// <param name="GroupID"></param>
    public void GetStdFieldsByMelliCode(string melliCode, string SchoolID, ref string StdCode, ref int HighGroupID, ref int GroupID,ref int CustomerID)
    {
        // Works on locals and copies them to the ref parameters only after the connection closes.
        // Every ref is therefore always overwritten, either with values read before any failure or
        // with the zero and empty defaults.
        int HighGrpID = 0;
        int GrpID = 0;
        string stdcode = "";
        int customerid = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        // Filtering by both NCode and SchoolID picks the student's row in one school. SchoolID
        // arrives as a string, and the server converts it for the comparison.
        SqlCommand myCommand = new SqlCommand("Select StdCode,HighGroupID,GroupID,Customer_Ref From Students where (NCode=@NCode) And (SchoolID=@SchoolID)", myConnection);
        myCommand.CommandType = System.Data.CommandType.Text;

        myCommand.Parameters.AddWithValue("@NCode", melliCode);
        myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);

        try
        {

            myConnection.Open();

            SqlDataReader myReader = myCommand.ExecuteReader();

            if (myReader.Read())
            {
                // The typed getters tie this code to the column order of the SELECT. StdCode must
                // be text, and HighGroupID and GroupID must be ints. Reordering the column list
                // would break these reads.
                stdcode = myReader.GetString(0);
                HighGrpID = myReader.GetInt32(1);
                GrpID = myReader.GetInt32(2);
                if (myReader["Customer_Ref"] == null)
                {
                    customerid = 0;
                }
                else
                {
                    customerid = myReader.GetInt32(3);
                }
            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        StdCode = stdcode;
        HighGroupID = HighGrpID;
        GroupID = GrpID;
        CustomerID = customerid;
    }
    /// <summary>
    /// گرفتن مشخصات دانش آموز
    /// </summary>
    /// <param name="melliCode"></param>
    /// <returns></returns>
    public DataSet showdStudentDetails(string melliCode)
    {
        // Returns every StudentsProfile column for this NCode in the first table. If Open or Fill
        // fails, the DataSet may come back with no tables, so callers should check Tables.Count
        // before indexing.
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter("select * from StudentsProfile where (NCode=@NCode)", myConnection);
        myData.SelectCommand.Parameters.AddWithValue("@NCode", melliCode);
        try
        {
            // Opening the connection before Fill makes Fill leave it open, and the finally then
            // closes it. On a closed connection, Fill would open and close it on its own.
            myConnection.Open();
            myData.Fill(ds);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }
    /// <summary>
    /// گرفتن نمرات دانش آموز با کد درس
    /// </summary>
    /// <param name="StdCode"></param>
    /// <param name="TermCode"></param>
    /// <param name="ClassCode"></param>
    /// <param name="QuizPriodCode"></param>
    /// <returns></returns>
    public DataSet GetScoreWithLessonCode(string StdCode, string TermCode, int ClassCode, string QuizPriodCode, string LessonCode)
    {
        // Scores come from the GetScoresWithLessonCode procedure, filtered by student, term,
        // class, quiz period and lesson. GetScoreWithOutLessonCode is the same call without the
        // lesson filter.
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter("GetScoresWithLessonCode", myConnection);
        myData.SelectCommand.CommandType = CommandType.StoredProcedure;
        myData.SelectCommand.Parameters.AddWithValue("@stdCode ", StdCode);
        myData.SelectCommand.Parameters.AddWithValue("@TermCode ", TermCode);
        myData.SelectCommand.Parameters.AddWithValue("@ClassCode ", ClassCode);
        myData.SelectCommand.Parameters.AddWithValue("@QuizPriodCode", QuizPriodCode);
        myData.SelectCommand.Parameters.AddWithValue("@LessonCode ", LessonCode);
        try
        {
            myConnection.Open();
            myData.Fill(ds);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }
    /// <summary>
    /// گرفتن نمرات دانش آموز بدون کد درس
    /// </summary>
    /// <param name="StdCode"></param>
    /// <param name="TermCode"></param>
    /// <param name="ClassCode"></param>
    /// <param name="QuizPriodCode"></param>
    /// <returns></returns>
    public DataSet GetScoreWithOutLessonCode(string StdCode, string TermCode, int ClassCode, string QuizPriodCode)
    {
        // Same as GetScoreWithLessonCode minus the lesson argument, using its own procedure,
        // GetScoresWithOutLessonCode.
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter("GetScoresWithOutLessonCode", myConnection);
        myData.SelectCommand.CommandType = CommandType.StoredProcedure;
        myData.SelectCommand.Parameters.AddWithValue("@stdCode ", StdCode);
        myData.SelectCommand.Parameters.AddWithValue("@TermCode ", TermCode);
        myData.SelectCommand.Parameters.AddWithValue("@ClassCode ", ClassCode);
        myData.SelectCommand.Parameters.AddWithValue("@QuizPriodCode", QuizPriodCode);

        try
        {
            myConnection.Open();
            myData.Fill(ds);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }

    /// <summary>
    /// گرفتن کد کلاس جاری برای دانش آموز
    /// </summary>
    /// <returns></returns>
    public int GetCurrentClassCode()
    {
        // Without the StdCookie cookie there is no school to look up, so 0 is returned before any
        // database work.
        if (HttpContext.Current.Request.Cookies["StdCookie"] == null) return 0;
        
        HttpContext context = HttpContext.Current;
        
        // The cookie's SchoolID must be a GUID string. A malformed value throws FormatException
        // here, outside the try, and reaches the caller.
        Guid SchoolID = new Guid(HttpContext.Current.Request.Cookies["StdCookie"]["SchoolID"].ToString());
        // The term lookup is a separate round trip. When the school has no current term it yields
        // 0, and that 0 is sent as the TermCode filter below.
        int TermCode = GetCurrentTermCode(SchoolID);
        int ClassCode = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Select ClassCode From TermClassStudentsView where (StdCode=@StdCode)and(TermCode=@TermCode)and(SchlCode=@SchlCode)", myConnection);
        myCommand.CommandType = CommandType.Text;
        // StdCode and SchlCode come from the session, not from the cookie. If either key is
        // missing, ToString on null throws NullReferenceException before the try, so the session
        // must hold both.
        myCommand.Parameters.AddWithValue("@StdCode", context.Session["StdCode"].ToString());
        myCommand.Parameters.AddWithValue("@TermCode", TermCode.ToString());
        myCommand.Parameters.AddWithValue("@SchlCode", context.Session["SchlCode"].ToString());
        try
        {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                // Only the first row counts. If the student appears in several classes for the
                // term, the server's row order decides which class is returned.
                ClassCode = myReader.GetInt32(0);
            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ClassCode;
    }
    /// <summary>
    /// گرفتن کد پایه جاری برای دانش آموز
    /// </summary>
    /// <returns></returns>
    public string GetCurrentBaseCode()
    {
        // Reads BaseCode for the session's student and school. Like GetCurrentClassCode, it needs
        // Session["StdCode"] and Session["SchlCode"], or it throws before reaching the try. It
        // returns an empty string when nothing matches.
        HttpContext context = HttpContext.Current;        
        string basecode = "";
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Select BaseCode From Students where (StdCode=@StdCode)And(SchlCode=@SchlCode)", myConnection);
        myCommand.CommandType = CommandType.Text;
        myCommand.Parameters.AddWithValue("@StdCode", context.Session["StdCode"].ToString());
        myCommand.Parameters.AddWithValue("@SchlCode", context.Session["SchlCode"].ToString());
        try
        {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                // GetString needs a non-NULL text value. A NULL BaseCode throws into the catch and
                // leaves the empty string.
                basecode = myReader.GetString(0);
            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return basecode;
    }
    /// <summary>
    /// گرفتن تعداد پیام های خوانده نشده
    /// </summary>
    /// <returns></returns>
    public int GetMsgCount(string Stdcode)
    {
        // The count is taken for the StdCode held in the session. UpdateStdMessage sets the UnRead
        // column to 1 when a message is opened, so only rows still at 0 are counted here.
        HttpContext context = HttpContext.Current;
        int ClassCode = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Select Count(MessageID) as MsgCount From StudentMessages where (StdCode=@StdCode)and(UnRead = 0)", myConnection);
        myCommand.CommandType = CommandType.Text;
        myCommand.Parameters.AddWithValue("@StdCode", context.Session["StdCode"].ToString());
        try
        {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                // COUNT returns an int in SQL Server, which matches GetInt32. Without GROUP BY it
                // always returns one row, so a student with no messages gets 0 rather than no row.
                ClassCode = myReader.GetInt32(0);
            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ClassCode;
    }
    /// <summary>
    /// گرفتن تعداد پیام های کل
    /// </summary>
    /// <returns></returns>
    public int GetMsgCountAll(string Stdcode)
    {
        // Same count as GetMsgCount without the UnRead filter, and also keyed by
        // Session["StdCode"].
        HttpContext context = HttpContext.Current;
        int allmsg = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Select Count(MessageID) as MsgCountAll From StudentMessages where (StdCode=@StdCode)", myConnection);
        myCommand.CommandType = CommandType.Text;
        myCommand.Parameters.AddWithValue("@StdCode", context.Session["StdCode"].ToString());
        try
        {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                allmsg = myReader.GetInt32(0);
            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return allmsg;
    }

    /// <summary>
    /// گرفتن تمام پیام ها
    /// </summary>
    /// <returns></returns>
    public DataSet GetAllMessages(string StdCode)
    {
        // The recipient is joined with INNER JOIN, so a message whose StdCode has no Students row
        // is dropped. The sending student and the teacher use LEFT OUTER JOIN, so a message
        // survives when either sender is absent, and the absent side's name columns come back
        // NULL. The alias SenderStudents lets Students be joined a second time for the sender.
        string selectCommand = "SELECT     dbo.StudentMessages.MessageID, dbo.Teachers.TeacherFName, dbo.Teachers.TeacherLName, dbo.Students.FName, dbo.Students.LName, " +
                      "dbo.StudentMessages.SenderStdCode, dbo.StudentMessages.SenderTeacher, SenderStudents.FName AS SenderFName, " +
                      "SenderStudents.LName AS SenderLName, dbo.StudentMessages.MessageDate, dbo.StudentMessages.MessageText, dbo.StudentMessages.FilePath, " +
                      "dbo.StudentMessages.UnRead " +
                      "FROM dbo.StudentMessages INNER JOIN " +
                      "dbo.Students ON dbo.StudentMessages.StdCode = dbo.Students.StdCode LEFT OUTER JOIN " +
                      "dbo.Students SenderStudents ON dbo.StudentMessages.SenderStdCode = SenderStudents.StdCode LEFT OUTER JOIN " +
                      "dbo.Teachers ON dbo.StudentMessages.SenderTeacher = dbo.Teachers.TeacherCode " +
                      " where dbo.StudentMessages.StdCode =@StdCode";
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter(selectCommand, myConnection);
        myData.SelectCommand.CommandType = CommandType.Text;
        myData.SelectCommand.Parameters.AddWithValue("@StdCode", StdCode);
        try
        {
            myConnection.Open();
            myData.Fill(ds);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }

    /// <summary>
    /// گرفتن پیام بر اساس خوانده شده یا نشده
    /// </summary>
    /// <param name="StdCode"></param>
    /// <param name="UnRead"></param>
    /// <returns></returns>
    public DataSet GetMessages(string StdCode,bool UnRead)
    {
        // Same joins as GetAllMessages, with an extra filter on UnRead. Passing false returns
        // messages still at 0; passing true returns those UpdateStdMessage has set to 1.
        string selectCommand = "SELECT     dbo.StudentMessages.MessageID, dbo.Teachers.TeacherFName, dbo.Teachers.TeacherLName, dbo.Students.FName, dbo.Students.LName, " +
                               "dbo.StudentMessages.SenderStdCode, dbo.StudentMessages.SenderTeacher, SenderStudents.FName AS SenderFName, " +
                               "SenderStudents.LName AS SenderLName, dbo.StudentMessages.MessageDate, dbo.StudentMessages.MessageText, dbo.StudentMessages.FilePath, " +
                               "dbo.StudentMessages.UnRead " +
                               "FROM dbo.StudentMessages INNER JOIN " +
                               "dbo.Students ON dbo.StudentMessages.StdCode = dbo.Students.StdCode LEFT OUTER JOIN " +
                               "dbo.Students SenderStudents ON dbo.StudentMessages.SenderStdCode = SenderStudents.StdCode LEFT OUTER JOIN " +
                               "dbo.Teachers ON dbo.StudentMessages.SenderTeacher = dbo.Teachers.TeacherCode " +
                               " where dbo.StudentMessages.StdCode =@StdCode and dbo.StudentMessages.UnRead=@UnRead";
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter(selectCommand, myConnection);
        myData.SelectCommand.CommandType = CommandType.Text;
        myData.SelectCommand.Parameters.AddWithValue("@StdCode", StdCode);
        myData.SelectCommand.Parameters.AddWithValue("@UnRead", UnRead);
        try
        {
            myConnection.Open();
            myData.Fill(ds);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }

    /// <summary>
    /// گرفتن لیست دانش آموزانی که در همان کلاس هستند
    /// </summary>
    /// <returns></returns>
    public DataSet GetStudentsInClass()
    {
        // Reads SchoolID from the session for the term lookup, while GetCurrentClassCode reads it
        // from the cookie. Both stores must name the same school for the term and the class to
        // line up. A missing session SchoolID throws NullReferenceException before any query.
        HttpContext context = HttpContext.Current;
        int TermCode = GetCurrentTermCode(new Guid(context.Session["SchoolID"].ToString()));
        int ClassCode = GetCurrentClassCode();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        // Joins the first and last name with two spaces, unlike the single space
        // GetStudentFullName uses. The list includes the current student as well, since only
        // class, term and school are filtered.
        string selectcommand = "Select StdCode,FName +'  '+ LName as FullName From TermClassStudentsView where (ClassCode=@ClassCode)and(TermCode=@TermCode)And(SchlCode=@schlcode)";
        DataSet ds = new DataSet();
        SqlConnection myConnection2 = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter(selectcommand, myConnection2);
        myData.SelectCommand.CommandType = CommandType.Text;
        myData.SelectCommand.Parameters.AddWithValue("@ClassCode", ClassCode);
        myData.SelectCommand.Parameters.AddWithValue("@TermCode", TermCode);
        myData.SelectCommand.Parameters.AddWithValue("@schlcode", context.Session["SchlCode"].ToString());
        try
        {
            myConnection2.Open();
            myData.Fill(ds);
        }
        catch
        {

        }
        finally
        {
            myConnection2.Close();
        }
        return ds;
    }
    /// <summary>
    /// درج پیام جدید
    /// </summary>
    /// <param name="StdCode"></param>
    /// <param name="SenderStdCode"></param>
    /// <param name="SenderTeacher"></param>
    /// <param name="MessageText"></param>
    /// <param name="FilePath"></param>
    public void insertStdMessage(string StdCode, string SenderStdCode, string SenderTeacher, string MessageText, string FilePath)
    {
        // Nothing is stored when the recipient or the text is an empty string. The method returns
        // without any signal, so callers cannot tell a skipped message from a stored one.
        if (StdCode != "" && MessageText != "")
        {
            string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection myConnection = new SqlConnection(connectionString);
            // All five values go to insert_StudentMessages as given. A sender field that does not
            // apply may be an empty string and is passed through unchanged.
            SqlCommand myCommand = new SqlCommand("insert_StudentMessages", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@StdCode", StdCode);
            myCommand.Parameters.AddWithValue("@SenderStdCode", SenderStdCode);
            myCommand.Parameters.AddWithValue("@SenderTeacher", SenderTeacher);
            myCommand.Parameters.AddWithValue("@MessageText", MessageText);
            myCommand.Parameters.AddWithValue("@FilePath", FilePath);
            try
            {
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
            catch
            {

            }
            finally
            {
                myConnection.Close();
            }
        }
    }
    /// <summary>
    /// Fills class-level data for a school and class from ClassesView. The out parameters are
    /// assigned first, so they hold defaults (SchlCode "1", numbers 0) whenever no row matches or
    /// the query fails. insertStudents then registers the student with those defaults.
    /// </summary>
    public void GetInfoWithClassCode(Guid SchoolID, int ClassCode, out string SchlCode, out int HighGroupID, out int GroupID, out int TermCode, out int LevelCode)
    {
        SchlCode = "1";
        GroupID = 0; HighGroupID = 0; TermCode = 0; LevelCode = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("Select * from ClassesView Where SchoolID=@SchoolID And ClassCode=@ClassCode", myConnection);
            myCommand.CommandType = CommandType.Text;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myCommand.Parameters.AddWithValue("@ClassCode", ClassCode);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                // Convert.ToInt32 accepts any numeric column type. A NULL in one of these columns
                // throws, and the out parameters assigned before that point keep their new values,
                // because out parameters are written in place.
                SchlCode = myReader["SchlCode"].ToString();
                GroupID = Convert.ToInt32(myReader["GroupID"]);
                HighGroupID = Convert.ToInt32(myReader["HighGroupID"]);
                TermCode = Convert.ToInt32(myReader["TermCode"]);
                LevelCode = Convert.ToInt32(myReader["LevelCode"]);
            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
    }
    /// <summary>
    /// ثبت نام دانش آموز بر اساس کلاس
    /// </summary>
    public double insertStudents(Guid SchoolID, string NCode, string FName, string LName, string sex, string Phone, string Mobil, string EMail, string Password, string Address, int ClassCode,
                               string FatherName, string LFName, string LLName, string Shsh, string BirthLocation, out bool done, out Guid ResultWebID, string Agency_ref)
    {
        // Registers a student into the class chosen by ClassCode. The new GUID WebID is created up
        // front, and it is exposed through ResultWebID only after the insert reports affected
        // rows.
        ResultWebID = Guid.Empty;
        Guid gid = Guid.NewGuid();
        string CenterName = "";
        string StudentName = "";
        string WebSite = "";
        // The center name, student label and website come from app settings. They fill the
        // $$CenterName$$, $$StudentName$$ and $$WebSite$$ placeholders of the welcome e-mail.
        SendMessage sendmessageobject = new SendMessage();
        CenterName = System.Web.Configuration.WebConfigurationManager.AppSettings["CenterName"];
        StudentName = System.Web.Configuration.WebConfigurationManager.AppSettings["StudentName"];
        WebSite = System.Web.Configuration.WebConfigurationManager.AppSettings["WebSite"];

        // GetMinStdCode supplies a temporary student code. It is the last WStudents ID when that
        // ID is zero or negative, and -1 otherwise. For example, a last ID of -42 gives -42 here,
        // and a last ID of 15 gives -1.
        double stdcode = GetMinStdCode();
        done = false;
        string SchlCode; int HighGrpID, GrpID, TermCode, LevelCode;
        // The class lookup runs on its own connection before this one opens. If the class is
        // unknown, the insert still runs with SchlCode "1" and zero group IDs.
        GetInfoWithClassCode(SchoolID, ClassCode, out SchlCode, out HighGrpID, out GrpID, out TermCode, out LevelCode);
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);

        SqlCommand myCommand = new SqlCommand("insertStudents", myConnection);
        myCommand.CommandType = System.Data.CommandType.StoredProcedure;

        // The double is sent as its string form, so a code of -42 goes in as the text "-42".
        myCommand.Parameters.AddWithValue("@StdCode", stdcode.ToString());
        myCommand.Parameters.AddWithValue("@GroupID", GrpID);
        myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        myCommand.Parameters.AddWithValue("@HighGroupID", HighGrpID);
        myCommand.Parameters.AddWithValue("@NCode", NCode);
        myCommand.Parameters.AddWithValue("@SchlCode", SchlCode);
        myCommand.Parameters.AddWithValue("@FName", FName);
        myCommand.Parameters.AddWithValue("@LName", LName);
        myCommand.Parameters.AddWithValue("@Phone", Phone);
        myCommand.Parameters.AddWithValue("@Mobil", Mobil);
        myCommand.Parameters.AddWithValue("@EMail", EMail);
        myCommand.Parameters.AddWithValue("@Password", Password);
        myCommand.Parameters.AddWithValue("@RegDate", DateTime.Now.Date);
        myCommand.Parameters.AddWithValue("@WebID", gid);
        // Sent is always 3 for a new student. That is the same value ChangeStudentPass writes and
        // the value the CanDelete methods require before they allow deletion.
        myCommand.Parameters.AddWithValue("@Sent", 3);
        myCommand.Parameters.AddWithValue("@Address", Address);
        // Convert.ToInt32 runs before the try. A sex value that is not an integer string throws
        // FormatException to the caller before anything is written, and a null string becomes 0.
        myCommand.Parameters.AddWithValue("@Sex", Convert.ToInt32(sex));
        myCommand.Parameters.AddWithValue("@FatherName", FatherName);
        myCommand.Parameters.AddWithValue("@LFName", LFName);
        myCommand.Parameters.AddWithValue("@LLName", LLName);
        myCommand.Parameters.AddWithValue("@Shsh", Shsh);
        myCommand.Parameters.AddWithValue("@BirthLocation", BirthLocation);
        // An empty agency reference is added with a null Value rather than an empty string.
        // SqlClient treats a parameter with a null Value as not supplied, so the procedure's own
        // handling applies. Any other text is sent as given.
        if (Agency_ref == "")
            myCommand.Parameters.AddWithValue("@Agency_Ref", null);
        else
            myCommand.Parameters.AddWithValue("@Agency_Ref", Agency_ref);
        try
        {
            myConnection.Open();
            if (myCommand.ExecuteNonQuery() > 0)
            {
                // done and ResultWebID are set before the e-mail step. A mail or template failure
                // later in this try therefore leaves the registration reported as successful.
                ResultWebID = gid;
                done = true;
                //ارسال ایمیل
                if (EMail.Trim() != "")//اگر باشد
                {
                    // The template path is resolved against the application root. A missing file
                    // throws into the catch after the student row already exists.
                    System.IO.StreamReader myFile = new System.IO.StreamReader(HttpContext.Current.Server.MapPath("~/HtmlEmail/userAccount.htm"));
                    string myString = myFile.ReadToEnd();
                    myFile.Close();
                    // Each Replace swaps every occurrence of one $$Name$$ token. Tokens the
                    // template does not contain are ignored, and the student's values are placed
                    // into the HTML as they were passed in.
                    myString = myString.Replace("$$CenterName$$", CenterName);
                    myString = myString.Replace("$$StudentName$$", StudentName);
                    myString = myString.Replace("$$WebSite$$", WebSite);

                    myString = myString.Replace("$$NCode$$", NCode);
                    myString = myString.Replace("$$FName$$", FName);
                    myString = myString.Replace("$$LName$$", LName);
                    myString = myString.Replace("$$EMail$$", EMail);
                    myString = myString.Replace("$$Password$$", Password);
                    myString = myString.Replace("$$Phone$$", Phone);
                    myString = myString.Replace("$$Mobil$$", Mobil);
                    myString = myString.Replace("$$FatherName$$", FatherName);
                    myString = myString.Replace("$$LFName$$", LFName);
                    myString = myString.Replace("$$LLName$$", LLName);
                    myString = myString.Replace("$$Shsh$$", Shsh);
                    myString = myString.Replace("$$BirthLocation$$", BirthLocation);
                    myString = myString.Replace("$$Address$$", Address);
                    // RegDate and the subject line both use today's date formatted by
                    // DateTimeFunctions.PersianDate, so the two always show the same day.
                    myString = myString.Replace("$$RegDate$$", DateTimeFunctions.PersianDate(DateTime.Now.Date));
                    sendmessageobject.SendHtmlMessage(EMail, CenterName + " - اطلاعات کاربری شما - " + DateTimeFunctions.PersianDate(DateTime.Now.Date), myString, false);

                }
            }
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        // The temporary code is returned even when the insert failed. Callers must check done, not
        // the returned number.
        return stdcode;
    }
    /// <summary>
    /// ارسال ایمیل بعد از ثبت نام قطعی
    /// </summary>
    /// <param name="LevelName"></param>
    /// <param name="FullName"></param>
    /// <param name="ClassCode"></param>
    public void SendRegNotifyEmail(string LevelName, string FullName, string ClassCode)
    {
        #region ارسال ایمیل برای مدیر
        //ارسال ایمیل
        string CenterName = "";
        // Notifies the center after a final registration. It fills RegNotify.htm with the center
        // settings and the given class, name and level, and mails the result to the address in the
        // FromEmail setting.
        string StudentName = "";
        string WebSite = "";
        string FromEmail = "";
        SendMessage sendmessageobject = new SendMessage();
        CenterName = System.Web.Configuration.WebConfigurationManager.AppSettings["CenterName"];
        StudentName = System.Web.Configuration.WebConfigurationManager.AppSettings["StudentName"];
        WebSite = System.Web.Configuration.WebConfigurationManager.AppSettings["WebSite"];
        FromEmail = System.Web.Configuration.WebConfigurationManager.AppSettings["FromEmail"];

        // Reading the template happens outside the try, so a missing file throws to the caller.
        // Only the send itself is guarded.
        System.IO.StreamReader myFile = new System.IO.StreamReader(HttpContext.Current.Server.MapPath("~/HtmlEmail/RegNotify.htm"));
        string myString = myFile.ReadToEnd();
        myFile.Close();
        myString = myString.Replace("$$CenterName$$", CenterName);
        myString = myString.Replace("$$StudentName$$", StudentName);
        myString = myString.Replace("$$WebSite$$", WebSite);
        myString = myString.Replace("$$ClassCode$$", ClassCode);
        myString = myString.Replace("$$FullName$$", FullName);
        myString = myString.Replace("$$LevelName$$", LevelName);
        try
        {
            sendmessageobject.SendHtmlMessage(FromEmail, CenterName + " - اعلام ثبت نام قطعی - " + DateTimeFunctions.PersianDate(DateTime.Now.Date), myString, false);
        }
        catch
        {
        }
        #endregion 
    }
    /// <summary>
    /// ارسال ایمیل بعد از پیش ثبت نام قطعی
    /// </summary>
    /// <param name="LevelName"></param>
    /// <param name="FullName"></param>
    public void SendWaitNotifyEmail(string LevelName, string FullName)
    {
        #region ارسال ایمیل برای مدیر
        //ارسال ایمیل
        string CenterName = "";
        // Same pattern as SendRegNotifyEmail, but using WaitNotify.htm and no class code, for
        // pre-registration notices. It is also sent to the FromEmail address.
        string StudentName = "";
        string WebSite = "";
        string FromEmail = "";
        SendMessage sendmessageobject = new SendMessage();
        CenterName = System.Web.Configuration.WebConfigurationManager.AppSettings["CenterName"];
        StudentName = System.Web.Configuration.WebConfigurationManager.AppSettings["StudentName"];
        WebSite = System.Web.Configuration.WebConfigurationManager.AppSettings["WebSite"];
        FromEmail = System.Web.Configuration.WebConfigurationManager.AppSettings["FromEmail"];

        System.IO.StreamReader myFile = new System.IO.StreamReader(HttpContext.Current.Server.MapPath("~/HtmlEmail/WaitNotify.htm"));
        string myString = myFile.ReadToEnd();
        myFile.Close();
        myString = myString.Replace("$$CenterName$$", CenterName);
        myString = myString.Replace("$$StudentName$$", StudentName);
        myString = myString.Replace("$$WebSite$$", WebSite); 
        myString = myString.Replace("$$FullName$$", FullName);
        myString = myString.Replace("$$LevelName$$", LevelName);
        try
        {
            sendmessageobject.SendHtmlMessage(FromEmail, CenterName + " - اعلام پیش ثبت نام - " + DateTimeFunctions.PersianDate(DateTime.Now.Date), myString, false);
        }
        catch
        {
        }
        #endregion
    }
    /// <summary>
    /// ثبت نام دانش آموز بر اساس امکانات کلاسی
    /// </summary>
    public double insertStudents2(Guid SchoolID, string NCode, string FName, string LName, string sex, string Phone, string Mobil, string EMail, string Password, int HighGroupID, int GroupID,
                                  string Address, string FatherName, string LFName, string LLName, string Shsh, string BirthLocation, out bool done, out Guid ResultWebID, string Agency_Ref)
    {
        // Registers a student with a caller-chosen HighGroupID and GroupID instead of deriving
        // them from a class. Otherwise the parameters, the insertStudents procedure and the
        // welcome mail match insertStudents.
        ResultWebID = Guid.Empty;
        Guid gid = Guid.NewGuid();
        string CenterName = "";
        string StudentName = "";
        string WebSite = "";
        SendMessage sendmessageobject = new SendMessage();
        CenterName = System.Web.Configuration.WebConfigurationManager.AppSettings["CenterName"];
        StudentName = System.Web.Configuration.WebConfigurationManager.AppSettings["StudentName"];
        WebSite = System.Web.Configuration.WebConfigurationManager.AppSettings["WebSite"];

        double stdcode = GetMinStdCode();
        // SchlCode comes from the Schools table here, whereas insertStudents takes it from
        // ClassesView. Both paths fall back to "1" when no row is found.
        string SchlCode = GetSchlCodeBySchoolID(SchoolID);
        done = false;
        #region C:
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);

        SqlCommand myCommand = new SqlCommand("insertStudents", myConnection);
        myCommand.CommandType = System.Data.CommandType.StoredProcedure;

        myCommand.Parameters.AddWithValue("@StdCode", stdcode.ToString());
        myCommand.Parameters.AddWithValue("@GroupID", GroupID);
        myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        myCommand.Parameters.AddWithValue("@HighGroupID", HighGroupID);
        myCommand.Parameters.AddWithValue("@NCode", NCode);
        myCommand.Parameters.AddWithValue("@SchlCode", SchlCode);
        myCommand.Parameters.AddWithValue("@FName", FName);
        myCommand.Parameters.AddWithValue("@LName", LName);
        myCommand.Parameters.AddWithValue("@Phone", Phone);
        myCommand.Parameters.AddWithValue("@Mobil", Mobil);
        myCommand.Parameters.AddWithValue("@EMail", EMail);
        myCommand.Parameters.AddWithValue("@Password", Password);
        myCommand.Parameters.AddWithValue("@RegDate", DateTime.Now.Date);
        myCommand.Parameters.AddWithValue("@WebID", gid);
        myCommand.Parameters.AddWithValue("@Sent", 3);
        myCommand.Parameters.AddWithValue("@Address", Address);
        // As in insertStudents, a sex string that is not an integer throws FormatException before
        // the try.
        myCommand.Parameters.AddWithValue("@Sex", Convert.ToInt32(sex));
        myCommand.Parameters.AddWithValue("@FatherName", FatherName);
        myCommand.Parameters.AddWithValue("@LFName", LFName);
        myCommand.Parameters.AddWithValue("@LLName", LLName);
        myCommand.Parameters.AddWithValue("@Shsh", Shsh);
        myCommand.Parameters.AddWithValue("@BirthLocation", BirthLocation);
        if (Agency_Ref == "")
            myCommand.Parameters.AddWithValue("@Agency_Ref", null);
        else
            myCommand.Parameters.AddWithValue("@Agency_Ref", Agency_Ref);
        try
        {
            myConnection.Open();
            if (myCommand.ExecuteNonQuery() > 0)
            {
                // The success flags are set first, so a later mail failure does not undo them.
                done = true;
                ResultWebID = gid;
                //ارسال ایمیل
                if (EMail.Trim() != "")//اگر باشد
                {
                    System.IO.StreamReader myFile = new System.IO.StreamReader(HttpContext.Current.Server.MapPath("~/HtmlEmail/userAccount.htm"));
                    string myString = myFile.ReadToEnd();
                    myFile.Close();
                    myString = myString.Replace("$$CenterName$$", CenterName);
                    myString = myString.Replace("$$StudentName$$", StudentName);
                    myString = myString.Replace("$$WebSite$$", WebSite);

                    myString = myString.Replace("$$NCode$$", NCode);
                    myString = myString.Replace("$$FName$$", FName);
                    myString = myString.Replace("$$LName$$", LName);
                    myString = myString.Replace("$$EMail$$", EMail);
                    myString = myString.Replace("$$Password$$", Password);
                    myString = myString.Replace("$$Phone$$", Phone);
                    myString = myString.Replace("$$Mobil$$", Mobil);
                    myString = myString.Replace("$$FatherName$$", FatherName);
                    myString = myString.Replace("$$LFName$$", LFName);
                    myString = myString.Replace("$$LLName$$", LLName);
                    myString = myString.Replace("$$Shsh$$", Shsh);
                    myString = myString.Replace("$$BirthLocation$$", BirthLocation);
                    myString = myString.Replace("$$Address$$", Address);
                    myString = myString.Replace("$$RegDate$$", DateTimeFunctions.PersianDate(DateTime.Now.Date));
                    sendmessageobject.SendHtmlMessage(EMail, CenterName + " - اطلاعات کاربری شما - " + DateTimeFunctions.PersianDate(DateTime.Now.Date), myString, false);

                }
            }
        }
        catch (Exception)
        {

        }
        finally
        {
            myConnection.Close();
        }
        #endregion C:
        // Returned whether or not done became true, so a failed insert still yields the temporary
        // code.
        return stdcode;
    }
    /// <summary>
    /// ویرایش پیام هنگام خواندنش
    /// </summary>
    /// <param name="MessageID"></param>
    public void UpdateStdMessage(string MessageID)
    {
        // Marks a message as read by setting Unread to 1, which removes it from GetMsgCount's
        // count. The ID arrives as a string and the server converts it for the comparison. An
        // unknown ID updates nothing and reports nothing.
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Update StudentMessages Set Unread=1 where MessageID=@MessageID", myConnection);
        myCommand.CommandType = CommandType.Text;
        myCommand.Parameters.AddWithValue("@MessageID", MessageID);
               
        try
        {
            myConnection.Open();
            myCommand.ExecuteNonQuery();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
    }

    /// <summary>
    /// گرفتن کد گروه بالاتر از روی کد محدوده تحصیلی
    /// </summary>
    /// <param name="LevelGrpID"></param>
    /// <returns></returns>
    public int GetHighGroupIDBylevelGroupID(int LevelGrpID, Guid SchoolID)
    {
        // Returns the HighGroupID of a level group within one school, or 0 when no row exists.
        int hgrid = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Select HighGroupID From LevelGroups where (LevelGrpID=@LevelGrpID) And (SchoolID=@SchoolID)", myConnection);
        myCommand.CommandType = System.Data.CommandType.Text;

        myCommand.Parameters.AddWithValue("@LevelGrpID", LevelGrpID);
        myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);

        try
        {

            myConnection.Open();

            SqlDataReader myReader = myCommand.ExecuteReader();

            if (myReader.Read())
            {
                // Reading through ToString turns a NULL into an empty string. Convert.ToInt32 then
                // throws FormatException, which is caught, so a NULL also yields 0.
                hgrid = Convert.ToInt32(myReader["HighGroupID"].ToString());

            }

        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return hgrid;
    }

    /// <summary>
    /// گرفتن کد گروه بالای یک گروه
    /// </summary>
    /// <param name="HGID"></param>
    /// <returns></returns>
    public int GetTopGroupIDByHighGroupID(int HGID, Guid SchoolID)
    {
        // Returns the first GroupID under a high group for one school. When a high group has
        // several groups, only one is returned, chosen by the server's row order. 0 means none was
        // found or the query failed.
        int grid = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Select GroupID From Groups where (HighGroupID=@HighGroupID) And (SchoolID=@SchoolID)", myConnection);
        myCommand.CommandType = System.Data.CommandType.Text;

        myCommand.Parameters.AddWithValue("@HighGroupID", HGID);
        myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);

        try
        {

            myConnection.Open();

            SqlDataReader myReader = myCommand.ExecuteReader();

            if (myReader.Read())
            {
                grid = Convert.ToInt32(myReader["GroupID"].ToString());

            }

        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return grid;
    }

    /// <summary>
    /// حذف پیام بر اساس آی دی 
    /// </summary>
    /// <param name="MessageID"></param>
    public void DeleteMessage(string MessageID)
    {
        // Removes one message row by its ID. Nothing is reported when no row matches or when the
        // command fails.
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Delete From StudentMessages where MessageID=@MessageID", myConnection);
        myCommand.CommandType = CommandType.Text;
        myCommand.Parameters.AddWithValue("@MessageID", MessageID);

        try
        {
            myConnection.Open();
            myCommand.ExecuteNonQuery();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
    }

    /// <summary>
    /// تغییر رمز عبور دانش آموز
    /// </summary>
    /// <param name="Newpass"></param>
    /// <returns></returns>
    public bool ChangeStudentPass(string Newpass)
    {
        // Needs both the StdCookie cookie and a non-empty Session["NCode"]. If either check fails,
        // the method returns false before any database work.
        if (HttpContext.Current.Request.Cookies["StdCookie"]==null)//اگر هنوز کدکس ساخته نشده باشد
        {
            return false;            
        }
        if (HttpContext.Current.Session["NCode"] == null || HttpContext.Current.Session["NCode"].ToString()=="")
        {
            return false;
        }
        bool ok = false;
        HttpContext context = HttpContext.Current;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        // Every Students row sharing the session's NCode gets the new password and Sent set to 3.
        // A national code with rows in several schools therefore changes all of them at once.
        // Newpass is stored exactly as passed.
        SqlCommand myCommand = new SqlCommand("Update Students Set Password=@Password,Sent=3 where NCode=@NCode", myConnection);
        myCommand.CommandType = CommandType.Text;
        myCommand.Parameters.AddWithValue("@NCode", HttpContext.Current.Session["NCode"].ToString());
        myCommand.Parameters.AddWithValue("@Password", Newpass);

        try
        {
            myConnection.Open();
            // True only when at least one row changed. A session NCode with no matching row
            // returns false, and so does any exception (see the catch).
            if ( myCommand.ExecuteNonQuery() > 0)
            {
                ok = true;
            }
        }
        catch
        {
            ok = false;
        }
        finally
        {
            myConnection.Close();
        }
        return ok;
    }
    /// <summary>
    /// گرفتن لیست مدرسه های زیر نظر
    /// </summary>
    /// <returns></returns>
    public DataSet GetSchoolsList()
    {
        // The GetSchoolsList procedure is called with no parameters. The DataSet is empty on
        // failure.
        string selectCommand = "GetSchoolsList";
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter(selectCommand, myConnection);
        myData.SelectCommand.CommandType = CommandType.StoredProcedure;
        try
        {
            myConnection.Open();
            myData.Fill(ds);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }
    /// <summary>
    /// گرفتن کلاسهای عالی
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public DataSet GetHighGroupsList(Guid SchoolID)
    {
        
        // Returns ID and name pairs for the school's high groups. GetGroupsList takes one of these
        // IDs to list the groups under it.
        string selectCommand = "Select HighGroupID,HighGroupName From HighGroups where (SchoolID=@SchoolID)";
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter(selectCommand, myConnection);
        myData.SelectCommand.CommandType = CommandType.Text;
        myData.SelectCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        try
        {
            myConnection.Open();
            myData.Fill(ds);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }
    /// <summary>
    /// گرفتن گروه های یک کلاس عالی خاص
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <param name="HighGroupID"></param>
    /// <returns></returns>
    public DataSet GetGroupsList(Guid SchoolID,int HighGroupID)
    {

        // Second level of the group hierarchy: the groups of one school under one high group.
        string selectCommand = "Select GroupID,GroupName From Groups where (SchoolID=@SchoolID) and (HighGroupID=@HighGroupID)";
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter(selectCommand, myConnection);
        myData.SelectCommand.CommandType = CommandType.Text;
        myData.SelectCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        myData.SelectCommand.Parameters.AddWithValue("@HighGroupID", HighGroupID);
        try
        {
            myConnection.Open();
            myData.Fill(ds);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }
    /// <summary>
    /// گرفتن نوبت کاری جاری
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public int GetCurrentTermCode(Guid SchoolID)
    {
        // 0 means the school has no term flagged IsCurrent, or the query failed.
        // GetCurrentClassCode and GetStudentsInClass pass that 0 on unchanged. If several terms
        // are flagged current, the first row returned wins.
        int termcode=0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Select TermCode From Terms where (SchoolID=@SchoolID) And (IsCurrent=1)", myConnection);
        myCommand.CommandType = System.Data.CommandType.Text;

        myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);

        try
        {

            myConnection.Open();

            SqlDataReader myReader = myCommand.ExecuteReader();

            if (myReader.Read())
            {
                // GetInt32 requires TermCode to be an int column; a NULL throws into the catch and
                // leaves 0.
                termcode = myReader.GetInt32(0);

            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return termcode;
    }
    /// <summary>
    /// گرفتن لیست نوبتها
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public DataSet GetTermList(Guid SchoolID)
    {

        // Returns all terms of the school, current or not. GetCurrentTermCode picks the one
        // flagged current.
        string selectCommand = "Select TermCode,TermName From Terms where (SchoolID=@SchoolID)";
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter(selectCommand, myConnection);
        myData.SelectCommand.CommandType = CommandType.Text;
        myData.SelectCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        try
        {
            myConnection.Open();
            myData.Fill(ds);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }

    public DataSet GetClassTypes(Guid SchoolID)
    {
        // Calls the SelectAllClassTypes procedure scoped by SchoolID, and returns an empty DataSet
        // on failure.
        string selectCommand = "SelectAllClassTypes";
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter(selectCommand, myConnection);
        myData.SelectCommand.CommandType = CommandType.StoredProcedure;
        myData.SelectCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        try
        {
            myConnection.Open();
            myData.Fill(ds);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }

    /// <summary>
    /// گرفتن انواع پرداختی
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public DataSet GetPaymentTypes(Guid SchoolID)
    {
        // Returns every PaymentTypes column for the school. The column set follows the table, so
        // adding a column changes what callers receive.
        string selectCommand = "Select * from PaymentTypes Where SchoolID = @SchoolID";
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter(selectCommand, myConnection);
        myData.SelectCommand.CommandType = CommandType.Text;
        myData.SelectCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        try
        {           
            myConnection.Open();
            myData.Fill(ds);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }
    /// <summary>
    /// گرفتن لیست معلمها
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public DataSet GetTeachersList(Guid SchoolID, string searchtext)
    {

        // Matches teachers whose first or last name contains the search text anywhere. For
        // example, "ab" matches any first name with "ab" inside it. An empty search string turns
        // the pattern into '%%', which returns every teacher in the school whose name columns are
        // not both NULL.
        string selectCommand = "Select TeacherCode,TeacherFname,TeacherLName,TeacherFullName From Teachers " +
                               " where (SchoolID=@SchoolID) And ((TeacherFName like '%'+@SearchParam+'%') or (TeacherLName like '%'+@SearchParam+'%'))" +
                               " ";
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter(selectCommand, myConnection);
        myData.SelectCommand.CommandType = CommandType.Text;
        myData.SelectCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        myData.SelectCommand.Parameters.AddWithValue("@SearchParam", searchtext);
        try
        {
            myConnection.Open();
            myData.Fill(ds);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }

    /// <summary>
    /// گرفتن محدوده تحصیلی
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <param name="hgID"></param>
    /// <param name="LevelgrpID"></param>
    /// <param name="Archive"></param>
    /// <param name="All"></param>
    /// <returns></returns>
    public DataSet GetLevelGroupsList(Guid SchoolID, int hgID, int LevelgrpID, bool Archive, bool All)
    {

        // All five filters go straight to the GetLevelGroupsList procedure. How Archive and All
        // combine with the IDs is decided inside the procedure, not here.
        string selectCommand = "GetLevelGroupsList";
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter(selectCommand, myConnection);
        myData.SelectCommand.CommandType = CommandType.StoredProcedure;
        myData.SelectCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        myData.SelectCommand.Parameters.AddWithValue("@HighGroupID", hgID);
        myData.SelectCommand.Parameters.AddWithValue("@LevelgrpID", LevelgrpID);
        myData.SelectCommand.Parameters.AddWithValue("@Archive", Archive);
        myData.SelectCommand.Parameters.AddWithValue("@All", All);
        try
        {
            myConnection.Open();
            myData.Fill(ds);
        }
        catch (Exception)
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }
    /// <summary>
    /// گرفتن پایه های تحصیلی پررنگ
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <param name="hgID"></param>
    /// <param name="lvlgrpID"></param>
    /// <param name="LevelID"></param>
    /// <returns></returns>
    public DataSet GetLevelsListWithArchive(Guid SchoolID, int hgID, int lvlgrpID, int LevelID)
    {

        // Calls the GetLevelsListWithArchive procedure with the school, high group, level group
        // and level filters, and returns an empty DataSet on failure.
        string selectCommand = "GetLevelsListWithArchive";
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter(selectCommand, myConnection);
        myData.SelectCommand.CommandType = CommandType.StoredProcedure;
        myData.SelectCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        myData.SelectCommand.Parameters.AddWithValue("@HighGroupID", hgID);
        myData.SelectCommand.Parameters.AddWithValue("@LevelGrpID", lvlgrpID);
        myData.SelectCommand.Parameters.AddWithValue("@LevelID", LevelID);
        try
        {
            myConnection.Open();
            myData.Fill(ds);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }
    /// <summary>
    /// گرفتن پایه ها
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <param name="hgID"></param>
    /// <param name="lvlgrpID"></param>
    /// <param name="LevelID"></param>
    /// <param name="HideInPortal"></param>
    /// <returns></returns>
    public DataSet GetLevelsList(Guid SchoolID, int hgID, int lvlgrpID, int LevelID,bool? HideInPortal=null)
    {
        // HideInPortal is optional and defaults to null. With null, AddWithValue creates a
        // parameter whose Value is null, which SqlClient treats as not supplied, so the
        // procedure's own default for @HideInPortal applies.
        string selectCommand = "GetLevelsList";
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter(selectCommand, myConnection);
        myData.SelectCommand.CommandType = CommandType.StoredProcedure;
        myData.SelectCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        myData.SelectCommand.Parameters.AddWithValue("@HighGroupID", hgID);
        myData.SelectCommand.Parameters.AddWithValue("@LevelGrpID", lvlgrpID);
        myData.SelectCommand.Parameters.AddWithValue("@LevelID", LevelID);
        myData.SelectCommand.Parameters.AddWithValue("@HideInPortal", HideInPortal);

        try
        {
            myConnection.Open();
            myData.Fill(ds);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }

    /// <summary>
    /// گرفتن پایه ها
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <param name="hgID"></param>
    /// <param name="LevelgrpID"></param>
    /// <param name="TermCode"></param>
    /// <param name="Archive"></param>
    /// <param name="All"></param>
    /// <param name="GroupID"></param>
    /// <returns></returns>
    public DataSet GetLevelGroupsListForRegister(Guid SchoolID, int hgID, int LevelgrpID, int TermCode, bool Archive, bool All, int GroupID)
    {

        // Registration variant of GetLevelGroupsList that also narrows by term and group. All
        // seven filters are handed to the procedure of the same name.
        string selectCommand = "GetLevelGroupsListForRegister";
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter(selectCommand, myConnection);
        myData.SelectCommand.CommandType = CommandType.StoredProcedure;
        myData.SelectCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        myData.SelectCommand.Parameters.AddWithValue("@HighGroupID", hgID);
        myData.SelectCommand.Parameters.AddWithValue("@LevelgrpID", LevelgrpID);
        myData.SelectCommand.Parameters.AddWithValue("@TermCode", TermCode);
        myData.SelectCommand.Parameters.AddWithValue("@Archive", Archive);
        myData.SelectCommand.Parameters.AddWithValue("@All", All);
        myData.SelectCommand.Parameters.AddWithValue("@GroupID", GroupID);
        try
        {
            myConnection.Open();
            myData.Fill(ds);
        }
        catch (Exception)
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }

    public DataSet GetGroupPartners(Guid SchoolID, int GroupID)
    {
        // Calls the GetGroupPartners procedure for one group in one school, and returns an empty
        // DataSet on failure.
        string selectCommand = "GetGroupPartners";
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter(selectCommand, myConnection);
        myData.SelectCommand.CommandType = CommandType.StoredProcedure;
        myData.SelectCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        myData.SelectCommand.Parameters.AddWithValue("@GroupID", GroupID);
        try
        {
            myConnection.Open();
            myData.Fill(ds);
        }
        catch (Exception)
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }
    /// <summary>
    /// گرفتن پایه های تحصیلی رنگی
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <param name="hgID"></param>
    /// <param name="lvlgrpID"></param>
    /// <param name="LevelID"></param>
    /// <param name="TermCode"></param>
    /// <param name="GroupID"></param>
    /// <param name="All"></param>
    /// <param name="Archive"></param>
    /// <returns></returns>
    public DataSet GetLevelsListForRegister(Guid SchoolID, int hgID, int lvlgrpID, int LevelID, int TermCode, int GroupID, bool All, bool Archive,bool? hide=null)
    {

        // Registration variant of GetLevelsList that adds term, group, All and Archive. hide maps
        // to @HideInPortal, and when left null SqlClient treats that parameter as not supplied.
        string selectCommand = "GetLevelsListForRegister";
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter(selectCommand, myConnection);
        myData.SelectCommand.CommandType = CommandType.StoredProcedure;
        myData.SelectCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        myData.SelectCommand.Parameters.AddWithValue("@HighGroupID", hgID);
        myData.SelectCommand.Parameters.AddWithValue("@LevelGrpID", lvlgrpID);
        myData.SelectCommand.Parameters.AddWithValue("@LevelID", LevelID);
        myData.SelectCommand.Parameters.AddWithValue("@TermCode", TermCode);
        myData.SelectCommand.Parameters.AddWithValue("@GroupID", GroupID);
        myData.SelectCommand.Parameters.AddWithValue("@All", All);
        myData.SelectCommand.Parameters.AddWithValue("@Archive", Archive);
        myData.SelectCommand.Parameters.AddWithValue("@HideInPortal", hide);

        try
        {
            myConnection.Open();
            myData.Fill(ds);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }

   
   

    /// <summary>
    /// گرفتن کد مدرسه
    /// </summary>
    /// <param name="NCode"></param>
    /// <returns></returns>
    public string GetSchlCode(string NCode)
    {
        // Returns the first SchlCode among the student's rows for this national code, or an empty
        // string when there are none. GetString needs a non-NULL text value; otherwise the catch
        // leaves the empty string.
        string SchlCode = "";
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("Select SchlCode From Students  where (NCode=@NCode)", myConnection);
            myCommand.CommandType = CommandType.Text;
            myCommand.Parameters.AddWithValue("@NCode", NCode);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                SchlCode = myReader.GetString(0);
            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return SchlCode;
    }


    /// <summary>
    /// گرفتن کد مدرسه
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public string GetSchlCodeBySchoolID(Guid SchoolID)
    {
        // Defaults to "1", the same fallback GetInfoWithClassCode uses, so inserts still get a
        // school code when the Schools row is missing.
        string SchlCode = "1";
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("Select SchoolCode From Schools  where (SchoolID=@SchoolID)", myConnection);
            myCommand.CommandType = CommandType.Text;
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                // Reading through ToString lets a numeric or a text SchoolCode column work alike.
                // A NULL becomes an empty string, which replaces the "1" default.
                SchlCode = myReader["SchoolCode"].ToString();
            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return SchlCode;
    }
    /// <summary>
    /// /گرفتن شماره حساب بانک
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public int GetAccountID(Guid SchoolID)
    {
        // Takes Account_ID from the first row GetBankAccounts returns for the school, or 0. The
        // DataSet method GetBankAccounts calls the same procedure to list every account.
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int accountID = 0;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("GetBankAccounts", myConnection);
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        try
        {
            myConnection.Open();
            SqlDataReader dataReader = myCommand.ExecuteReader();
            if (dataReader.Read())
            {
                accountID = Convert.ToInt32(dataReader["Account_ID"]);
            }
            dataReader.Close();
        }
        catch (Exception)
        {
        }
        finally
        {
            myConnection.Close();
        }
        return accountID;
    }

    /// <summary>
    /// گرفتن شماره حساب مخصوص درگاه
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public int GetAccountIDForGetway(Guid SchoolID,int GetID)
    {
        // Asks the GetAccountIDForGetway procedure for the account tied to one gateway (GetID). A
        // zero result, whether it comes from no row, an Account_Ref of zero or a failure, falls
        // back to the school's first bank account through GetAccountID, which may itself return 0.
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int accountID = 0;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("GetAccountIDForGetway", myConnection);
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        myCommand.Parameters.AddWithValue("@GetID", GetID);
        try
        {
            myConnection.Open();
            SqlDataReader dataReader = myCommand.ExecuteReader();
            if (dataReader.Read())
            {
                // A NULL Account_Ref throws in Convert.ToInt32 and lands in the catch, so it also
                // ends in the fallback below.
                accountID = Convert.ToInt32(dataReader["Account_Ref"]);
            }
            dataReader.Close();
        }
        catch (Exception)
        {
        }
        finally
        {
            myConnection.Close();
        }
        if (accountID == 0)
        {
            accountID = GetAccountID(SchoolID);
        }
        return accountID;
    }


    /// <summary>
    /// گرفتن  حسابهای بانک
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public DataSet GetBankAccounts(Guid SchoolID)
    {
        string selectCommand = "GetBankAccounts";
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter(selectCommand, myConnection);
        myData.SelectCommand.CommandType = CommandType.StoredProcedure;
        myData.SelectCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        try
        {
            myConnection.Open();
            myData.Fill(ds);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }
    /// <summary>
    /// متد درج لاگ ایجاد سفارش
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <param name="TableName"></param>
    /// <param name="Key1"></param>
    /// <param name="Key2"></param>
    /// <param name="Amount"></param>
    /// <param name="PayDate"></param>
    /// <param name="ReferenceBank"></param>
    /// <param name="Descrition"></param>
    /// <param name="GetID"></param>
    /// <returns></returns>
    public int Insert_EPayments(Guid SchoolID, string TableName, string Key1, string Key2, int Amount, DateTime PayDate, string ReferenceBank, string Descrition, int GetID)
    {
        // Creates a payment log row through the Insert_EPayments procedure and returns the
        // procedure's RETURN value as an int. A failure returns 0.
        int result = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Insert_EPayments", myConnection);
        try
        {
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myCommand.Parameters.AddWithValue("@TableName", TableName);
            myCommand.Parameters.AddWithValue("@TableKey1", Key1);
            myCommand.Parameters.AddWithValue("@TableKey2", Key2);
            myCommand.Parameters.AddWithValue("@Amount", Amount);
            myCommand.Parameters.AddWithValue("@PayDate", PayDate);
            myCommand.Parameters.AddWithValue("@ReferenceBank", ReferenceBank);
            myCommand.Parameters.AddWithValue("@Description", Descrition);
            myCommand.Parameters.AddWithValue("@GetID", GetID);
            // The return parameter is declared BigInt but converted with Convert.ToInt32. A value
            // above int.MaxValue throws OverflowException, which is caught, and the method returns
            // 0.
            SqlParameter p = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            p.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(p);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // p.Value is filled only after ExecuteNonQuery completes, so it has to be read after
            // the call.
            result = Convert.ToInt32(p.Value);
        }
        catch (Exception)
        {
        }
        finally
        {
            myConnection.Close();
        }
        return result;
    }

    /// <summary>
    /// متد بروزرسانی شماره لاگ تراکنش بانک با ارسال درخواست 
    /// </summary>
    /// <param name="OrderID"></param>
    /// <param name="Token"></param>
    public int Update_EPayments_Token(int OrderID, string Token)
    {
        // Stores a token for an order through Update_EPayments_Token. It returns the affected-row
        // count from ExecuteNonQuery, or 0 on failure. If the procedure turns row counting off,
        // SQL Server reports -1 instead of a count.
        int row = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Update_EPayments_Token", myConnection);
        try
        {
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@OrderID", OrderID);
            myCommand.Parameters.AddWithValue("@Token", Token);
            myConnection.Open();
            row = myCommand.ExecuteNonQuery();
        }
        catch (Exception)
        {
        }
        finally
        {
            myConnection.Close();
        }
        return row;
    }

    /// <summary>
    /// متد تایید تراکنش بانک
    /// </summary>
    /// <param name="OrderID"></param>
    /// <param name="ReferenceBank"></param>
    /// <returns></returns>
    public bool Confirm_EPayments(int OrderID, string ReferenceBank)
    {
        // Confirms a payment by order ID and bank reference. The result is true only when the
        // first result row's Results column reads exactly "1". No row, any other value, or an
        // exception leaves false.
        bool result = false;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Confirm_EPayments", myConnection);
        try
        {
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@OrderID", OrderID);
            myCommand.Parameters.AddWithValue("@ReferenceBank", ReferenceBank);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                // Compared as text, so an int 1 and a text "1" both pass.
                if (myReader["Results"].ToString() == "1")
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            myReader.Close();
        }
        catch (Exception)
        {
        }
        finally
        {
            myConnection.Close();
        }
        return result;
    }
    


    /// <summary>
    /// متد گرفتن مجوز مربوط به دانش آموزان
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public System.Collections.ArrayList StudentAccessPermission(Guid SchoolID)
    {
        // Collects the disabled portal items of a school. ItemID 0 is passed to
        // SelectAllStudentViewItems, and each row whose Enable is false adds "item" plus its
        // ItemID, so a disabled item 7 yields "item7". An empty list means nothing is disabled or
        // the query failed.
        System.Collections.ArrayList arr = new System.Collections.ArrayList();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("SelectAllStudentViewItems", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myCommand.Parameters.AddWithValue("@ItemID", 0);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            while (myReader.Read())
            {
                if (!Convert.ToBoolean(myReader["Enable"]))
                {
                    arr.Add("item" + myReader["ItemID"].ToString());
                }
            }

        }
        catch
        {

        }
        // Close runs after the catch rather than in a finally. The catch takes every exception, so
        // Close still runs on failure.
        myConnection.Close();
        return arr;
    }


    /// <summary>
    /// متد گرفتن مجوز مربوط به صفحات دانش آموز
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <param name="ItemID"></param>
    /// <returns></returns>
    public bool StudentAccessPage(Guid SchoolID, int ItemID)
    {
        // Defaults to true, so a page with no settings row, or a failed query, stays reachable.
        // Only a row whose Enable is false blocks it.
        bool result = true;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("SelectAllStudentViewItems", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@ItemID", ItemID);
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                result = Convert.ToBoolean(myReader["Enable"]);
            }

        }
        catch
        {

        }
        myConnection.Close();
        return result;
    }
    /// <summary>
    /// گرفتن آی دی ثبت نام انتظار
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <param name="TableName"></param>
    /// <param name="SaleReferenceId"></param>
    /// <returns></returns>
    public int GetStudentWaitIDFromEpayment(Guid SchoolID, string TableName, string SaleReferenceId)
    {
        // Finds the payment row for a table name and bank reference and returns its TableKey1 as
        // an int, or 0 when nothing is found. The column name matches the @TableKey1 parameter
        // that Insert_EPayments sends.
        int result = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("GetWaitIDFromEPayments", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myCommand.Parameters.AddWithValue("@TblName", TableName);
            myCommand.Parameters.AddWithValue("@ReferenceBank", SaleReferenceId);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                result = Convert.ToInt32(myReader["TableKey1"]);
            }

        }
        catch
        {

        }
        myConnection.Close();
        return result;
    }



    /// <summary>
    /// گرفتن حداقل کد موقت دانش آموز
    /// </summary>
    /// <returns></returns>
    public double GetMinStdCode()
    {
        // Starts at -1, so an exception still yields a negative code. GetLastTableID returns 0 on
        // its own failure, and that 0 passes through unchanged.
        double stdCode = -1;
        try
        {
            stdCode = GetLastTableID("WStudents");
            // Only positive IDs are replaced. A last ID of 12 gives -1, -7 stays -7, and 0 stays
            // 0, so the temporary code never comes out positive.
            if (stdCode > 0)
            {
                stdCode = -1;
            }
        }
        catch
        {

        }
        return stdCode;
    }
    /// <summary>
    /// کد رندوم
    /// </summary>
    /// <returns></returns>
    public int RandomNumber(int min,int max)
    {
        // Returns a value from min up to but not including max. For example, RandomNumber(1, 5)
        // gives 1, 2, 3 or 4, and equal bounds return min. If min is greater than max, Random.Next
        // throws ArgumentOutOfRangeException, which the catch rethrows unchanged.
        try
        {
            Random random = new Random();
            return random.Next(min,max);
        }
        catch (Exception)
        {
            throw;
        }
    }
    /// <summary>
    /// بررسی وجود دانش آموز در بانک اطلاعاتی کد ملی یا پست الکترونیکی
    /// </summary>
    /// <param name="melliCode"></param>
    /// <param name="Email"></param>
    /// <returns></returns>
    public bool isStudentExists(string melliCode, string Email, bool CheckEmail, out string stdcode)
    {
        // Reports whether a student exists and returns the first matching StdCode through stdcode.
        // With CheckEmail set, the match is OR, so an existing e-mail alone is enough to return
        // true even if the national code is new.
        bool ok = false;
        stdcode = "";
        string selectcommand = "Select StdCode From Students where(NCode = @NCode)";
        if (CheckEmail)
        {
            selectcommand = "Select StdCode From Students where (NCode=@NCode) or (Email=@Email)";
        }
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand(selectcommand, myConnection);
        myCommand.CommandType = CommandType.Text;

        myCommand.Parameters.AddWithValue("@NCode", melliCode);

        // @Email is added only when the query text actually uses it.
        if (CheckEmail)
        {
            myCommand.Parameters.AddWithValue("@Email", Email);
        }

        try
        {

            myConnection.Open();

            SqlDataReader myReader = myCommand.ExecuteReader();

            if (myReader.Read())
            {
                stdcode = myReader["StdCode"].ToString();
                ok = true;
            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ok;
    }
    /// <summary>
    /// گرفتن حداقل کد موقت ثبت نام
    /// </summary>
    /// <returns></returns>
    public int GetMinRegisterCode()
    {
        // Unlike GetMinStdCode, the last WRegistration ID is returned as it is, positive or not.
        // The -1 start is always overwritten, because GetLastTableID returns 0 on failure.
        int regCode = -1;
        regCode = GetLastTableID("WRegistration");

        return regCode;
    }
    /// <summary>
    /// چک کردن اینکه آیا رکورد حذف شود یا خیر
    /// </summary>
    /// <param name="RegisterCode"></param>
    /// <returns></returns>
    public bool CanDeleteRegistration(int RegisterCode, int sent)
    {
        // Deletion is allowed only when sent is 3 and no Payments row exists for the registration
        // in the cookie's school. Sent 3 with no payments gives true. Sent 3 with a payment, any
        // other sent value, or a query failure gives false.
        bool ok = false;
        if (sent == 3)
        {
            ok = true;
        }
        //Check Payment
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Select * From Payments where (RegisterCode=@RegisterCode) And (SchoolID=@SchoolID) ", myConnection);
        myCommand.CommandType = CommandType.Text;
        myCommand.Parameters.AddWithValue("@RegisterCode", RegisterCode);
        // The SchoolID comes from the StdCookie cookie and is read outside the try. Without that
        // cookie, indexing null throws NullReferenceException to the caller.
        myCommand.Parameters.AddWithValue("@SchoolID", HttpContext.Current.Request.Cookies["StdCookie"]["SchoolID"].ToString());
        try
        {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                ok = false;
            }
            myReader.Close();
        }
        catch
        {
            ok = false;
        }
        finally
        {
            myConnection.Close();
        }
        return ok;
    }

    /// <summary>
    /// چک کردن اینکه آیا رکورد حذف شود یا خیر
    /// </summary>
    /// <param name="RegisterCode"></param>
    /// <returns></returns>
    public bool CanDeleteRegistration_Reseller(int RegisterCode, int sent, string SchoolID)
    {
        // Same rule as CanDeleteRegistration, but the school is passed in instead of read from the
        // cookie, so it works without a student cookie.
        bool ok = false;
        if (sent == 3)
        {
            ok = true;
        }
        //Check Payment
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Select * From Payments where (RegisterCode=@RegisterCode) And (SchoolID=@SchoolID) ", myConnection);
        myCommand.CommandType = CommandType.Text;
        myCommand.Parameters.AddWithValue("@RegisterCode", RegisterCode);
        myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        try
        {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                ok = false;
            }
            myReader.Close();
        }
        catch
        {
            ok = false;
        }
        finally
        {
            myConnection.Close();
        }
        return ok;
    }

    /// <summary>
    /// متد بررسی اینکه آیا ثبت نام قابل حذف هست یا خیر
    /// </summary>
    /// <param name="Sent"></param>
    /// <param name="ConfirmPayment"></param>
    /// <param name="Registered"></param>
    /// <returns></returns>
    public bool CanDeleteWait(int Sent, bool ConfirmPayment, bool Registered)
    {
        // A pure rule with no database access: true only for Sent 3 with no confirmed payment and
        // no completed registration. For example, (3, false, false) gives true, while (3, true,
        // false), (3, false, true) and any other Sent give false.
        bool ok = false;
        if (Sent == 3)
        {
            ok = true;
        }
        if (ConfirmPayment == true)
        {
            ok = false;
        }
        if (Registered == true)
        {
            ok = false;
        }


        return ok;
    }
    /// <summary>
    /// گرفتن حداقل کد حضور غیاب
    /// </summary>
    /// <returns></returns>
    public int GetMinPresentAbsentCode()
    {
        // Finds the lowest PACode, using -1 for an empty table, and clamps a positive minimum to
        // 0. For example, an empty table gives -1, a minimum of 5 gives 0, and a minimum of -20
        // gives -20. A failure also gives 0.
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int paCode = 0;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Select IsNull(Min(PACode),-1) as MinPACode From PresentAbsent ", myConnection);
        myCommand.CommandType = CommandType.Text;
        try
        {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                paCode = Convert.ToInt32(myReader["MinPACode"]);
                if (paCode > 0)
                {
                    paCode = 0;
                }
            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return paCode;
    }
    /// <summary>
    /// گرفتن حداقل کد نمرات
    /// </summary>
    /// <returns></returns>
    public int GetMinScoreCode()
    {
        // Same clamping as GetMinPresentAbsentCode, applied to Scores.ScoreCode. An empty table
        // gives -1, a positive minimum gives 0, a negative minimum is returned unchanged, and a
        // failure gives 0.
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int scoreCode = 0;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Select IsNull(Min(ScoreCode),-1) as MinScoreCode From Scores ", myConnection);
        myCommand.CommandType = CommandType.Text;
        try
        {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                scoreCode = Convert.ToInt32(myReader["MinScoreCode"]);
                if (scoreCode > 0)
                {
                    scoreCode = 0;
                }
            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return scoreCode;
    }

    /// <summary>
    /// گرفتن مسیر عکس دانش آموز
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <param name="mellicode"></param>
    /// <returns></returns>
    public string GetStdImagePath(string SchoolID, string mellicode)
    {
        // Returns a relative image path. It is "Images/NoImg.png" unless the student's first
        // StudentsProfile row has a non-empty Picture.
        string stdcode = ""; int hgid = 0; int Grpid = 0; int CustomerID = 0;
        string path = "Images/NoImg.png";
        string pic = "";
        // Braces are stripped so that a SchoolID given as "{ab12}" and one given as "ab12" produce
        // the same folder. With a Picture of "p.jpg", both give "StudentsPic/ab12/p.jpg".
        string strSchoolID = SchoolID.Replace("{", "");
        strSchoolID = strSchoolID.Replace("}", "");
        GetStdFieldsByMelliCode(mellicode, SchoolID, ref stdcode, ref hgid, ref Grpid, ref CustomerID);
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            // Only NCode filters the profile, so the school folder comes from the argument rather
            // than from the profile row.
            SqlCommand myCommand = new SqlCommand("Select * From StudentsProfile where (NCode=@NCode)", myConnection);
            myCommand.CommandType = CommandType.Text;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@NCode", mellicode);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                pic = myReader["Picture"].ToString();
                if (pic != "")
                {
                    path = "StudentsPic/" + strSchoolID + "/" + pic;
                }
            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return path; 
    }

    /// <summary>
    /// Validates a national code by its check digit. Empty input counts as valid, and fewer than 8
    /// characters fail. Codes of 8 or 9 characters are left-padded with zeros to 10.
    /// </summary>
    public bool CheckMelliCode(string MelliCode)
    {
        long chk;
        long Sum;
        long r;
        bool chkmc;
        if (MelliCode.Length == 0)
        {
            return true;
        }
        chkmc = false;
        if (MelliCode.Length < 8)
        {
            return chkmc;
        }
        if (MelliCode.Length == 8)
        {
            // For example, "12345678" becomes "0012345678", so the weighting below always sees ten
            // positions.
            MelliCode = "00" + MelliCode;
        }
        if (MelliCode.Length == 9)
        {
            MelliCode = "0" + MelliCode;
        }
        chkmc = false;
        // A dash in the second position fails early. Any other input that Int64.TryParse rejects
        // fails just after.
        if (MelliCode[1] == '-')
        {
            return chkmc;
        }
        else
        {
            long MCode;
            bool isNumeric = Int64.TryParse(MelliCode, out MCode);
            if (!isNumeric)
            {
                return chkmc;
            }
        }
        // Ten repeated digits are rejected outright because they would otherwise pass the
        // checksum. For "1111111111" the weights sum to 54, 54 mod 11 is 10, and the required
        // check digit 11 - 10 = 1 is present. For "0000000000" the remainder 0 matches the check
        // digit 0.
        if (MelliCode == "1111111111" || MelliCode == "0000000000" || MelliCode == "2222222222" || MelliCode == "3333333333" || MelliCode == "4444444444" || MelliCode == "5555555555" || MelliCode == "6666666666" || MelliCode == "7777777777" || MelliCode == "8888888888" || MelliCode == "9999999999")
        {
            return chkmc;
        }

        // The tenth digit is the check digit. The first nine digits are weighted from 10 down to
        // 2.
        chk = Convert.ToInt64(MelliCode.Substring(9, 1));
        Sum = (Convert.ToInt64(MelliCode.Substring(0, 1)) * 10) + (Convert.ToInt64(MelliCode.Substring(1, 1)) * 9)
            + (Convert.ToInt64(MelliCode.Substring(2, 1)) * 8) + (Convert.ToInt64(MelliCode.Substring(3, 1)) * 7)
            + (Convert.ToInt64(MelliCode.Substring(4, 1)) * 6) + (Convert.ToInt64(MelliCode.Substring(5, 1)) * 5)
            + (Convert.ToInt64(MelliCode.Substring(6, 1)) * 4) + (Convert.ToInt64(MelliCode.Substring(7, 1)) * 3)
            + (Convert.ToInt64(MelliCode.Substring(8, 1)) * 2);
        // A remainder of 0 or 1 requires the check digit to equal the remainder; otherwise the
        // check digit must be 11 minus the remainder. For example, "1234567891" gives
        // 10+18+24+28+30+30+28+24+18 = 210, and 210 mod 11 = 1, so a check digit of 1 passes.
        r = Sum % 11;
        if ((r == 0 && r == chk) || (r == 1 && chk == 1) || (r > 1 && chk == 11 - r))
        {
            chkmc = true;
        }
        return chkmc;
    }

    /// <summary>
    /// ساخت کوکی جدید
    /// </summary>
    /// <param name="ncode"></param>
    /// <param name="Schoolid"></param>
    /// <param name="ok"></param>
    /// <param name="stdcode"></param>
    /// <param name="schlcode"></param>
    /// <param name="regcode"></param>
    /// <param name="amount"></param>
    /// <param name="payorderid"></param>
    /// <param name="dueid"></param>
    /// <param name="webid"></param>
    public void SetNewCookie(string ncode, string Schoolid, string ok, string stdcode, string schlcode, string regcode, string amount, string payorderid, string dueid, string webid)
    {
        // Rewrites the whole StdCookie from the arguments, replacing the cookie
        // verifyStudentPassword created. Every field has to be supplied, because a new cookie does
        // not merge with the old one.
        HttpCookie stdcookie = new HttpCookie("StdCookie");
        stdcookie["NCode"] = ncode;
        stdcookie["SchoolID"] = Schoolid;
        stdcookie["ok"] = ok;
        stdcookie["StdCode"] = stdcode;
        stdcookie["SchlCode"] = schlcode;
        stdcookie["RegCode"] = regcode;
        stdcookie["Amount"] = amount;
        stdcookie["PayOrderId"] = payorderid;
        stdcookie["DueID"] = dueid;
        stdcookie["WebID"] = webid;
        // Sx is not an argument. It is looked up with GetStudentSex, which costs one database
        // query per call and falls back to "0".
        stdcookie["Sx"] = GetStudentSex(ncode);
        // The one-day expiry restarts from now on every rewrite.
        stdcookie.Expires = DateTime.Now.AddDays(1);
        HttpContext.Current.Response.Cookies.Add(stdcookie);
    }
    /// <summary>
    /// متد ساخت کوکی جدید مهمان
    /// </summary>
    /// <param name="ncode"></param>
    /// <param name="Schoolid"></param>
    /// <param name="ok"></param>
    /// <param name="stdcode"></param>
    /// <param name="schlcode"></param>
    /// <param name="regcode"></param>
    /// <param name="amount"></param>
    /// <param name="payorderid"></param>
    /// <param name="dueid"></param>
    /// <param name="webid"></param>
    /// <param name="WaitID"></param>
    public void SetNewGuestCookie(string ncode, string Schoolid, string ok, string stdcode, string schlcode, string regcode, string amount, string payorderid, string dueid, string webid, string WaitID, string GetID)
    {
        // Schoolid is parsed first, so a string that is not a GUID throws FormatException before
        // anything is written. The Guest cookie is separate from StdCookie, so a guest flow never
        // replaces a student's cookie.
        Guid schoolguid = Guid.Parse(Schoolid);
        HttpCookie stdcookie = new HttpCookie("Guest");
        stdcookie["NCode"] = ncode;
        stdcookie["SchoolID"] = Schoolid;
        stdcookie["ok"] = ok;
        stdcookie["StdCode"] = stdcode;
        // SchlCode is looked up by school, so it falls back to "1" when no Schools row exists.
        stdcookie["SchlCode"] = GetSchlCodeBySchoolID(schoolguid);
        stdcookie["RegCode"] = regcode;
        stdcookie["Amount"] = amount;
        stdcookie["PayOrderId"] = payorderid;
        stdcookie["DueID"] = dueid;
        stdcookie["WebID"] = webid;
        // A guest has no student row, so Sx is fixed at "0", the same default GetStudentSex
        // returns.
        stdcookie["Sx"] = "0";
        // WaitID and GetID exist only on the guest cookie; StdCookie has no such fields.
        stdcookie["WaitID"] = WaitID;
        stdcookie["GetID"] = GetID;
        stdcookie.Expires = DateTime.Now.AddDays(1);
        HttpContext.Current.Response.Cookies.Add(stdcookie);
    }
    /// <summary>
    /// گرفتن لیست کشورها
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public DataSet SelectAllCounties(Guid SchoolID)
    {
        // Calls the SelectAllCountries procedure for the school. The method name differs from the
        // procedure name, so trace it by the procedure name.
        string selectCommand = "SelectAllCountries";
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter(selectCommand, myConnection);
        myData.SelectCommand.CommandType = CommandType.StoredProcedure;
        myData.SelectCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        try
        {
            myConnection.Open();
            myData.Fill(ds);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }
    /// <summary>
    /// گرفتن منبع افتضاری آشنایی
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public DataSet SelectAllMarketingTypes(Guid SchoolID)
    {
        // Lookup list from the SelectAllMarketingTypes procedure, scoped to the school. The
        // DataSet is empty on failure.
        string selectCommand = "SelectAllMarketingTypes";
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter(selectCommand, myConnection);
        myData.SelectCommand.CommandType = CommandType.StoredProcedure;
        myData.SelectCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        try
        {
            myConnection.Open();
            myData.Fill(ds);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }
    /// <summary>
    /// گرفتن انواع مذهب
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public DataSet SelectAllReligionType(Guid SchoolID)
    {
        // Lookup list from the SelectAllReligionType procedure for the school, with the same
        // empty-on-failure behavior.
        string selectCommand = "SelectAllReligionType";
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter(selectCommand, myConnection);
        myData.SelectCommand.CommandType = CommandType.StoredProcedure;
        myData.SelectCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        try
        {
            myConnection.Open();
            myData.Fill(ds);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }
    /// <summary>
    /// گرفتن انواع شغل
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public DataSet SelectAllJobs(Guid SchoolID)
    {
        // Lookup list from the SelectAllJobs procedure for the school.
        string selectCommand = "SelectAllJobs";
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter(selectCommand, myConnection);
        myData.SelectCommand.CommandType = CommandType.StoredProcedure;
        myData.SelectCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        try
        {
            myConnection.Open();
            myData.Fill(ds);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }
    /// <summary>
    /// گرفتن انواع گواهینامه
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public DataSet SelectAllDiploma(Guid SchoolID)
    {
        // Lookup list from the SelectAllDiploma procedure for the school.
        string selectCommand = "SelectAllDiploma";
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter(selectCommand, myConnection);
        myData.SelectCommand.CommandType = CommandType.StoredProcedure;
        myData.SelectCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        try
        {
            myConnection.Open();
            myData.Fill(ds);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }
    /// <summary>
    /// گرفتن انواع مدرک تحصیلی
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public DataSet SelectAllEducation(Guid SchoolID)
    {
        // Lookup list from the SelectAllEducation procedure for the school.
        string selectCommand = "SelectAllEducation";
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter(selectCommand, myConnection);
        myData.SelectCommand.CommandType = CommandType.StoredProcedure;
        myData.SelectCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        try
        {
            myConnection.Open();
            myData.Fill(ds);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }
    /// <summary>
    /// گرفتن انواع حالت تاهل
    /// </summary>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public DataSet SelectAllMarriageType(Guid SchoolID)
    {
        // Lookup list from the SelectAllMarriageType procedure for the school.
        string selectCommand = "SelectAllMarriageType";
        DataSet ds = new DataSet();
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlDataAdapter myData = new SqlDataAdapter(selectCommand, myConnection);
        myData.SelectCommand.CommandType = CommandType.StoredProcedure;
        myData.SelectCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        try
        {
            myConnection.Open();
            myData.Fill(ds);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ds;
    }
    /// <summary>
    /// حذف ثبت نام قطعی
    /// </summary>
    /// <param name="RegCode"></param>
    public int DeleteRegistration(int RegCode, Guid SchoolID)
    {
        // Deletes a final registration through the DeleteRegistration procedure. Only when that
        // reports affected rows does it remove the registration's documents with DeleteDocuments
        // on a second connection. The two deletes are separate commands, so if DeleteDocuments
        // fails, the registration stays deleted and 1 is still returned.
        int ok = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("DeleteRegistration", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@RegisterCode", RegCode);
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myConnection.Open();
            if (myCommand.ExecuteNonQuery() > 0)
            {
                ok = 1;
                // DeleteDocuments runs while this connection is still open, so two connections are
                // held for that moment.
                DeleteDocuments(RegCode, SchoolID);
            }
        }
        catch
        {

        }
        myConnection.Close();
        return ok;
    }
    /// <summary>
    /// حذف مدارک
    /// </summary>
    /// <param name="RegCode"></param>
    /// <param name="SchoolID"></param>
    public void DeleteDocuments(int RegCode, Guid SchoolID)
    {
        // Removes all documents tied to the registration code in the school through
        // DeleteDocumentByRegCode. It returns nothing, and any exception ends the method quietly.
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("DeleteDocumentByRegCode", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@RegisterCode", RegCode);
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myConnection.Open();
            myCommand.ExecuteNonQuery();            
        }
        catch
        {

        }
        myConnection.Close();
    }
    /// <summary>
    /// حذف تخفیف ها
    /// </summary>
    /// <param name="RegCode"></param>
    /// <param name="SchoolID"></param>
    public void DeleteDiscounts(int RegCode, Guid SchoolID)
    {
        // Removes the registration's discounts through DeleteDiscountByRegCode. DeleteRegistration
        // does not call it, so callers that need the discounts gone must call it themselves.
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("DeleteDiscountByRegCode", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@RegisterCode", RegCode);
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myConnection.Open();
            myCommand.ExecuteNonQuery();            
        }
        catch
        {

        }
        myConnection.Close();
    }
    /// <summary>
    /// حذف پیش ثبت نام
    /// </summary>
    /// <param name="WaitID"></param>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public int DeleteWait(int WaitID, Guid SchoolID)
    {
        // Deletes a pre-registration by WaitID within the school. It returns 1 when the procedure
        // reports any affected row, and 0 otherwise.
        int ok = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("DeleteWait", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@WaitID", WaitID);
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myConnection.Open();
            if (myCommand.ExecuteNonQuery() > 0)
            {
                ok = 1;
            }
        }
        catch
        {

        }
        myConnection.Close();
        return ok;
    }

    /// <summary>
    /// متد حذف رکورد مربوط به دانش آموزان پایه ششم
    /// </summary>
    /// <param name="StdCode"></param>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public int DeletePExamStudent(int StdCode, Guid SchoolID)
    {
        // Deletes the PExamStudents row for a StdCode in the school. It returns 1 if a row was
        // removed, and 0 if none matched or the command failed.
        int ok = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("Delete From dbo.PExamStudents Where StdCode=@StdCode And SchoolID=@SchoolID", myConnection);
            myCommand.CommandType = CommandType.Text;
            myCommand.Parameters.AddWithValue("@StdCode", StdCode);
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myConnection.Open();
            if (myCommand.ExecuteNonQuery() > 0)
            {
                ok = 1;
            }
        }
        catch
        {

        }
        myConnection.Close();
        return ok;
    }

    /// <summary>
    /// حذف دانش آموز
    /// </summary>
    /// <param name="stdcode"></param>
    /// <param name="GroupID"></param>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public int DeleteStudent(string stdcode, int GroupID, Guid SchoolID)
    {
        // Deletes through the DeleteStudent procedure by student code, group and school. It
        // returns 1 on affected rows, and 0 otherwise.
        int ok = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("DeleteStudent", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@StdCode", stdcode);
            myCommand.Parameters.AddWithValue("@GroupID", GroupID);
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myConnection.Open();
            if (myCommand.ExecuteNonQuery() > 0)
            {
                ok = 1;
            }
        }
        catch
        {

        }
        myConnection.Close();
        return ok;
    }
    /// <summary>
    /// حذف دانش آموز
    /// </summary>
    /// <param name="NCode"></param>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public int DeleteStudentByMelliCode(string NCode, Guid SchoolID)
    {
        // Calls the DeleteStudentByMelliCode procedure with the national code and the school, and
        // returns 1 or 0 like the other deletes.
        int ok = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("DeleteStudentByMelliCode", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@NCodeCode", NCode);
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myConnection.Open();
            if (myCommand.ExecuteNonQuery() > 0)
            {
                ok = 1;
            }
        }
        catch
        {

        }
        myConnection.Close();
        return ok;
    }

    /// <summary>
    /// ثبت نام قطعی
    /// </summary>
    /// <param name="RegCode"></param>
    public int OK_Registration(int RegCode, Guid SchoolID)
    {
        // Finalizes a registration through the OK_Registration procedure and returns 1 when rows
        // were affected. OK_RegistrationWithDiscounts runs the same procedure and then confirms
        // the discounts.
        int ok = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("OK_Registration", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@RegisterCode", RegCode);
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myConnection.Open();
            if (myCommand.ExecuteNonQuery() > 0)
            {
                ok = 1;
            }
        }
        catch
        {

        }
        myConnection.Close();
        return ok;
    }
    /// <summary>
    /// ثبت نام آزمون
    /// </summary>
    /// <param name="RegCode"></param>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public int OK_ExamRegistration(int RegCode, Guid SchoolID)
    {
        // Sets isOk to 1 on the PExamStudents row. The RegCode argument is matched against the
        // StdCode column, the same key DeletePExamStudent uses.
        int ok = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("Update PExamStudents set isOk=1 Where StdCode=@StdCode And SchoolID=@SchoolID",myConnection);
            myCommand.CommandType = CommandType.Text;
            myCommand.Parameters.AddWithValue("@StdCode", RegCode);
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myConnection.Open();
            if (myCommand.ExecuteNonQuery() > 0)
            {
                ok = 1;
            }
        }
        catch
        {

        }
        myConnection.Close();
        return ok;
    }
    /// <summary>
    /// ثبت نام قطعی
    /// </summary>
    /// <param name="RegCode"></param>
    public int OK_RegistrationWithDiscounts(int RegCode, Guid SchoolID)
    {
        // Runs OK_Registration and then, only after it affects rows, OK_DiscountWithRegCode on a
        // second connection. The return value is 1 as soon as the registration step succeeds; the
        // discount step's result is not reflected in it.
        int ok = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("OK_Registration", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@RegisterCode", RegCode);
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myConnection.Open();
            if (myCommand.ExecuteNonQuery() > 0)
            {
                ok = 1;
                OK_DiscountWithRegCode(RegCode, SchoolID);
            }
        }
        catch
        {

        }
        myConnection.Close();
        return ok;
    }
    /// <summary>
    /// ثبت نام قطعی
    /// </summary>
    /// <param name="RegCode"></param>
    public int OK_DiscountWithRegCode(int RegCode, Guid SchoolID)
    {
        // Confirms all discounts of a registration through the OK_DiscountsWithRegCode procedure,
        // whose name has a plural the method name lacks.
        int ok = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("OK_DiscountsWithRegCode", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@RegisterCode", RegCode);
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myConnection.Open();
            if (myCommand.ExecuteNonQuery() > 0)
            {
                ok = 1;
            }
        }
        catch
        {

        }
        myConnection.Close();
        return ok;
    }
    /// <summary>
    /// متد تایید پیش ثبت نام
    /// </summary>
    /// <param name="WaitID"></param>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public int OK_WaitList(int WaitID, Guid SchoolID)
    {
        // Confirms a pre-registration through the OK_WaitList procedure. It returns 1 when rows
        // were affected, and 0 otherwise.
        int ok = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("OK_WaitList", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@WaitID", WaitID);
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myConnection.Open();
            if (myCommand.ExecuteNonQuery() > 0)
            {
                ok = 1;
            }
        }
        catch
        {

        }
        myConnection.Close();
        return ok;
    }
    /// <summary>
    /// تایید مدارک
    /// </summary>
    /// <param name="DocumentID"></param>
    public int OK_Documents(int DocumentID, Guid SchoolID)
    {
        // Confirms a single document by DocumentID within the school. OK_DocumentsWithRegCode
        // confirms every document of a registration at once.
        int ok = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("OK_Documents", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@DocumentID", DocumentID);
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myConnection.Open();
            if (myCommand.ExecuteNonQuery() > 0)
            {
                ok = 1;
            }
        }
        catch
        {

        }
        myConnection.Close();
        return ok;
    }
    /// <summary>
    /// تایید همه مدارک
    /// </summary>
    /// <param name="RegCode"></param>
    public int OK_DocumentsWithRegCode(int RegCode, Guid SchoolID)
    {
        // Confirms every document of one registration in one call. It returns 1 when at least one
        // row was affected.
        int ok = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("OK_DocumentsWithRegCode", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@RegisterCode", RegCode);
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myConnection.Open();
            if (myCommand.ExecuteNonQuery() > 0)
            {
                ok = 1;
            }
        }
        catch
        {

        }
        myConnection.Close();
        return ok;
    }
    /// <summary>
    /// ثبت قطعی دانش آموز جدید
    /// </summary>
    /// <param name="stdcode"></param>
    /// <param name="GroupID"></param>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public int OK_Students(string stdcode, int GroupID, Guid SchoolID)
    {
        // Finalizes a new student by student code and group through the OK_Students procedure. It
        // returns 1 or 0.
        int ok = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("OK_Students", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@StdCode", stdcode);
            myCommand.Parameters.AddWithValue("@GroupID", GroupID);
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myConnection.Open();
            if (myCommand.ExecuteNonQuery() > 0)
            {
                ok = 1;
            }
        }
        catch
        {

        }
        myConnection.Close();
        return ok;
    }
    /// <summary>
    /// ثبت قطعی دانش آموز جدید
    /// </summary>
    /// <param name="NCode"></param>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public int OK_StudentsWithNCode(string NCode, Guid SchoolID)
    {
        // Same as OK_Students but keyed by national code, through the OK_StudentsWithNCode
        // procedure.
        int ok = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("OK_StudentsWithNCode", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@NCode", NCode);
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myConnection.Open();
            if (myCommand.ExecuteNonQuery() > 0)
            {
                ok = 1;
            }
        }
        catch
        {

        }
        myConnection.Close();
        return ok;
    }
    /// <summary>
    /// گرفتن آی دی آخرین رکورد از جدول مورد نظر
    /// </summary>
    /// <param name="tblName"></param>
    /// <returns></returns>
    public int GetLastTableID(string tblName)
    {
        // Asks the GetLastTableID procedure for the last ID in the named table, read from its
        // LastID column. It returns 0 when there is no row or the call fails. GetMinStdCode and
        // GetMinRegisterCode build on this, so a 0 here becomes their result too.
        int LastID = 0;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("GetLastTableID", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@TableName", tblName);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                LastID = Convert.ToInt32(myReader["LastID"]);
            }
        }
        catch
        {

        }
        myConnection.Close();
        return LastID;
    }
    /// <summary>
    /// متد بررسی اینکه آیا در جدول مورد نظر دانش آموز ثبت نام داشته است
    /// </summary>
    /// <param name="TermCode"></param>
    /// <param name="NCode"></param>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public bool HasRegInTerm(int TermCode, string NCode, string SchoolID)
    {
        // True only when the first row's HasReg converts to true; Convert.ToBoolean accepts a bit
        // or a non-zero number. No row, or a failure, gives false.
        bool hasreg = false;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("HasRegInTerm", myConnection);
        try
        {
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@TermCode", TermCode);
            myCommand.Parameters.AddWithValue("@NCode", NCode);
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                if (Convert.ToBoolean(myReader["HasReg"]))
                {
                    hasreg = true;
                }
                else
                {
                    hasreg = false;
                }
            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return hasreg;
    }
    /// <summary>
    /// متد ثبت نام دانش آموز جدید از نمایندگان
    /// </summary>
    /// <param name="resellerId"></param>
    /// <param name="SchoolID"></param>
    /// <param name="NCode"></param>
    /// <param name="FName"></param>
    /// <param name="LName"></param>
    /// <param name="sex"></param>
    /// <param name="Phone"></param>
    /// <param name="Mobil"></param>
    /// <param name="EMail"></param>
    /// <param name="Password"></param>
    /// <param name="HighGroupID"></param>
    /// <param name="GroupID"></param>
    /// <param name="Address"></param>
    /// <param name="FatherName"></param>
    /// <param name="LFName"></param>
    /// <param name="LLName"></param>
    /// <param name="Shsh"></param>
    /// <param name="BirthLocation"></param>
    /// <param name="done"></param>
    /// <param name="ResultWebID"></param>
    /// <returns></returns>
    public double insertStudentsReseller(int resellerId,Guid SchoolID, string NCode, string FName, string LName, string sex, string Phone, string Mobil, string EMail, string Password, int HighGroupID, int GroupID,
                                  string Address, string FatherName, string LFName, string LLName, string Shsh, string BirthLocation, out bool done, out Guid ResultWebID)
    {
        // Reseller version of insertStudents2. It uses the same temporary code, school code lookup
        // and welcome mail, but calls Reseller_InsertStudents and always sends resellerId as
        // @Agency_ref, so there is no empty-reference case.
        ResultWebID = Guid.Empty;
        Guid gid = Guid.NewGuid();
        string CenterName = "";
        string StudentName = "";
        string WebSite = "";
        SendMessage sendmessageobject = new SendMessage();
        CenterName = System.Web.Configuration.WebConfigurationManager.AppSettings["CenterName"];
        StudentName = System.Web.Configuration.WebConfigurationManager.AppSettings["StudentName"];
        WebSite = System.Web.Configuration.WebConfigurationManager.AppSettings["WebSite"];

        double stdcode = GetMinStdCode();
        string SchlCode = GetSchlCodeBySchoolID(SchoolID);
        done = false;
        #region C:
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);

        SqlCommand myCommand = new SqlCommand("Reseller_InsertStudents", myConnection);
        myCommand.CommandType = System.Data.CommandType.StoredProcedure;

        myCommand.Parameters.AddWithValue("@StdCode", stdcode.ToString());
        myCommand.Parameters.AddWithValue("@GroupID", GroupID);
        myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        myCommand.Parameters.AddWithValue("@HighGroupID", HighGroupID);
        myCommand.Parameters.AddWithValue("@NCode", NCode);
        myCommand.Parameters.AddWithValue("@SchlCode", SchlCode);
        myCommand.Parameters.AddWithValue("@FName", FName);
        myCommand.Parameters.AddWithValue("@LName", LName);
        myCommand.Parameters.AddWithValue("@Phone", Phone);
        myCommand.Parameters.AddWithValue("@Mobil", Mobil);
        myCommand.Parameters.AddWithValue("@EMail", EMail);
        myCommand.Parameters.AddWithValue("@Password", Password);
        myCommand.Parameters.AddWithValue("@RegDate", DateTime.Now.Date);
        myCommand.Parameters.AddWithValue("@WebID", gid);
        myCommand.Parameters.AddWithValue("@Sent", 3);
        myCommand.Parameters.AddWithValue("@Address", Address);
        // A sex string that is not an integer throws FormatException here, before the try.
        myCommand.Parameters.AddWithValue("@Sex", Convert.ToInt32(sex));
        myCommand.Parameters.AddWithValue("@FatherName", FatherName);
        myCommand.Parameters.AddWithValue("@LFName", LFName);
        myCommand.Parameters.AddWithValue("@LLName", LLName);
        myCommand.Parameters.AddWithValue("@Shsh", Shsh);
        myCommand.Parameters.AddWithValue("@BirthLocation", BirthLocation);
        myCommand.Parameters.AddWithValue("@Agency_ref", resellerId);
        try
        {
            myConnection.Open();
            // The flags are set before the mail step, as in the other insert methods, so a mail
            // failure leaves them true.
            if (myCommand.ExecuteNonQuery() > 0)
            {
                done = true;
                ResultWebID = gid;
                //ارسال ایمیل
                if (EMail.Trim() != "")//اگر باشد
                {
                    System.IO.StreamReader myFile = new System.IO.StreamReader(HttpContext.Current.Server.MapPath("~/HtmlEmail/userAccount.htm"));
                    string myString = myFile.ReadToEnd();
                    myFile.Close();
                    myString = myString.Replace("$$CenterName$$", CenterName);
                    myString = myString.Replace("$$StudentName$$", StudentName);
                    myString = myString.Replace("$$WebSite$$", WebSite);

                    myString = myString.Replace("$$NCode$$", NCode);
                    myString = myString.Replace("$$FName$$", FName);
                    myString = myString.Replace("$$LName$$", LName);
                    myString = myString.Replace("$$EMail$$", EMail);
                    myString = myString.Replace("$$Password$$", Password);
                    myString = myString.Replace("$$Phone$$", Phone);
                    myString = myString.Replace("$$Mobil$$", Mobil);
                    myString = myString.Replace("$$FatherName$$", FatherName);
                    myString = myString.Replace("$$LFName$$", LFName);
                    myString = myString.Replace("$$LLName$$", LLName);
                    myString = myString.Replace("$$Shsh$$", Shsh);
                    myString = myString.Replace("$$BirthLocation$$", BirthLocation);
                    myString = myString.Replace("$$Address$$", Address);
                    myString = myString.Replace("$$RegDate$$", DateTimeFunctions.PersianDate(DateTime.Now.Date));
                    sendmessageobject.SendHtmlMessage(EMail, CenterName + " - اطلاعات کاربری شما - " + DateTimeFunctions.PersianDate(DateTime.Now.Date), myString, false);

                }
            }
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        #endregion C:
        // Like the other insert methods, this returns the temporary code whether or not done
        // became true.
        return stdcode;
    }

    /// <summary>
    /// متد ارسال ایمیل خبر به مدیر در رابطه با پرداختی جدید
    /// </summary>
    /// <param name="RegCode"></param>
    /// <param name="RefNumber"></param>
    /// <param name="Amount"></param>
    public bool SendRegNotifyToAdmin(string SchoolID, string RegCode, string RefNumber, string Amount)
    {
        // Mails the administrator a payment notice for one registration. Without an AdminEmail
        // setting it returns false at once. Otherwise it returns true only when the registration
        // row was found, AdminEmail is not blank, and SendHtmlMessage reports success.
        bool ok = false;
        if (System.Web.Configuration.WebConfigurationManager.AppSettings["AdminEmail"] == null)
        {
            return ok;
        }

        MyDate myDate = new MyDate();
        string CenterName = "";
        string StudentName = "";
        string WebSite = "";
        // Builds an absolute logo address from the current request. It joins the scheme, "://",
        // the host with its port, the application path with its trailing slash trimmed, "/", and
        // the CenterLogo setting. Trimming keeps a root application path of "/" from producing a
        // double slash.
        string logoPath = HttpContext.Current.Request.Url.Scheme + "://" + HttpContext.Current.Request.Url.Authority + HttpContext.Current.Request.ApplicationPath.TrimEnd('/') + "/" + System.Web.Configuration.WebConfigurationManager.AppSettings["CenterLogo"];
        string sendTo = System.Web.Configuration.WebConfigurationManager.AppSettings["AdminEmail"];
        SendMessage sendmessageobject = new SendMessage();
        CenterName = System.Web.Configuration.WebConfigurationManager.AppSettings["CenterName"];
        StudentName = System.Web.Configuration.WebConfigurationManager.AppSettings["StudentName"];
        WebSite = System.Web.Configuration.WebConfigurationManager.AppSettings["WebSite"];
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        // RegisterReportView supplies every value the template needs in one row. The filter uses
        // both the registration code and the school.
        SqlCommand myCommand = new SqlCommand(
            "SELECT [StdCode],[FName],[LName] " +
            ",[FatherName] " +
            ",[Address] " +
            ",[Phone] " +
            ",[Mobil] " +
            ",[RegisterDate] " +
            ",[LevelName] " +
            ",[LFName] " +
            ",[LLName] " +
            ",[BirthDay] " +
            ",[BirthLocation] " +
            ",[NCode] " +
            ",[ClassProperty] " +
            ",[Email] " +
            ",[ShSh] " +
            "FROM [dbo].[RegisterReportView] Where (RegisterCode=@RegCode) And (SchoolID=@SchoolID)", myConnection);
        myCommand.CommandType = CommandType.Text;
        myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        myCommand.Parameters.AddWithValue("@RegCode", RegCode);
        try
        {
            myConnection.Open();
            SqlDataReader dataReader = myCommand.ExecuteReader();
            if (dataReader.Read())
            {

                #region ارسال ایمیل برای مدیر مدرسه که یک بانک خاص دارد

                // The template is read only after a row is found, so an unknown registration costs
                // no file access. A missing file throws into the catch and leaves false.
                System.IO.StreamReader myFile = new System.IO.StreamReader(HttpContext.Current.Server.MapPath("~/HtmlEmail/RegNotifyAdmin.html"));
                string myString = myFile.ReadToEnd();
                myFile.Close();
                myString = myString.Replace("$$CenterName$$", CenterName);
                myString = myString.Replace("$$StudentName$$", StudentName);
                myString = myString.Replace("$$WebSite$$", WebSite);
                myString = myString.Replace("$$NCode$$", dataReader["NCode"].ToString());
                myString = myString.Replace("$$FName$$", dataReader["FName"].ToString());
                myString = myString.Replace("$$LName$$", dataReader["LName"].ToString());
                myString = myString.Replace("$$EMail$$", dataReader["EMail"].ToString());
                myString = myString.Replace("$$Phone$$", dataReader["Phone"].ToString());
                myString = myString.Replace("$$Mobil$$", dataReader["Mobil"].ToString());
                myString = myString.Replace("$$FatherName$$", dataReader["FatherName"].ToString());
                myString = myString.Replace("$$LFullName$$", dataReader["LFName"].ToString() + " " + dataReader["LLName"].ToString());
                myString = myString.Replace("$$ShSh$$", dataReader["ShSh"].ToString());
                myString = myString.Replace("$$BirthLocation$$", dataReader["BirthLocation"].ToString());
                myString = myString.Replace("$$Address$$", dataReader["Address"].ToString());
                // RegisterDate and BirthDay go through Convert.ToDateTime. A NULL in either one
                // throws into the catch, and no mail is sent.
                myString = myString.Replace("$$RegDate$$", DateTimeFunctions.PersianDate(Convert.ToDateTime(dataReader["RegisterDate"])));
                // PayDate is the current server date, not a value stored with the registration.
                myString = myString.Replace("$$PayDate$$", DateTimeFunctions.PersianDate(DateTime.Now.Date));
                myString = myString.Replace("$$StdCode$$", dataReader["StdCode"].ToString());
                myString = myString.Replace("$$BDate$$", DateTimeFunctions.PersianDate(Convert.ToDateTime(dataReader["BirthDay"])));
                myString = myString.Replace("$$LevelName$$", dataReader["LevelName"].ToString());
                myString = myString.Replace("$$Property$$", dataReader["ClassProperty"].ToString());
                myString = myString.Replace("$$RefNumber$$", RefNumber);
                myString = myString.Replace("$$Amount$$", myDate.numberToMoney(Amount, true));
                myString = myString.Replace("$$logoPath$$", logoPath);
                // The reader is closed before sending, so it is not left open while the mail call
                // runs.
                dataReader.Close();
                if (sendTo.Trim() != "")
                {
                    ok = sendmessageobject.SendHtmlMessage(sendTo, "اطلاع پرداخت ثبت نام - " + DateTimeFunctions.PersianDate(DateTime.Now.Date), myString, false);
                }
                #endregion
            }
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }
        return ok;
    }
    /// <summary>
    /// متد گرفتن وضعیت قطعی آزمون
    /// </summary>
    /// <param name="ExamCode"></param>
    /// <param name="RegCode"></param>
    /// <param name="SchoolID"></param>
    /// <returns></returns>
    public string GetExamStatus(int ExamCode, int RegCode, Guid SchoolID)
    {
        // Returns "-" unless the Grp_P0036 procedure yields a row; in that case the FinalStatus
        // column is returned as text. A NULL FinalStatus becomes an empty string rather than "-".
        string result = "-";
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        SqlCommand myCommand = new SqlCommand("Grp_P0036", myConnection);
        myCommand.CommandType = System.Data.CommandType.StoredProcedure;
        myCommand.Parameters.AddWithValue("@ExamCode", ExamCode);
        myCommand.Parameters.AddWithValue("@RegCode", RegCode);
        myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        try
        {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                result = myReader["FinalStatus"].ToString();
            }
            myReader.Close();
        }
        catch
        {
        }
        finally
        {
            myConnection.Close();
        }
        return result;
    }
}
