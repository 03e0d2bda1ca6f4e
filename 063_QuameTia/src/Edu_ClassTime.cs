/*
 * Saves class time slots through stored procedures on the DefaultConnection database; each slot
 * has a class and room reference, a day byte, and begin and end times kept as strings. Every
 * method opens its own connection, runs one procedure and closes it. Insert writes the generated
 * ID back for later updates and deletes. CheckClassTimeConflict returns the class references of
 * the rows its procedure reports.
 */
namespace QuameTia
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Collections.Generic;
    using System.Configuration;

    public class Edu_ClassTime
    {
        #region Properties

        public long ClassTime_ID { get; set; }

        public long ClassTime_Class_Ref { get; set; }

        public long ClassTime_Room_Ref { get; set; }

        public byte ClassTime_Day { get; set; }

        /// <summary>
        /// Passed to the procedure as text exactly as stored; no parsing or format check happens
        /// here. A null value leaves the parameter without a value, which SQL Server reports as not
        /// supplied.
        /// </summary>
        public string ClassTime_BeginTime { get; set; }

        public string ClassTime_EndTime { get; set; }
        #endregion


        #region Methods

        /// <summary>
        /// Returns the row count that ExecuteNonQuery reports for the delete procedure.
        /// </summary>
        public static int DeleteEdu_ClassTime(long ClassTime_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeleteEdu_ClassTime", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@ClassTime_ID", ClassTime_ID);

            myConnection.Open();
            int NumberOfRows;
            NumberOfRows = myCommand.ExecuteNonQuery();
            myConnection.Close();


            return NumberOfRows;

        }

        /// <summary>
        /// Sends the class, room, day and both times, then stores the procedure's return value as
        /// the ID. For example, a return of 40 sets ClassTime_ID to 40.
        /// </summary>
        public static void InsertEdu_ClassTime(ref Edu_ClassTime classTime)
        {

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("InsertEdu_ClassTime", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;



            myCommand.Parameters.AddWithValue("@ClassTime_Class_Ref", classTime.ClassTime_Class_Ref);
            myCommand.Parameters.AddWithValue("@ClassTime_Room_Ref", classTime.ClassTime_Room_Ref);
            myCommand.Parameters.AddWithValue("@ClassTime_Day", classTime.ClassTime_Day);
            myCommand.Parameters.AddWithValue("@ClassTime_BeginTime", classTime.ClassTime_BeginTime);
            myCommand.Parameters.AddWithValue("@ClassTime_EndTime", classTime.ClassTime_EndTime);
            
            SqlParameter NewIdParam = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            NewIdParam.Direction = ParameterDirection.ReturnValue;

            myCommand.Parameters.Add(NewIdParam);

            myConnection.Open();
            myCommand.ExecuteNonQuery();
            classTime.ClassTime_ID = Convert.ToInt64(NewIdParam.Value);
            myConnection.Close();
        }
        /// <summary>
        /// Keyed by ID. Room, day and times are sent but the class reference is not, so the slot
        /// stays with its class.
        /// </summary>
        public static void UpdateEdu_ClassTime(Edu_ClassTime classTime)
        {

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("UpdateEdu_ClassTime", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;


            myCommand.Parameters.AddWithValue("@ClassTime_ID", classTime.ClassTime_ID);
            myCommand.Parameters.AddWithValue("@ClassTime_Room_Ref", classTime.ClassTime_Room_Ref);
            myCommand.Parameters.AddWithValue("@ClassTime_Day", classTime.ClassTime_Day);
            myCommand.Parameters.AddWithValue("@ClassTime_BeginTime", classTime.ClassTime_BeginTime);
            myCommand.Parameters.AddWithValue("@ClassTime_EndTime", classTime.ClassTime_EndTime);
            

            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();

        }

        /// <summary>
        /// Returns one object per row the procedure yields, with only ClassTime_Class_Ref filled.
        /// For two returned rows, the list holds two objects whose ID, room, day and times stay at
        /// their defaults.
        /// </summary>
        public static List<Edu_ClassTime> CheckClassTimeConflict(long ClassTime_Class_Ref)
        {
            List<Edu_ClassTime> classTimeList = new List<Edu_ClassTime>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            
            SqlCommand myCommand = new SqlCommand("CheckClassTimeConflict", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@ClassTime_Class_Ref", ClassTime_Class_Ref);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();

            while (myReader.Read())
            {
                Edu_ClassTime classTime = new Edu_ClassTime();
                if (myReader["ClassTime_Class_Ref"] != DBNull.Value)
                {
                    classTime.ClassTime_Class_Ref = Convert.ToInt64(myReader["ClassTime_Class_Ref"]);
                }
                // The list stays empty, not null, when the procedure returns no rows.
                classTimeList.Add(classTime);
            }
            myReader.Close();
            myConnection.Close();

            return classTimeList;
        }
        #endregion

        
    }
}
