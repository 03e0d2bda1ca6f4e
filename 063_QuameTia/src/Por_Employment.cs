/*
 * Holds one employment application record and moves it to and from SQL Server through stored
 * procedures that share their names with the static methods. Every method builds its own
 * SqlConnection from the DefaultConnection connection string, opens it just before executing and
 * closes it afterwards, so calls share no connection or other state. Insert sends every stored
 * column but the key and writes the procedure's return value back as the new Employment_ID. The
 * two Update methods each change only one flag. Listing is paged by the procedure, and a separate
 * count call takes the same company, branch and type filters so a caller can size its pager.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    public class Por_Employment
    {
        /// <summary>
        /// Zero on a new object until InsertPor_Employment writes back the procedure's return
        /// value. Delete, both Update methods and SelectPor_Employment find the row by this key.
        /// </summary>
        public long Employment_ID { get; set; }

        public long Employment_Company_Ref { get; set; }

        /// <summary>
        /// Nullable, so when the column is DBNull the select methods return null here rather than
        /// 0.
        /// </summary>
        public long? Employment_Branch_Ref { get; set; }

        public long? Employment_Country_Ref { get; set; }

        public string Employment_NCode { get; set; }

        public string Employment_FName { get; set; }

        public string Employment_LName { get; set; }

        public DateTime? Employment_BirthDate { get; set; }

        public string Employment_BirthLocation { get; set; }

        /// <summary>
        /// Read with Convert.ToInt32 and left at 0 when the column is DBNull, so 0 is also what a
        /// missing value looks like.
        /// </summary>
        public int Employment_Sex { get; set; }

        public string Employment_Email { get; set; }

        public long? Employment_Diploma_Ref { get; set; }

        public string Employment_Phone { get; set; }

        public string Employment_Mobile { get; set; }

        public bool Employment_Single { get; set; }

        public string Employment_Degree { get; set; }

        public string Employment_Tendency { get; set; }

        public string Employment_Description { get; set; }

        public string Employment_ResumePath { get; set; }

        public string Employment_Courses { get; set; }

        /// <summary>
        /// Held as int here, but the count and list filters take a byte?, so a caller filtering by
        /// a stored value must cast it down to byte.
        /// </summary>
        public int Employment_Type { get; set; }

        /// <summary>
        /// Not nullable: when the column comes back as DBNull the select methods leave it at
        /// DateTime.MinValue.
        /// </summary>
        public DateTime Employment_Date { get; set; }

        public string Employment_Address { get; set; }

        /// <summary>
        /// Changed on its own through UpdatePor_Employment_Read, which sends only this flag and the
        /// ID.
        /// </summary>
        public bool Employment_Read { get; set; }

        /// <summary>
        /// Changed on its own through UpdatePor_Employment_Confirmed, which sends only this flag
        /// and the ID.
        /// </summary>
        public bool Employment_Confirmed { get; set; }

        //Join
        public string Diploma_Name { get; set; }


        /// <summary>
        /// Returns the count that ExecuteNonQuery reports for the procedure, so 0 means no row had
        /// that ID. ADO.NET reports -1 instead if the procedure switches row counts off with SET
        /// NOCOUNT ON.
        /// </summary>
        public static int DeletePor_Employment(long Employment_ID)
        {
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeletePor_Employment", sqlConnection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Employment_ID", Employment_ID);

            // The connection is opened only after the command is fully built, so it is held just
            // for the one statement.
            sqlConnection.Open();
            int rowAffected = cmd.ExecuteNonQuery();

            sqlConnection.Close();
            return rowAffected;
        }

        /// <summary>
        /// Sends every property except Employment_ID and Diploma_Name. It then copies the
        /// procedure's return value into employment.Employment_ID, so after the call the caller's
        /// object carries its new key.
        /// </summary>
        public static void InsertPor_Employment(ref Por_Employment employment)
        {
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertPor_Employment", sqlConnection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Employment_Company_Ref", employment.Employment_Company_Ref);
            cmd.Parameters.AddWithValue("@Employment_Branch_Ref", employment.Employment_Branch_Ref);
            cmd.Parameters.AddWithValue("@Employment_Country_Ref", employment.Employment_Country_Ref);
            cmd.Parameters.AddWithValue("@Employment_NCode", employment.Employment_NCode);
            cmd.Parameters.AddWithValue("@Employment_FName", employment.Employment_FName);
            cmd.Parameters.AddWithValue("@Employment_LName", employment.Employment_LName);
            cmd.Parameters.AddWithValue("@Employment_BirthDate", employment.Employment_BirthDate);
            cmd.Parameters.AddWithValue("@Employment_BirthLocation", employment.Employment_BirthLocation);
            cmd.Parameters.AddWithValue("@Employment_Sex", employment.Employment_Sex);
            cmd.Parameters.AddWithValue("@Employment_Email", employment.Employment_Email);
            cmd.Parameters.AddWithValue("@Employment_Diploma_Ref", employment.Employment_Diploma_Ref);
            cmd.Parameters.AddWithValue("@Employment_Phone", employment.Employment_Phone);
            cmd.Parameters.AddWithValue("@Employment_Mobile", employment.Employment_Mobile);
            cmd.Parameters.AddWithValue("@Employment_Single", employment.Employment_Single);
            cmd.Parameters.AddWithValue("@Employment_Degree", employment.Employment_Degree);
            cmd.Parameters.AddWithValue("@Employment_Tendency", employment.Employment_Tendency);
            cmd.Parameters.AddWithValue("@Employment_Description", employment.Employment_Description);
            cmd.Parameters.AddWithValue("@Employment_ResumePath", employment.Employment_ResumePath);
            cmd.Parameters.AddWithValue("@Employment_Courses", employment.Employment_Courses);
            cmd.Parameters.AddWithValue("@Employment_Type", employment.Employment_Type);
            cmd.Parameters.AddWithValue("@Employment_Date", employment.Employment_Date);
            cmd.Parameters.AddWithValue("@Employment_Address", employment.Employment_Address);
            cmd.Parameters.AddWithValue("@Employment_Read", employment.Employment_Read);
            cmd.Parameters.AddWithValue("@Employment_Confirmed", employment.Employment_Confirmed);
            // The procedure's RETURN value comes back through this parameter and not through a
            // result set, so it can be read only after ExecuteNonQuery has finished.
            SqlParameter id = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            id.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(id);

            sqlConnection.Open();

            cmd.ExecuteNonQuery();
            // Convert.ToInt64 widens whatever numeric type the provider hands back; for example, a
            // returned 42 becomes Employment_ID = 42.
            employment.Employment_ID = Convert.ToInt64(id.Value);

            sqlConnection.Close();
        }

        /// <summary>
        /// Reads only Employment_ID and Employment_Confirmed from the argument and ignores every
        /// other property, so an object with just those two set is enough.
        /// </summary>
        public static void UpdatePor_Employment_Confirmed(Por_Employment employment)
        {
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdatePor_Employment_Confirmed", sqlConnection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Employment_ID", employment.Employment_ID);
            cmd.Parameters.AddWithValue("@Employment_Confirmed", employment.Employment_Confirmed);
            sqlConnection.Open();

            cmd.ExecuteNonQuery();

            sqlConnection.Close();
        }

        /// <summary>
        /// Same shape as the confirmed update: only the ID and Employment_Read are sent, and
        /// nothing else on the object is touched.
        /// </summary>
        public static void UpdatePor_Employment_Read(Por_Employment employment)
        {
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdatePor_Employment_Read", sqlConnection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Employment_ID", employment.Employment_ID);
            cmd.Parameters.AddWithValue("@Employment_Read", employment.Employment_Read);
            sqlConnection.Open();

            cmd.ExecuteNonQuery();

            sqlConnection.Close();
        }

        /// <summary>
        /// Pairs with SelectAllPor_Employment: called with the same three filters, it gives the
        /// total needed for page counts. For example, 45 matching rows at a RowCount of 20 make
        /// three pages.
        /// </summary>
        public static int SelectAllPor_EmploymentCount(
            long Employment_Company_Ref, long? Employment_Branch_Ref = null, byte? Employment_Type = null)
        {
            int count = 0;
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllPor_EmploymentCount", sqlConnection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Employment_Company_Ref", Employment_Company_Ref);
            // A null filter is not sent at all rather than sent as NULL, so for branch and type
            // the procedure falls back on its own handling of an absent argument.
            if (Employment_Branch_Ref != null) { cmd.Parameters.AddWithValue("@Employment_Branch_Ref", Employment_Branch_Ref); };
            if (Employment_Type != null) { cmd.Parameters.AddWithValue("@Employment_Type", Employment_Type); };
            sqlConnection.Open();

            SqlDataReader dr = cmd.ExecuteReader();
            // Reads the first column of the first row. If the procedure returns no row, count
            // stays 0.
            if (dr.Read())
                count = Convert.ToInt32(dr[0]);
            dr.Close();
            sqlConnection.Close();

            return count;
        }

        /// <summary>
        /// PageNo and RowCount go straight to the procedure, which does the paging. Whether the
        /// first page is 0 or 1 is decided there, not here.
        /// </summary>
        public static List<Por_Employment> SelectAllPor_Employment(int PageNo, int RowCount,
            long Employment_Company_Ref, long? Employment_Branch_Ref = null, byte? Employment_Type = null)
        {
            List<Por_Employment> myList = new List<Por_Employment>();

            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllPor_Employment", sqlConnection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Employment_Company_Ref", Employment_Company_Ref);
            if (Employment_Branch_Ref != null) { cmd.Parameters.AddWithValue("@Employment_Branch_Ref", Employment_Branch_Ref); };
            if (Employment_Type != null) { cmd.Parameters.AddWithValue("@Employment_Type", Employment_Type); };
            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);
            sqlConnection.Open();

            SqlDataReader dr = cmd.ExecuteReader();
            // Each row becomes a new object in the order the procedure returns the rows; an empty
            // result gives an empty list, not null.
            while (dr.Read())
            {
                // Columns are looked up by name, so the result set must contain every column read
                // below, including the joined Diploma_Name. A missing column makes the indexer
                // throw IndexOutOfRangeException.
                Por_Employment tempObject = new Por_Employment();
                // Each column is tested against DBNull first, so a null column leaves the property
                // at its default: null for strings and nullable references, 0 for Sex and Type,
                // false for the flags.
                if (dr["Employment_BirthDate"] != System.DBNull.Value) { tempObject.Employment_BirthDate = Convert.ToDateTime(dr["Employment_BirthDate"]); };
                if (dr["Employment_Sex"] != System.DBNull.Value) { tempObject.Employment_Sex = Convert.ToInt32(dr["Employment_Sex"]); };
                if (dr["Employment_Type"] != System.DBNull.Value) { tempObject.Employment_Type = Convert.ToInt32(dr["Employment_Type"]); };
                if (dr["Employment_Date"] != System.DBNull.Value) { tempObject.Employment_Date = Convert.ToDateTime(dr["Employment_Date"]); };
                if (dr["Employment_Single"] != System.DBNull.Value) { tempObject.Employment_Single = Convert.ToBoolean(dr["Employment_Single"]); };
                if (dr["Employment_Read"] != System.DBNull.Value) { tempObject.Employment_Read = Convert.ToBoolean(dr["Employment_Read"]); };
                if (dr["Employment_Confirmed"] != System.DBNull.Value) { tempObject.Employment_Confirmed = Convert.ToBoolean(dr["Employment_Confirmed"]); };
                if (dr["Employment_ID"] != System.DBNull.Value) { tempObject.Employment_ID = Convert.ToInt64(dr["Employment_ID"]); };
                if (dr["Employment_Company_Ref"] != System.DBNull.Value) { tempObject.Employment_Company_Ref = Convert.ToInt64(dr["Employment_Company_Ref"]); };
                if (dr["Employment_Branch_Ref"] != System.DBNull.Value) { tempObject.Employment_Branch_Ref = Convert.ToInt64(dr["Employment_Branch_Ref"]); };
                if (dr["Employment_Country_Ref"] != System.DBNull.Value) { tempObject.Employment_Country_Ref = Convert.ToInt64(dr["Employment_Country_Ref"]); };
                if (dr["Employment_Diploma_Ref"] != System.DBNull.Value) { tempObject.Employment_Diploma_Ref = Convert.ToInt64(dr["Employment_Diploma_Ref"]); };
                if (dr["Employment_NCode"] != System.DBNull.Value) { tempObject.Employment_NCode = Convert.ToString(dr["Employment_NCode"]); };
                if (dr["Employment_FName"] != System.DBNull.Value) { tempObject.Employment_FName = Convert.ToString(dr["Employment_FName"]); };
                if (dr["Employment_LName"] != System.DBNull.Value) { tempObject.Employment_LName = Convert.ToString(dr["Employment_LName"]); };
                if (dr["Employment_BirthLocation"] != System.DBNull.Value) { tempObject.Employment_BirthLocation = Convert.ToString(dr["Employment_BirthLocation"]); };
                if (dr["Employment_Email"] != System.DBNull.Value) { tempObject.Employment_Email = Convert.ToString(dr["Employment_Email"]); };
                if (dr["Employment_Phone"] != System.DBNull.Value) { tempObject.Employment_Phone = Convert.ToString(dr["Employment_Phone"]); };
                if (dr["Employment_Address"] != System.DBNull.Value) { tempObject.Employment_Address = Convert.ToString(dr["Employment_Address"]); };
                if (dr["Employment_Mobile"] != System.DBNull.Value) { tempObject.Employment_Mobile = Convert.ToString(dr["Employment_Mobile"]); };
                if (dr["Employment_Degree"] != System.DBNull.Value) { tempObject.Employment_Degree = Convert.ToString(dr["Employment_Degree"]); };
                if (dr["Employment_Tendency"] != System.DBNull.Value) { tempObject.Employment_Tendency = Convert.ToString(dr["Employment_Tendency"]); };
                if (dr["Employment_Description"] != System.DBNull.Value) { tempObject.Employment_Description = Convert.ToString(dr["Employment_Description"]); };
                if (dr["Employment_ResumePath"] != System.DBNull.Value) { tempObject.Employment_ResumePath = Convert.ToString(dr["Employment_ResumePath"]); };
                if (dr["Employment_Courses"] != System.DBNull.Value) { tempObject.Employment_Courses = Convert.ToString(dr["Employment_Courses"]); };
                // Only this list method fills Diploma_Name; SelectPor_Employment does not read it,
                // so there it stays null.
                if (dr["Diploma_Name"] != System.DBNull.Value) { tempObject.Diploma_Name = Convert.ToString(dr["Diploma_Name"]); };


                myList.Add(tempObject);
            }
            dr.Close();
            sqlConnection.Close();

            return myList;
        }

        /// <summary>
        /// When no row matches, this returns a new, empty Por_Employment rather than null, so a
        /// caller detects "not found" by Employment_ID still being 0.
        /// </summary>
        public static Por_Employment SelectPor_Employment(long Employment_ID)
        {
            Por_Employment myObject = new Por_Employment();
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectPor_Employment", sqlConnection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Employment_ID", Employment_ID);
            sqlConnection.Open();

            SqlDataReader dr = cmd.ExecuteReader();
            // Only the first row is read; any further rows from the procedure are ignored.
            if (dr.Read())
            {
                if (dr["Employment_BirthDate"] != System.DBNull.Value) { myObject.Employment_BirthDate = Convert.ToDateTime(dr["Employment_BirthDate"]); };
                if (dr["Employment_Sex"] != System.DBNull.Value) { myObject.Employment_Sex = Convert.ToInt32(dr["Employment_Sex"]); };
                if (dr["Employment_Type"] != System.DBNull.Value) { myObject.Employment_Type = Convert.ToInt32(dr["Employment_Type"]); };
                if (dr["Employment_Date"] != System.DBNull.Value) { myObject.Employment_Date = Convert.ToDateTime(dr["Employment_Date"]); };
                if (dr["Employment_Single"] != System.DBNull.Value) { myObject.Employment_Single = Convert.ToBoolean(dr["Employment_Single"]); };
                if (dr["Employment_Read"] != System.DBNull.Value) { myObject.Employment_Read = Convert.ToBoolean(dr["Employment_Read"]); };
                if (dr["Employment_Confirmed"] != System.DBNull.Value) { myObject.Employment_Confirmed = Convert.ToBoolean(dr["Employment_Confirmed"]); };
                if (dr["Employment_ID"] != System.DBNull.Value) { myObject.Employment_ID = Convert.ToInt64(dr["Employment_ID"]); };
                if (dr["Employment_Company_Ref"] != System.DBNull.Value) { myObject.Employment_Company_Ref = Convert.ToInt64(dr["Employment_Company_Ref"]); };
                if (dr["Employment_Branch_Ref"] != System.DBNull.Value) { myObject.Employment_Branch_Ref = Convert.ToInt64(dr["Employment_Branch_Ref"]); };
                if (dr["Employment_Country_Ref"] != System.DBNull.Value) { myObject.Employment_Country_Ref = Convert.ToInt64(dr["Employment_Country_Ref"]); };
                if (dr["Employment_Diploma_Ref"] != System.DBNull.Value) { myObject.Employment_Diploma_Ref = Convert.ToInt64(dr["Employment_Diploma_Ref"]); };
                if (dr["Employment_NCode"] != System.DBNull.Value) { myObject.Employment_NCode = Convert.ToString(dr["Employment_NCode"]); };
                if (dr["Employment_FName"] != System.DBNull.Value) { myObject.Employment_FName = Convert.ToString(dr["Employment_FName"]); };
                if (dr["Employment_LName"] != System.DBNull.Value) { myObject.Employment_LName = Convert.ToString(dr["Employment_LName"]); };
                if (dr["Employment_BirthLocation"] != System.DBNull.Value) { myObject.Employment_BirthLocation = Convert.ToString(dr["Employment_BirthLocation"]); };
                if (dr["Employment_Email"] != System.DBNull.Value) { myObject.Employment_Email = Convert.ToString(dr["Employment_Email"]); };
                if (dr["Employment_Phone"] != System.DBNull.Value) { myObject.Employment_Phone = Convert.ToString(dr["Employment_Phone"]); };
                if (dr["Employment_Address"] != System.DBNull.Value) { myObject.Employment_Address = Convert.ToString(dr["Employment_Address"]); };
                if (dr["Employment_Mobile"] != System.DBNull.Value) { myObject.Employment_Mobile = Convert.ToString(dr["Employment_Mobile"]); };
                if (dr["Employment_Degree"] != System.DBNull.Value) { myObject.Employment_Degree = Convert.ToString(dr["Employment_Degree"]); };
                if (dr["Employment_Tendency"] != System.DBNull.Value) { myObject.Employment_Tendency = Convert.ToString(dr["Employment_Tendency"]); };
                if (dr["Employment_Description"] != System.DBNull.Value) { myObject.Employment_Description = Convert.ToString(dr["Employment_Description"]); };
                if (dr["Employment_ResumePath"] != System.DBNull.Value) { myObject.Employment_ResumePath = Convert.ToString(dr["Employment_ResumePath"]); };
                if (dr["Employment_Courses"] != System.DBNull.Value) { myObject.Employment_Courses = Convert.ToString(dr["Employment_Courses"]); };
            }
            // The reader is closed before its connection. While a reader is open, its connection
            // cannot run another command.
            dr.Close();
            sqlConnection.Close();

            return myObject;
        }
    }
}
