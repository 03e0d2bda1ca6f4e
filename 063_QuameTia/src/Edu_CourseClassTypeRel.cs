/*
 * Maps one course/class-type relation record to SQL Server stored procedures named after each
 * operation: delete by ID, update from an object, and insert with the new ID read back into the
 * object. Each static method opens its own connection from the "DefaultConnection" connection
 * string, runs one command, and closes the connection; no connection or state is shared between
 * calls. Property values pass unchanged as procedure parameters, so the procedures decide how they
 * are stored.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    public class Edu_CourseClassTypeRel
    {
        public long CourseClassTypeRel_ID { get; set; }

        /// <summary>
        /// Nullable because a relation may have no branch; insert sends a null here as SQL NULL.
        /// </summary>
        public long? CourseClassTypeRel_Branch_Ref { get; set; }

        public long CourseClassTypeRel_Course_Ref { get; set; }

        public long CourseClassTypeRel_ClassType_Ref { get; set; }

        public decimal CourseClassTypeRel_Salary { get; set; }

        public decimal CourseClassTypeRel_SalaryPerSession { get; set; }

        public int CourseClassTypeRel_SessionCount { get; set; }

        public int CourseClassTypeRel_Capacity { get; set; }

        public int CourseClassTypeRel_MinCapacity { get; set; }

        public int CourseClassTypeRel_MinSessionCount { get; set; }

        public int CourseClassTypeRel_MaxSessionCount { get; set; }

        public bool CourseClassTypeRel_Multiply { get; set; }

        /// <summary>
        /// Returns the count ExecuteNonQuery reports: for example 1 when one matching row is
        /// deleted and 0 when no row has that ID, though it is -1 if the procedure turns row
        /// counting off with SET NOCOUNT ON.
        /// </summary>
        public static int DeleteEdu_CourseClassTypeRel(long CourseClassTypeRel_ID)
        {
            // The connection string is looked up on every call, so a config change applies to the
            // next call without a restart.
            SqlConnection myConnection = new SqlConnection(
            System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("DeleteEdu_CourseClassTypeRel", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@CourseClassTypeRel_ID", CourseClassTypeRel_ID);

            // The connection is opened only after the command is fully built; Close is reached
            // only if ExecuteNonQuery does not throw.
            myConnection.Open();
            int recordsAffected = myCommand.ExecuteNonQuery();
            myConnection.Close();
            return recordsAffected;
        }

        /// <summary>
        /// Matches the row by the object's ID and sends every other field except the branch
        /// reference, so a change to that property is not written by this call; the row count is
        /// discarded.
        /// </summary>
        public static void UpdateEdu_CourseClassTypeRel(Edu_CourseClassTypeRel relation)
        {
            SqlConnection myConnection = new SqlConnection(
            System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("UpdateEdu_CourseClassTypeRel", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@CourseClassTypeRel_ID", relation.CourseClassTypeRel_ID);
            myCommand.Parameters.AddWithValue("@CourseClassTypeRel_Course_Ref", relation.CourseClassTypeRel_Course_Ref);
            myCommand.Parameters.AddWithValue("@CourseClassTypeRel_ClassType_Ref", relation.CourseClassTypeRel_ClassType_Ref);
            myCommand.Parameters.AddWithValue("@CourseClassTypeRel_Salary", relation.CourseClassTypeRel_Salary);
            myCommand.Parameters.AddWithValue("@CourseClassTypeRel_SalaryPerSession", relation.CourseClassTypeRel_SalaryPerSession);
            myCommand.Parameters.AddWithValue("@CourseClassTypeRel_SessionCount", relation.CourseClassTypeRel_SessionCount);
            myCommand.Parameters.AddWithValue("@CourseClassTypeRel_Capacity", relation.CourseClassTypeRel_Capacity);
            myCommand.Parameters.AddWithValue("@CourseClassTypeRel_MinCapacity", relation.CourseClassTypeRel_MinCapacity);
            myCommand.Parameters.AddWithValue("@CourseClassTypeRel_MinSessionCount", relation.CourseClassTypeRel_MinSessionCount);
            myCommand.Parameters.AddWithValue("@CourseClassTypeRel_MaxSessionCount", relation.CourseClassTypeRel_MaxSessionCount);
            myCommand.Parameters.AddWithValue("@CourseClassTypeRel_Multiply", relation.CourseClassTypeRel_Multiply);

            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// The object passed in gets its ID property set from the procedure's return value, so
        /// callers can use the new row's key right after the call.
        /// </summary>
        public static void InsertEdu_CourseClassTypeRel(ref Edu_CourseClassTypeRel relation)
        {
            SqlConnection myConnection = new SqlConnection(
            System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("InsertEdu_CourseClassTypeRel", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            // A null branch reference is sent as DBNull.Value so the procedure receives SQL NULL;
            // the cast to object lets the two sides of ?? share one type.
            myCommand.Parameters.AddWithValue("@CourseClassTypeRel_Branch_Ref", (object)relation.CourseClassTypeRel_Branch_Ref ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@CourseClassTypeRel_Course_Ref", relation.CourseClassTypeRel_Course_Ref);
            myCommand.Parameters.AddWithValue("@CourseClassTypeRel_ClassType_Ref", relation.CourseClassTypeRel_ClassType_Ref);
            myCommand.Parameters.AddWithValue("@CourseClassTypeRel_Salary", relation.CourseClassTypeRel_Salary);
            myCommand.Parameters.AddWithValue("@CourseClassTypeRel_SalaryPerSession", relation.CourseClassTypeRel_SalaryPerSession);
            myCommand.Parameters.AddWithValue("@CourseClassTypeRel_SessionCount", relation.CourseClassTypeRel_SessionCount);
            myCommand.Parameters.AddWithValue("@CourseClassTypeRel_Capacity", relation.CourseClassTypeRel_Capacity);
            myCommand.Parameters.AddWithValue("@CourseClassTypeRel_MinCapacity", relation.CourseClassTypeRel_MinCapacity);
            myCommand.Parameters.AddWithValue("@CourseClassTypeRel_MinSessionCount", relation.CourseClassTypeRel_MinSessionCount);
            myCommand.Parameters.AddWithValue("@CourseClassTypeRel_MaxSessionCount", relation.CourseClassTypeRel_MaxSessionCount);
            myCommand.Parameters.AddWithValue("@CourseClassTypeRel_Multiply", relation.CourseClassTypeRel_Multiply);

            // The new row's ID comes back through the procedure's RETURN value, not from a result
            // set or an output parameter.
            SqlParameter parReturn = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            parReturn.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(parReturn);

            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // Read after ExecuteNonQuery, since the return parameter is filled only once the
            // command has run; Convert.ToInt64 widens the returned integer to the long ID, for
            // example a return of 42 sets the ID to 42L.
            relation.CourseClassTypeRel_ID = Convert.ToInt64(parReturn.Value);
            myConnection.Close();
        }
    }
}
