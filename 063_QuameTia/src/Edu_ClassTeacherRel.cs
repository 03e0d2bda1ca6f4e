/*
 * Keeps links between a class and its teachers in SQL Server, with one stored procedure per
 * method; each link has a payment amount, an integer payment type and a main-teacher flag. Each
 * static method opens a fresh connection from the DefaultConnection string, runs its procedure and
 * closes the connection afterwards. Insert fills the ID that the select, update, delete,
 * main-teacher and can-delete methods take as their only key. SetClassMainTeacher and
 * CanDeleteClassTeacher leave their rules to the database and only pass back a row count or a text
 * result.
 */
namespace QuameTia
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Configuration;

    public class Edu_ClassTeacherRel
    {
        #region Properties

        /// <summary>
        /// Zero on a new object until InsertEdu_ClassTeacherRel sets it from the procedure's return
        /// value.
        /// </summary>
        public long ClassTeacherRel_ID { get; set; }

        public long ClassTeacherRel_Class_Ref { get; set; }

        public long ClassTeacherRel_Teacher_Ref { get; set; }

        public decimal ClassTeacherRel_Payment { get; set; }

        /// <summary>
        /// A plain int whose meaning is held in the database; it is sent and read back without any
        /// range check here.
        /// </summary>
        public int ClassTeacherRel_PaymentType { get; set; }

        /// <summary>
        /// Sent on insert and update; SetClassMainTeacher offers a separate route to the same
        /// concern, keyed only by ID.
        /// </summary>
        public bool ClassTeacherRel_MainTeacher { get; set; }
        #endregion


        #region Methods

        /// <summary>
        /// Returns the count that ExecuteNonQuery reports. That count depends on what the procedure
        /// changes and is -1 when it suppresses row counts.
        /// </summary>
        public static int DeleteEdu_ClassTeacherRel(long ClassTeacherRel_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeleteEdu_ClassTeacherRel", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@ClassTeacherRel_ID", ClassTeacherRel_ID);

            myConnection.Open();
            int NumberOfRows;
            NumberOfRows = myCommand.ExecuteNonQuery();
            myConnection.Close();

            return NumberOfRows;

        }

        /// <summary>
        /// Sends all fields except the ID and writes the procedure's return value into the passed
        /// object. For example, a return of 9 sets ClassTeacherRel_ID to 9.
        /// </summary>
        public static void InsertEdu_ClassTeacherRel(ref Edu_ClassTeacherRel classTeacher)
        {

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("InsertEdu_ClassTeacherRel", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;


            myCommand.Parameters.AddWithValue("@ClassTeacherRel_Class_Ref", classTeacher.ClassTeacherRel_Class_Ref);
            myCommand.Parameters.AddWithValue("@ClassTeacherRel_Teacher_Ref", classTeacher.ClassTeacherRel_Teacher_Ref);
            myCommand.Parameters.AddWithValue("@ClassTeacherRel_Payment", classTeacher.ClassTeacherRel_Payment);
            myCommand.Parameters.AddWithValue("@ClassTeacherRel_PaymentType", classTeacher.ClassTeacherRel_PaymentType);
            myCommand.Parameters.AddWithValue("@ClassTeacherRel_MainTeacher", classTeacher.ClassTeacherRel_MainTeacher);
            
            SqlParameter NewIdParam = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            NewIdParam.Direction = ParameterDirection.ReturnValue;

            myCommand.Parameters.Add(NewIdParam);

            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // The return parameter holds its value only after execution, so this assignment must
            // follow ExecuteNonQuery.
            classTeacher.ClassTeacherRel_ID = Convert.ToInt64(NewIdParam.Value);
            myConnection.Close();
        }

        /// <summary>
        /// Reads at most one row. With no match, the returned object keeps its defaults, such as ID
        /// 0, PaymentType 0 and a false main-teacher flag.
        /// </summary>
        public static Edu_ClassTeacherRel SelectEdu_ClassTeacherRel(long ClassTeacherRel_ID)
        {
            Edu_ClassTeacherRel classTeacher = new Edu_ClassTeacherRel();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("SelectEdu_ClassTeacherRel", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@ClassTeacherRel_ID", ClassTeacherRel_ID);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                // Each column is copied only if it is not DBNull. A NULL payment leaves the
                // decimal at 0 while the other fields are still set.
                if (myReader["ClassTeacherRel_PaymentType"] != DBNull.Value)
                {
                    classTeacher.ClassTeacherRel_PaymentType = Convert.ToInt32(myReader["ClassTeacherRel_PaymentType"]);
                }
                if (myReader["ClassTeacherRel_Payment"] != DBNull.Value)
                {
                    classTeacher.ClassTeacherRel_Payment = Convert.ToDecimal(myReader["ClassTeacherRel_Payment"]);
                }
                if (myReader["ClassTeacherRel_MainTeacher"] != DBNull.Value)
                {
                    classTeacher.ClassTeacherRel_MainTeacher = Convert.ToBoolean(myReader["ClassTeacherRel_MainTeacher"]);
                }
                if (myReader["ClassTeacherRel_ID"] != DBNull.Value)
                {
                    classTeacher.ClassTeacherRel_ID = Convert.ToInt64(myReader["ClassTeacherRel_ID"]);
                }
                if (myReader["ClassTeacherRel_Class_Ref"] != DBNull.Value)
                {
                    classTeacher.ClassTeacherRel_Class_Ref = Convert.ToInt64(myReader["ClassTeacherRel_Class_Ref"]);
                }
                if (myReader["ClassTeacherRel_Teacher_Ref"] != DBNull.Value)
                {
                    classTeacher.ClassTeacherRel_Teacher_Ref = Convert.ToInt64(myReader["ClassTeacherRel_Teacher_Ref"]);
                }
            }
            myReader.Close();
            myConnection.Close();


            return classTeacher;


        }
        /// <summary>
        /// Keyed by ID, and only the payment, payment type and main-teacher flag are sent, so class
        /// and teacher references on the object are not updated.
        /// </summary>
        public static void UpdateEdu_ClassTeacherRel(Edu_ClassTeacherRel classTeacher)
        {

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("UpdateEdu_ClassTeacherRel", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;


            myCommand.Parameters.AddWithValue("@ClassTeacherRel_ID", classTeacher.ClassTeacherRel_ID);
            myCommand.Parameters.AddWithValue("@ClassTeacherRel_Payment", classTeacher.ClassTeacherRel_Payment);
            myCommand.Parameters.AddWithValue("@ClassTeacherRel_PaymentType", classTeacher.ClassTeacherRel_PaymentType);
            myCommand.Parameters.AddWithValue("@ClassTeacherRel_MainTeacher", classTeacher.ClassTeacherRel_MainTeacher);
            

            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();

        }
        /// <summary>
        /// Sends only the link ID. How other teachers of the same class are affected is left to the
        /// procedure, and the returned count covers every row it reports.
        /// </summary>
        public static int SetClassMainTeacher(long ClassTeacherRel_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SetClassMainTeacher", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@ClassTeacherRel_ID", ClassTeacherRel_ID);
            
            myConnection.Open();
            int NumberOfRows;
            NumberOfRows = myCommand.ExecuteNonQuery();
            myConnection.Close();

            return NumberOfRows;
        }


        /// <summary>
        /// Returns column zero of the first row as text, or an empty string when the procedure
        /// returns no row.
        /// </summary>
        public static string CanDeleteClassTeacher(long ClassTeacherRel_ID)
        {
            String message = "";

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("CanDeleteClassTeacher", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;


            myCommand.Parameters.AddWithValue("@ClassTeacherRel_ID", ClassTeacherRel_ID);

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
