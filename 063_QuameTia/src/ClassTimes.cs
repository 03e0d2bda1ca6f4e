/*
 * Reads the scheduled times of one class, with room name and number, from the SelectAllClassTimes
 * stored procedure in two forms. SelectAllClassTimes maps each row into a ClassTimes object and
 * turns null columns into property defaults. SelectAllClassTimesDT fills a DataTable with the same
 * procedure's raw columns and keeps DBNull values as they are. Both open their own connection from
 * DefaultConnection and send only the class reference.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    public class ClassTimes
    {
        public long ClassTime_ID { get; set; }
        public long ClassTime_Class_Ref { get; set; }
        public long ClassTime_Room_Ref { get; set; }
        /// <summary>
        /// Filled with Convert.ToByte, so a Day value outside 0 to 255 throws OverflowException,
        /// and a null column leaves 0.
        /// </summary>
        public byte ClassTime_Day { get; set; }
        /// <summary>
        /// Kept as text, with no parsing. A SQL time column such as 14:00:00 arrives as that
        /// string.
        /// </summary>
        public string ClassTime_BeginTime { get; set; }
        public string ClassTime_EndTime { get; set; }
        public string Room_Name { get; set; }
        public string Room_Number { get; set; }

        #region  procedure call

        /// <summary>
        /// Returns one object per row in reader order, or an empty list when the class has no rows.
        /// The columns read below must all exist in the result set.
        /// </summary>
        public static List<ClassTimes> SelectAllClassTimes(long ClassTime_Class_Ref)
        {
            List<ClassTimes> list = new List<ClassTimes>();
            SqlConnection sqlConnection_MyConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCommand_SelectCommand = new SqlCommand("SelectAllClassTimes", sqlConnection_MyConnection);
            sqlCommand_SelectCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand_SelectCommand.Parameters.AddWithValue("@ClassTime_Class_Ref", ClassTime_Class_Ref);
            sqlConnection_MyConnection.Open();
            SqlDataReader sqlDataReader = sqlCommand_SelectCommand.ExecuteReader();
            while (sqlDataReader.Read())
            {
                ClassTimes classTimes = new ClassTimes();
                if (sqlDataReader["ClassTime_Day"] != DBNull.Value)
                {
                    classTimes.ClassTime_Day = Convert.ToByte(sqlDataReader["ClassTime_Day"]);
                }
                if (sqlDataReader["ClassTime_ID"] != DBNull.Value)
                {
                    classTimes.ClassTime_ID = Convert.ToInt64(sqlDataReader["ClassTime_ID"]);
                }
                if (sqlDataReader["ClassTime_Class_Ref"] != DBNull.Value)
                {
                    classTimes.ClassTime_Class_Ref = Convert.ToInt64(sqlDataReader["ClassTime_Class_Ref"]);
                }
                if (sqlDataReader["ClassTime_Room_Ref"] != DBNull.Value)
                {
                    classTimes.ClassTime_Room_Ref = Convert.ToInt64(sqlDataReader["ClassTime_Room_Ref"]);
                }
                if (sqlDataReader["ClassTime_BeginTime"] != DBNull.Value)
                {
                    classTimes.ClassTime_BeginTime = Convert.ToString(sqlDataReader["ClassTime_BeginTime"]);
                }
                if (sqlDataReader["ClassTime_EndTime"] != DBNull.Value)
                {
                    classTimes.ClassTime_EndTime = Convert.ToString(sqlDataReader["ClassTime_EndTime"]);
                }
                if (sqlDataReader["Room_Name"] != DBNull.Value)
                {
                    classTimes.Room_Name = Convert.ToString(sqlDataReader["Room_Name"]);
                }
                if (sqlDataReader["Room_Number"] != DBNull.Value)
                {
                    classTimes.Room_Number = Convert.ToString(sqlDataReader["Room_Number"]);
                }

                // A new object is created for every row, so entries in the list are independent of
                // one another.
                list.Add(classTimes);
            }
            sqlDataReader.Close();
            sqlConnection_MyConnection.Close();
            return list;
        }

        /// <summary>
        /// Column names and types come straight from the result set. Null cells stay DBNull, unlike
        /// in the list version, and the table is named after the procedure.
        /// </summary>
        public static DataTable SelectAllClassTimesDT(long ClassTime_Class_Ref)
        {
            //configire on method that return DataTable
            DataTable dt = new DataTable("SelectAllClassTimes");
            SqlConnection sqlConnection_MyConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllClassTimes", sqlConnection_MyConnection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@ClassTime_Class_Ref", ClassTime_Class_Ref);
            // Fill opens and closes a closed connection by itself. Because the connection is
            // opened explicitly below, Fill leaves it open, and the Close call that follows is
            // needed.
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            sqlConnection_MyConnection.Open();
            // Adds one DataRow per result row to dt and creates the columns on first use, since
            // the table starts with none.
            da.Fill(dt);
            sqlConnection_MyConnection.Close();
            return dt;
        }

        #endregion
    }
}
