/*
 * Saves, loads and changes registration records through SQL Server stored procedures. A
 * registration object holds the column values. Each static method opens its own connection from
 * the DefaultConnection connection string, runs one procedure and closes the connection again.
 * Insert sends nearly every property and writes the new key back onto the object from the
 * procedure's return value. Select builds an object from one row and leaves a property at its
 * default wherever the column is NULL. The narrow update methods change one flag, count or link by
 * key. The check methods turn the first column of the first row into a bool, a char or a list.
 */
namespace QuameTia
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Configuration;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;

    /// <summary>
    /// Instances only hold data and check nothing. The nullable properties are the ones sent as
    /// NULL when unset, and Select leaves them null when their column is NULL.
    /// </summary>
    public class Edu_Registration
    {
        /// <summary>
        /// Stays 0 until InsertEdu_Registration stores the key the procedure returns, or until
        /// Select finds a row. The full update, Cancel_Registration and the narrow updates use it
        /// to pick the row.
        /// </summary>
        public long Registration_ID { get; set; }

        /// <summary>
        /// Sent by both Insert and Update. It is also the only column CheckRegistrationConflict
        /// copies into its results.
        /// </summary>
        public long Registration_Class_Ref { get; set; }

        /// <summary>
        /// Sent by InsertEdu_Registration but not by UpdateEdu_Registration, so the full update
        /// never passes a new student for an existing registration.
        /// </summary>
        public long Registration_Student_Ref { get; set; }

        public DateTime Registration_RegDate { get; set; }

        public decimal Registration_Salary { get; set; }

        public decimal Registration_SessionSalary { get; set; }

        public int Registration_SessionCount { get; set; }

        public bool Registration_Canceled { get; set; }

        /// <summary>
        /// Null means no cancel date; Insert and Update then send a database NULL.
        /// </summary>
        public DateTime? Registration_CancelDate { get; set; }

        public string Registration_CancelDesc { get; set; }

        public decimal Registration_CancelWage { get; set; }

        public string Registration_Description { get; set; }

        public int Registration_Tax { get; set; }

        public int Registration_ForceTax { get; set; }

        public long? Registration_User_Ref { get; set; }

        public long? Registration_Exam_Ref { get; set; }

        public long? Registration_ExamScore_Ref { get; set; }

        /// <summary>
        /// Read back with Convert.ToSingle, so it holds single precision on the .NET side whatever
        /// numeric type the column uses.
        /// </summary>
        public float Registration_Score { get; set; }

        /// <summary>
        /// Besides the full update, UpdateEdu_Registration_Suspend changes it on its own, given
        /// only the key.
        /// </summary>
        public bool Registration_Suspended { get; set; }

        public bool Registration_IsCompany { get; set; }

        public decimal Registration_OrgSalary { get; set; }

        public float Registration_Unit { get; set; }

        /// <summary>
        /// Insert sends it but UpdateEdu_Registration does not. After insert,
        /// UpdateEdu_Registration_Ok is the method here that passes a new value.
        /// </summary>
        public bool Registration_Ok { get; set; }

        /// <summary>
        /// Insert sends it and Select reads it back, but no update method here passes it.
        /// </summary>
        public bool Registration_FromWeb { get; set; }

        /// <summary>
        /// Neither Insert nor the full update sends it. Select reads it, and
        /// UpdateEdu_Registration_PrintCount passes a value supplied by the caller for one key.
        /// </summary>
        public int Registration_PrintCount { get; set; }

        #region Procedure
        /// <summary>
        /// Sends every property except Registration_ID and Registration_PrintCount, then copies the
        /// procedure's RETURN value into Registration_ID on the object that was passed in. Example:
        /// if the procedure returns 1532, the caller's object has Registration_ID 1532 after the
        /// call, ready for Update or Cancel.
        /// </summary>
        public static void InsertEdu_Registration(ref Edu_Registration registration)
        {
            // ConnectionStrings returns null for a missing DefaultConnection entry, so reading
            // ConnectionString then throws before any SQL runs.
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertEdu_Registration", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Registration_Class_Ref", registration.Registration_Class_Ref);
            myCommand.Parameters.AddWithValue("@Registration_Student_Ref", registration.Registration_Student_Ref);
            myCommand.Parameters.AddWithValue("@Registration_RegDate", registration.Registration_RegDate);
            myCommand.Parameters.AddWithValue("@Registration_Salary", registration.Registration_Salary);
            myCommand.Parameters.AddWithValue("@Registration_SessionSalary", registration.Registration_SessionSalary);
            myCommand.Parameters.AddWithValue("@Registration_SessionCount", registration.Registration_SessionCount);
            myCommand.Parameters.AddWithValue("@Registration_Canceled", registration.Registration_Canceled);
            // A null nullable value is handed to AddWithValue as DBNull.Value, so SqlClient sends
            // it as a database NULL. The same applies to the nullable refs below and to null
            // strings.
            myCommand.Parameters.AddWithValue("@Registration_CancelDate", (object)registration.Registration_CancelDate ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Registration_CancelDesc", (object)registration.Registration_CancelDesc ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Registration_CancelWage", registration.Registration_CancelWage);
            myCommand.Parameters.AddWithValue("@Registration_Description", (object)registration.Registration_Description ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Registration_Tax", registration.Registration_Tax);
            myCommand.Parameters.AddWithValue("@Registration_ForceTax", registration.Registration_ForceTax);
            myCommand.Parameters.AddWithValue("@Registration_User_Ref", (object)registration.Registration_User_Ref ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Registration_Exam_Ref", (object)registration.Registration_Exam_Ref ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Registration_ExamScore_Ref", (object)registration.Registration_ExamScore_Ref ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Registration_Score", registration.Registration_Score);
            myCommand.Parameters.AddWithValue("@Registration_Suspended", registration.Registration_Suspended);
            myCommand.Parameters.AddWithValue("@Registration_IsCompany", registration.Registration_IsCompany);
            myCommand.Parameters.AddWithValue("@Registration_OrgSalary", registration.Registration_OrgSalary);
            myCommand.Parameters.AddWithValue("@Registration_Unit", registration.Registration_Unit);
            myCommand.Parameters.AddWithValue("@Registration_Ok", registration.Registration_Ok);
            myCommand.Parameters.AddWithValue("@Registration_FromWeb", registration.Registration_FromWeb);
            // A ReturnValue parameter picks up the integer the procedure passes to RETURN. It is
            // filled only once the command has run, which is why it is read after ExecuteNonQuery.
            SqlParameter returnid = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnid.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(returnid);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // Convert.ToInt64 unboxes the returned number into the key written onto the caller's
            // object.
            registration.Registration_ID = Convert.ToInt64(returnid.Value);
            myConnection.Close();
        }

        /// <summary>
        /// Rewrites the row chosen by Registration_ID with the current property values, and NULL
        /// handling is the same as in insert. Registration_Student_Ref, Registration_Ok,
        /// Registration_FromWeb and Registration_PrintCount are not sent. Their columns are changed
        /// only by insert or by the narrow update methods.
        /// </summary>
        public static void UpdateEdu_Registration(Edu_Registration registration)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdateEdu_Registration", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Registration_ID", registration.Registration_ID);
            myCommand.Parameters.AddWithValue("@Registration_Class_Ref", registration.Registration_Class_Ref);
            myCommand.Parameters.AddWithValue("@Registration_RegDate", registration.Registration_RegDate);
            myCommand.Parameters.AddWithValue("@Registration_Salary", registration.Registration_Salary);
            myCommand.Parameters.AddWithValue("@Registration_SessionSalary", registration.Registration_SessionSalary);
            myCommand.Parameters.AddWithValue("@Registration_SessionCount", registration.Registration_SessionCount);
            myCommand.Parameters.AddWithValue("@Registration_Canceled", registration.Registration_Canceled);
            myCommand.Parameters.AddWithValue("@Registration_CancelDate", (object)registration.Registration_CancelDate ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Registration_CancelDesc", (object)registration.Registration_CancelDesc ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Registration_CancelWage", registration.Registration_CancelWage);
            myCommand.Parameters.AddWithValue("@Registration_Description", (object)registration.Registration_Description ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Registration_Tax", registration.Registration_Tax);
            myCommand.Parameters.AddWithValue("@Registration_ForceTax", registration.Registration_ForceTax);
            myCommand.Parameters.AddWithValue("@Registration_User_Ref", (object)registration.Registration_User_Ref ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Registration_Exam_Ref", (object)registration.Registration_Exam_Ref ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Registration_ExamScore_Ref", (object)registration.Registration_ExamScore_Ref ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Registration_Score", registration.Registration_Score);
            myCommand.Parameters.AddWithValue("@Registration_Suspended", registration.Registration_Suspended);
            myCommand.Parameters.AddWithValue("@Registration_IsCompany", registration.Registration_IsCompany);
            myCommand.Parameters.AddWithValue("@Registration_OrgSalary", registration.Registration_OrgSalary);
            myCommand.Parameters.AddWithValue("@Registration_Unit", registration.Registration_Unit);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Reads the row for one key and copies each non-NULL column onto a new object, with one
        /// guarded conversion per column. If no row comes back, the object keeps its defaults:
        /// numbers 0, flags false, strings and nullable refs null, and RegDate DateTime.MinValue. A
        /// Registration_ID of 0 therefore marks a miss.
        /// </summary>
        public static Edu_Registration SelectEdu_Registration(long Registration_ID)
        {
            Edu_Registration registration = new Edu_Registration();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectEdu_Registration", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Registration_ID", Registration_ID);
            myConnection.Open();
            // Only the first row is read; any further rows are ignored.
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                // Each DBNull check keeps the property at its default, because
                // Convert.ToDateTime(DBNull.Value) would throw InvalidCastException. The same
                // guard applies to every column below.
                if (myReader["Registration_RegDate"] != DBNull.Value)
                {
                    registration.Registration_RegDate = Convert.ToDateTime(myReader["Registration_RegDate"]);
                }

                if (myReader["Registration_CancelDate"] != DBNull.Value)
                {
                    registration.Registration_CancelDate = Convert.ToDateTime(myReader["Registration_CancelDate"]);
                }

                // PrintCount is read here, although the insert and the full update never send it.
                if (myReader["Registration_PrintCount"] != DBNull.Value)
                {
                    registration.Registration_PrintCount = Convert.ToInt32(myReader["Registration_PrintCount"]);
                }

                if (myReader["Registration_SessionCount"] != DBNull.Value)
                {
                    registration.Registration_SessionCount = Convert.ToInt32(myReader["Registration_SessionCount"]);
                }

                if (myReader["Registration_Tax"] != DBNull.Value)
                {
                    registration.Registration_Tax = Convert.ToInt32(myReader["Registration_Tax"]);
                }

                if (myReader["Registration_ForceTax"] != DBNull.Value)
                {
                    registration.Registration_ForceTax = Convert.ToInt32(myReader["Registration_ForceTax"]);
                }

                // The money columns are converted with Convert.ToDecimal, so no rounding happens
                // on the .NET side.
                if (myReader["Registration_Salary"] != DBNull.Value)
                {
                    registration.Registration_Salary = Convert.ToDecimal(myReader["Registration_Salary"]);
                }

                if (myReader["Registration_SessionSalary"] != DBNull.Value)
                {
                    registration.Registration_SessionSalary = Convert.ToDecimal(myReader["Registration_SessionSalary"]);
                }

                if (myReader["Registration_CancelWage"] != DBNull.Value)
                {
                    registration.Registration_CancelWage = Convert.ToDecimal(myReader["Registration_CancelWage"]);
                }

                if (myReader["Registration_OrgSalary"] != DBNull.Value)
                {
                    registration.Registration_OrgSalary = Convert.ToDecimal(myReader["Registration_OrgSalary"]);
                }

                if (myReader["Registration_Score"] != DBNull.Value)
                {
                    registration.Registration_Score = Convert.ToSingle(myReader["Registration_Score"]);
                }

                if (myReader["Registration_Unit"] != DBNull.Value)
                {
                    registration.Registration_Unit = Convert.ToSingle(myReader["Registration_Unit"]);
                }

                // Convert.ToBoolean maps a bit column to true or false. A NULL leaves the flag
                // false, the same as a stored false.
                if (myReader["Registration_Ok"] != DBNull.Value)
                {
                    registration.Registration_Ok = Convert.ToBoolean(myReader["Registration_Ok"]);
                }

                if (myReader["Registration_FromWeb"] != DBNull.Value)
                {
                    registration.Registration_FromWeb = Convert.ToBoolean(myReader["Registration_FromWeb"]);
                }
                if (myReader["Registration_Canceled"] != DBNull.Value)
                {
                    registration.Registration_Canceled = Convert.ToBoolean(myReader["Registration_Canceled"]);
                }
                if (myReader["Registration_Suspended"] != DBNull.Value)
                {
                    registration.Registration_Suspended = Convert.ToBoolean(myReader["Registration_Suspended"]);
                }
                if (myReader["Registration_IsCompany"] != DBNull.Value)
                {
                    registration.Registration_IsCompany = Convert.ToBoolean(myReader["Registration_IsCompany"]);
                }

                // Once a row is found, the key comes from the row, not from the argument. Normally
                // they match.
                if (myReader["Registration_ID"] != DBNull.Value)
                {
                    registration.Registration_ID = Convert.ToInt64(myReader["Registration_ID"]);
                }

                if (myReader["Registration_Class_Ref"] != DBNull.Value)
                {
                    registration.Registration_Class_Ref = Convert.ToInt64(myReader["Registration_Class_Ref"]);
                }

                if (myReader["Registration_Student_Ref"] != DBNull.Value)
                {
                    registration.Registration_Student_Ref = Convert.ToInt64(myReader["Registration_Student_Ref"]);
                }

                if (myReader["Registration_User_Ref"] != DBNull.Value)
                {
                    registration.Registration_User_Ref = Convert.ToInt64(myReader["Registration_User_Ref"]);
                }

                if (myReader["Registration_Exam_Ref"] != DBNull.Value)
                {
                    registration.Registration_Exam_Ref = Convert.ToInt64(myReader["Registration_Exam_Ref"]);
                }

                if (myReader["Registration_ExamScore_Ref"] != DBNull.Value)
                {
                    registration.Registration_ExamScore_Ref = Convert.ToInt64(myReader["Registration_ExamScore_Ref"]);
                }
                // Text columns stay null when NULL, not empty, so callers must check for null
                // before using them.
                if (myReader["Registration_CancelDesc"] != DBNull.Value)
                {
                    registration.Registration_CancelDesc = Convert.ToString(myReader["Registration_CancelDesc"]);
                }

                if (myReader["Registration_Description"] != DBNull.Value)
                {
                    registration.Registration_Description = Convert.ToString(myReader["Registration_Description"]);
                }
            }

            myReader.Close();
            myConnection.Close();
            return registration;
        }

        /// <summary>
        /// Returns ExecuteNonQuery's count of rows affected by the procedure's statements, or -1
        /// when the procedure reports no row counts.
        /// </summary>
        public static int DeleteEdu_Registration(long Registration_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeleteEdu_Registration", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Registration_ID", Registration_ID);
            myConnection.Open();
            int result = myCommand.ExecuteNonQuery();
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Asks whether a registration already links this class and student. The first column of
        /// the first row decides, and an empty result gives false. Convert.ToBoolean turns any
        /// nonzero number into true, so a returned count of 2 also gives true.
        /// </summary>
        public static bool ExistsRegistration(long Registration_Class_Ref, long Registration_Student_Ref)
        {
            bool result = false;
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("ExistsRegistration", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            myCommand.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                result = Convert.ToBoolean(myReader[0]);
            }

            myReader.Close();
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Sends only the key and the four cancel properties, so callers set Registration_Canceled,
        /// the cancel date, the description and the wage on the object before calling. Other
        /// properties on the object are not passed.
        /// </summary>
        public static void Cancel_Registration(Edu_Registration registration)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("Cancel_Registration", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Registration_ID", registration.Registration_ID);
            myCommand.Parameters.AddWithValue("@Registration_Canceled", registration.Registration_Canceled);
            myCommand.Parameters.AddWithValue("@Registration_CancelDate", registration.Registration_CancelDate);
            myCommand.Parameters.AddWithValue("@Registration_CancelDesc", registration.Registration_CancelDesc);
            myCommand.Parameters.AddWithValue("@Registration_CancelWage", registration.Registration_CancelWage);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Sets or clears the suspended flag of one registration by key, without needing a loaded
        /// object.
        /// </summary>
        public static void UpdateEdu_Registration_Suspend(long Registration_ID, bool Registration_Suspended)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdateEdu_Registration_Suspend", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Registration_ID", Registration_ID);
            myCommand.Parameters.AddWithValue("@Registration_Suspended", Registration_Suspended);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Passes the registration key together with a score key and returns the rows-affected
        /// count. Score_ID is a separate argument, not read from Registration_ExamScore_Ref.
        /// </summary>
        public static int UpdateEdu_Registration_Score(long Registration_ID, long Score_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdateEdu_Registration_Score", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Registration_ID", Registration_ID);
            myCommand.Parameters.AddWithValue("@Score_ID", Score_ID);
            myConnection.Open();
            int result = myCommand.ExecuteNonQuery();
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Keyed by class, not by registration: only Class_ID is sent, and the result is the
        /// rows-affected count the procedure reports.
        /// </summary>
        public static int UpdateEdu_Registration_Salary(long Class_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdateEdu_Registration_Salary", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Class_ID", Class_ID);
            myConnection.Open();
            int result = myCommand.ExecuteNonQuery();
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Passes a new Registration_Ok value for one key, the one way here to change it after
        /// insert. Returns the rows-affected count.
        /// </summary>
        public static int UpdateEdu_Registration_Ok(long Registration_ID, bool Registration_Ok)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdateEdu_Registration_Ok", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Registration_ID", Registration_ID);
            myCommand.Parameters.AddWithValue("@Registration_Ok", Registration_Ok);
            myConnection.Open();
            int result = myCommand.ExecuteNonQuery();
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Passes the print count as given, so the caller supplies the whole new value. Returns the
        /// rows-affected count.
        /// </summary>
        public static int UpdateEdu_Registration_PrintCount(long Registration_ID, int Registration_PrintCount)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdateEdu_Registration_PrintCount", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Registration_ID", Registration_ID);
            myCommand.Parameters.AddWithValue("@Registration_PrintCount", Registration_PrintCount);
            myConnection.Open();
            int result = myCommand.ExecuteNonQuery();
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Takes customer and course keys, not a registration key. CheckCondition defaults to true
        /// and is forwarded as a bit. As in ExistsRegistration, the first column of the first row
        /// becomes the bool, and an empty result gives false.
        /// </summary>
        public static bool CheckRegistrationPrerequisites(long Customer_ID, long Course_ID, bool CheckCondition = true)
        {
            bool result = false;
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("CheckRegistrationPrerequisites", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            myCommand.Parameters.AddWithValue("@Course_ID", Course_ID);
            myCommand.Parameters.AddWithValue("@CheckCondition", CheckCondition);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                result = Convert.ToBoolean(myReader[0]);
            }

            myReader.Close();
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Builds one object per returned row but fills only Registration_Class_Ref, so every other
        /// property stays at its default. An empty list means the procedure returned no rows.
        /// </summary>
        public static List<Edu_Registration> CheckRegistrationConflict(long Student_ID, long Class_ID)
        {
            List<Edu_Registration> collection = new List<Edu_Registration>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("CheckRegistrationConflict", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Student_ID", Student_ID);
            myCommand.Parameters.AddWithValue("@Class_ID", Class_ID);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            while (myReader.Read())
            {
                Edu_Registration registration = new Edu_Registration();
                if (myReader["Registration_Class_Ref"] != DBNull.Value)
                {
                    registration.Registration_Class_Ref = Convert.ToInt64(myReader["Registration_Class_Ref"]);
                }

                collection.Add(registration);
            }

            myReader.Close();
            myConnection.Close();
            return collection;
        }

        /// <summary>
        /// Returns the first column of the first row as one character, or a space when no row comes
        /// back. Convert.ToChar accepts a one-character string, so "A" gives 'A', while a string of
        /// two or more characters throws FormatException.
        /// </summary>
        public static char SelectRegistrationCondition(long Registration_ID)
        {
            char result = ' ';
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectRegistrationCondition", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Registration_ID", Registration_ID);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                result = Convert.ToChar(myReader[0]);
            }

            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Sends the registration key with a waiting-list key and returns the rows-affected count
        /// from ExecuteNonQuery.
        /// </summary>
        public static int UpdateRegistrationToWaitingList(long Registration_ID, long WaitingList_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdateRegistrationToWaitingList", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Registration_ID", Registration_ID);
            myCommand.Parameters.AddWithValue("@WaitingList_ID", WaitingList_ID);
            myConnection.Open();
            int result = myCommand.ExecuteNonQuery();
            myConnection.Close();
            return result;
        }
        #endregion
    }
}
