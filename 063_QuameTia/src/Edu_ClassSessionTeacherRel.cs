/*
 * Persists links between a class session and a teacher through SQL Server stored procedures, each
 * named after the method that calls it. The properties carry one link row: the session and teacher
 * references, main-teacher and substitute flags, and a payment amount. Every static method builds
 * its own connection from the DefaultConnection connection string, opens it, runs one procedure
 * and closes it, so no connection or state is shared between calls. Insert fills the ID that
 * Update, Delete, SetClassSessionMainTeacher and CanDeleteClassSessionTeacher take as their key.
 * The conflict check sends that ID together with both references.
 */
namespace QuameTia
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Configuration;

    public class Edu_ClassSessionTeacherRel
    {
        #region Properties

        /// <summary>
        /// Key assigned by the database; it stays zero on a new object until
        /// InsertEdu_ClassSessionTeacherRel writes the generated value back.
        /// </summary>
        public long ClassSessionTeacherRel_ID { get; set; }

        public long ClassSessionTeacherRel_ClassSessions_Ref { get; set; }

        public long ClassSessionTeacherRel_Teacher_Ref { get; set; }

        public bool ClassSessionTeacherRel_MainTeacher { get; set; }

        public bool ClassSessionTeacherRel_Substitute { get; set; }

        /// <summary>
        /// Sent as-is through AddWithValue, which infers the SQL type from the CLR decimal.
        /// </summary>
        public decimal ClassSessionTeacherRel_Payment { get; set; }
        #endregion


        #region Methods

        /// <summary>
        /// Returns the row count that ExecuteNonQuery reports for the procedure. That count depends
        /// on what the procedure changes, and ADO.NET reports -1 when the procedure suppresses row
        /// counts.
        /// </summary>
        public static int DeleteEdu_ClassSessionTeacherRel(long ClassSessionTeacherRel_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeleteEdu_ClassSessionTeacherRel", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@ClassSessionTeacherRel_ID", ClassSessionTeacherRel_ID);

            myConnection.Open();
            int NumberOfRows;
            NumberOfRows = myCommand.ExecuteNonQuery();
            myConnection.Close();


            return NumberOfRows;

        }

        /// <summary>
        /// Sends every field except the ID, then copies the procedure's return value into the
        /// passed object's ID. For example, a return of 57 leaves ClassSessionTeacherRel_ID at 57.
        /// </summary>
        public static void InsertEdu_ClassSessionTeacherRel(ref Edu_ClassSessionTeacherRel sessionTeacher)
        {

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("InsertEdu_ClassSessionTeacherRel", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;


            myCommand.Parameters.AddWithValue("@ClassSessionTeacherRel_ClassSessions_Ref", sessionTeacher.ClassSessionTeacherRel_ClassSessions_Ref);
            myCommand.Parameters.AddWithValue("@ClassSessionTeacherRel_Teacher_Ref", sessionTeacher.ClassSessionTeacherRel_Teacher_Ref);
            myCommand.Parameters.AddWithValue("@ClassSessionTeacherRel_MainTeacher", sessionTeacher.ClassSessionTeacherRel_MainTeacher);
            myCommand.Parameters.AddWithValue("@ClassSessionTeacherRel_Substitute", sessionTeacher.ClassSessionTeacherRel_Substitute);
            myCommand.Parameters.AddWithValue("@ClassSessionTeacherRel_Payment", sessionTeacher.ClassSessionTeacherRel_Payment);

            SqlParameter NewIdParam = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            NewIdParam.Direction = ParameterDirection.ReturnValue;

            myCommand.Parameters.Add(NewIdParam);

            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // The return-value parameter is filled only once the procedure has run, so this read
            // must follow ExecuteNonQuery.
            sessionTeacher.ClassSessionTeacherRel_ID = Convert.ToInt64(NewIdParam.Value);
            myConnection.Close();
        }
        /// <summary>
        /// Keyed by ID, and only the two flags and the payment are sent. Changes to the session or
        /// teacher reference on the object are not passed to the procedure.
        /// </summary>
        public static void UpdateEdu_ClassSessionTeacherRel(Edu_ClassSessionTeacherRel sessionTeacher)
        {

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("UpdateEdu_ClassSessionTeacherRel", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;


            myCommand.Parameters.AddWithValue("@ClassSessionTeacherRel_ID", sessionTeacher.ClassSessionTeacherRel_ID);
            myCommand.Parameters.AddWithValue("@ClassSessionTeacherRel_MainTeacher", sessionTeacher.ClassSessionTeacherRel_MainTeacher);
            myCommand.Parameters.AddWithValue("@ClassSessionTeacherRel_Substitute", sessionTeacher.ClassSessionTeacherRel_Substitute);
            myCommand.Parameters.AddWithValue("@ClassSessionTeacherRel_Payment", sessionTeacher.ClassSessionTeacherRel_Payment);
           


            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();

        }
        /// <summary>
        /// Passes only the link ID. Which other rows of the session the procedure changes is
        /// decided in the database, and the returned count covers every row it reports.
        /// </summary>
        public static int SetClassSessionMainTeacher(long ClassSessionTeacherRel_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SetClassSessionMainTeacher", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@ClassSessionTeacherRel_ID", ClassSessionTeacherRel_ID);
            
            myConnection.Open();
            int NumberOfRows;
            NumberOfRows = myCommand.ExecuteNonQuery();
            myConnection.Close();

            return NumberOfRows;
        }


        /// <summary>
        /// Returns the first column of the first row as text, or an empty string when the procedure
        /// yields no row. Any further rows and columns are ignored.
        /// </summary>
        public static string CanDeleteClassSessionTeacher(long ClassSessionTeacherRel_ID)
        {
            String message = "";

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("CanDeleteClassSessionTeacher", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;


            myCommand.Parameters.AddWithValue("@ClassSessionTeacherRel_ID", ClassSessionTeacherRel_ID);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();

            if (myReader.Read())
            {
                message = Convert.ToString(myReader[0]);
            }

            myReader.Close();
            myConnection.Close();


            return message;
        }


        /// <summary>
        /// Sends the ID with both references so the procedure can compare this link against other
        /// rows. The result is read the same way as in CanDeleteClassSessionTeacher: first column
        /// of the first row, or an empty string when there is no row.
        /// </summary>
        public static string ExistsClassSessionTeacherConflict(Edu_ClassSessionTeacherRel sessionTeacher)
        {
            String message = "";

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("ExistsClassSessionTeacherConflict", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;


            myCommand.Parameters.AddWithValue("@ClassSessionTeacherRel_ID", sessionTeacher.ClassSessionTeacherRel_ID);
            myCommand.Parameters.AddWithValue("@ClassSessionTeacherRel_Teacher_Ref", sessionTeacher.ClassSessionTeacherRel_Teacher_Ref);
            myCommand.Parameters.AddWithValue("@ClassSessionTeacherRel_ClassSessions_Ref", sessionTeacher.ClassSessionTeacherRel_ClassSessions_Ref);
            

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();

            if (myReader.Read())
            {
                message = Convert.ToString(myReader[0]);
            }

            myReader.Close();
            myConnection.Close();


            return message;

        }

        #endregion


    }

}
