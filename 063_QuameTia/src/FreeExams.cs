/*
 * Reads exam records from the database through stored procedures on the "DefaultConnection"
 * connection string and returns them as FreeExams objects or a DataTable. SelectAllFreeExams
 * returns the list for one branch, narrowed by optional filters. SelectFreeExams and
 * SelectFreeExamsDT both call the same single-record procedure, one mapping the row to an object
 * and the other returning the raw table. Each method opens and closes its own connection, so the
 * methods share no state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    /// <summary>
    /// Each property holds one result column. Value-type fields stay at their default of 0 when the
    /// column is DBNull, so 0 can mean either a stored zero or a missing value.
    /// </summary>
    public class FreeExams
    {
        public long FreeExam_ID { get; set; }
        public long FreeExam_Term_Ref { get; set; }
        public long FreeExam_Branch_Ref { get; set; }
        public long FreeExam_Department_Ref { get; set; }
        public long FreeExam_Exam_Ref { get; set; }
        public string FreeExam_Name { get; set; }
        public int FreeExam_Capacity { get; set; }
        /// <summary>
        /// These dates are nullable, so a DBNull date stays null instead of becoming
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? FreeExam_Date { get; set; }
        public string FreeExam_Time { get; set; }
        public DateTime? FreeExam_ResultDate { get; set; }
        public string FreeExam_ResultTime { get; set; }
        public string FreeExam_Address { get; set; }
        public decimal FreeExam_Price { get; set; }
        public int FreeExam_SessionCount { get; set; }
        public int FreeExam_SessionDuration { get; set; }
        /// <summary>
        /// Exam_Name and Term_Name are filled only from columns of the same names in the procedure
        /// results. The save-side methods of this class never write them.
        /// </summary>
        public string Exam_Name { get; set; }
        public string Term_Name { get; set; }
        /// <summary>
        /// Only SelectFreeExams reads this column, so objects returned by SelectAllFreeExams always
        /// have RegisteredCount 0.
        /// </summary>
        public int RegisteredCount { get; set; }




        public static List<FreeExams> SelectAllFreeExams(
                                                long FreeExam_Branch_Ref,
                                                long? FreeExam_Term_Ref = null,
                                                long? FreeExam_Department_Ref = null,
                                                long? FreeExam_Exam_Ref = null)
        {
            List<FreeExams> objlist = new List<FreeExams>();

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllFreeExams", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@FreeExam_Branch_Ref", FreeExam_Branch_Ref);

            // A null filter is left out of the parameter list instead of being sent as DBNull. The
            // procedure then uses its own default for that parameter, so its declared defaults
            // decide what an unfiltered call returns.
            if (FreeExam_Term_Ref != null)
            {
                myCommand.Parameters.AddWithValue("@FreeExam_Term_Ref", FreeExam_Term_Ref);
            }
            if (FreeExam_Department_Ref != null)
            {
                myCommand.Parameters.AddWithValue("@FreeExam_Department_Ref", FreeExam_Department_Ref);
            }
            if (FreeExam_Exam_Ref != null)
            {
                myCommand.Parameters.AddWithValue("@FreeExam_Exam_Ref", FreeExam_Exam_Ref);
            }

            // The connection is opened only after all parameters are added. It is opened here
            // because ExecuteReader needs an open connection.
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            while (myReader.Read())
            {
                FreeExams obj = new FreeExams();
                // Every column is tested for DBNull before conversion, because the Convert methods
                // throw on DBNull. Reading a column by name throws IndexOutOfRangeException if the
                // procedure stops returning that column, so any column renamed in the procedure
                // must be renamed here too.
                if (myReader["FreeExam_SessionCount"] != DBNull.Value) { obj.FreeExam_SessionCount = Convert.ToInt32(myReader["FreeExam_SessionCount"]); }
                if (myReader["FreeExam_SessionDuration"] != DBNull.Value) { obj.FreeExam_SessionDuration = Convert.ToInt32(myReader["FreeExam_SessionDuration"]); }
                if (myReader["FreeExam_Capacity"] != DBNull.Value) { obj.FreeExam_Capacity = Convert.ToInt32(myReader["FreeExam_Capacity"]); }
                if (myReader["FreeExam_Price"] != DBNull.Value) { obj.FreeExam_Price = Convert.ToDecimal(myReader["FreeExam_Price"]); }
                if (myReader["FreeExam_Date"] != DBNull.Value) { obj.FreeExam_Date = Convert.ToDateTime(myReader["FreeExam_Date"]); }
                if (myReader["FreeExam_ResultDate"] != DBNull.Value) { obj.FreeExam_ResultDate = Convert.ToDateTime(myReader["FreeExam_ResultDate"]); }
                if (myReader["FreeExam_ID"] != DBNull.Value) { obj.FreeExam_ID = Convert.ToInt64(myReader["FreeExam_ID"]); }
                if (myReader["FreeExam_Term_Ref"] != DBNull.Value) { obj.FreeExam_Term_Ref = Convert.ToInt64(myReader["FreeExam_Term_Ref"]); }
                if (myReader["FreeExam_Branch_Ref"] != DBNull.Value) { obj.FreeExam_Branch_Ref = Convert.ToInt64(myReader["FreeExam_Branch_Ref"]); }
                if (myReader["FreeExam_Department_Ref"] != DBNull.Value) { obj.FreeExam_Department_Ref = Convert.ToInt64(myReader["FreeExam_Department_Ref"]); }
                if (myReader["FreeExam_Exam_Ref"] != DBNull.Value) { obj.FreeExam_Exam_Ref = Convert.ToInt64(myReader["FreeExam_Exam_Ref"]); }
                if (myReader["FreeExam_Time"] != DBNull.Value) { obj.FreeExam_Time = Convert.ToString(myReader["FreeExam_Time"]); }
                if (myReader["FreeExam_ResultTime"] != DBNull.Value) { obj.FreeExam_ResultTime = Convert.ToString(myReader["FreeExam_ResultTime"]); }
                if (myReader["FreeExam_Name"] != DBNull.Value) { obj.FreeExam_Name = Convert.ToString(myReader["FreeExam_Name"]); }
                if (myReader["FreeExam_Address"] != DBNull.Value) { obj.FreeExam_Address = Convert.ToString(myReader["FreeExam_Address"]); }
                if (myReader["Exam_Name"] != DBNull.Value) { obj.Exam_Name = Convert.ToString(myReader["Exam_Name"]); }
                if (myReader["Term_Name"] != DBNull.Value) { obj.Term_Name = Convert.ToString(myReader["Term_Name"]); }
                // A new object is built for each row, so an empty result set yields an empty list,
                // never null.
                objlist.Add(obj);
            }
            // The reader is closed before the connection, so the reader is done with the
            // connection when the connection is closed.
            myReader.Close();
            myConnection.Close();

            return objlist;
        }

        /// <summary>
        /// The method always returns a new object, even when no row matches. In that case
        /// FreeExam_ID stays 0, so a caller can test for 0 to detect a missing record. If the
        /// procedure returns several rows, only the first is read.
        /// </summary>
        public static FreeExams SelectFreeExams(long FreeExam_ID)
        {
            FreeExams obj = new FreeExams();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectFreeExams", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@FreeExam_ID", FreeExam_ID);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // The code uses if instead of while because it reads a single record.
            if (myReader.Read())
            {
                if (myReader["FreeExam_SessionCount"] != DBNull.Value) { obj.FreeExam_SessionCount = Convert.ToInt32(myReader["FreeExam_SessionCount"]); }
                if (myReader["FreeExam_SessionDuration"] != DBNull.Value) { obj.FreeExam_SessionDuration = Convert.ToInt32(myReader["FreeExam_SessionDuration"]); }
                if (myReader["FreeExam_Capacity"] != DBNull.Value) { obj.FreeExam_Capacity = Convert.ToInt32(myReader["FreeExam_Capacity"]); }
                // The list method has no matching line for RegisteredCount. The SelectFreeExams
                // procedure must return this column, or the indexer throws.
                if (myReader["RegisteredCount"] != DBNull.Value) { obj.RegisteredCount = Convert.ToInt32(myReader["RegisteredCount"]); }
                if (myReader["FreeExam_Price"] != DBNull.Value) { obj.FreeExam_Price = Convert.ToDecimal(myReader["FreeExam_Price"]); }
                if (myReader["FreeExam_Date"] != DBNull.Value) { obj.FreeExam_Date = Convert.ToDateTime(myReader["FreeExam_Date"]); }
                if (myReader["FreeExam_ResultDate"] != DBNull.Value) { obj.FreeExam_ResultDate = Convert.ToDateTime(myReader["FreeExam_ResultDate"]); }
                if (myReader["FreeExam_ID"] != DBNull.Value) { obj.FreeExam_ID = Convert.ToInt64(myReader["FreeExam_ID"]); }
                if (myReader["FreeExam_Term_Ref"] != DBNull.Value) { obj.FreeExam_Term_Ref = Convert.ToInt64(myReader["FreeExam_Term_Ref"]); }
                if (myReader["FreeExam_Branch_Ref"] != DBNull.Value) { obj.FreeExam_Branch_Ref = Convert.ToInt64(myReader["FreeExam_Branch_Ref"]); }
                if (myReader["FreeExam_Department_Ref"] != DBNull.Value) { obj.FreeExam_Department_Ref = Convert.ToInt64(myReader["FreeExam_Department_Ref"]); }
                if (myReader["FreeExam_Exam_Ref"] != DBNull.Value) { obj.FreeExam_Exam_Ref = Convert.ToInt64(myReader["FreeExam_Exam_Ref"]); }
                if (myReader["FreeExam_Time"] != DBNull.Value) { obj.FreeExam_Time = Convert.ToString(myReader["FreeExam_Time"]); }
                if (myReader["FreeExam_ResultTime"] != DBNull.Value) { obj.FreeExam_ResultTime = Convert.ToString(myReader["FreeExam_ResultTime"]); }
                if (myReader["FreeExam_Name"] != DBNull.Value) { obj.FreeExam_Name = Convert.ToString(myReader["FreeExam_Name"]); }
                if (myReader["FreeExam_Address"] != DBNull.Value) { obj.FreeExam_Address = Convert.ToString(myReader["FreeExam_Address"]); }
                if (myReader["Exam_Name"] != DBNull.Value) { obj.Exam_Name = Convert.ToString(myReader["Exam_Name"]); }
                if (myReader["Term_Name"] != DBNull.Value) { obj.Term_Name = Convert.ToString(myReader["Term_Name"]); }
            }
            myReader.Close();
            myConnection.Close();
            return obj;
        }

        /// <summary>
        /// This method calls the same procedure as SelectFreeExams but returns every column and row
        /// just as the database gives them, in a DataTable named "SelectFreeExams". No DBNull
        /// handling is done, so callers see DBNull values directly.
        /// </summary>
        public static DataTable SelectFreeExamsDT(long FreeExam_ID)
        {
            DataTable objDT = new DataTable("SelectFreeExams");
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectFreeExams", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@FreeExam_ID", FreeExam_ID);

            SqlDataAdapter myAdapter = new SqlDataAdapter(myCommand);
            // SqlDataAdapter.Fill leaves the connection as it found it. Because the connection is
            // opened explicitly here, Fill does not close it, and the Close call after Fill is
            // what releases it.
            myConnection.Open();
            myAdapter.Fill(objDT);
            myConnection.Close();
            return objDT;
        }
    }
}
