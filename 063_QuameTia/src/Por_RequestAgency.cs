/*
 * Stores agency requests per company and lists them in pages through SQL Server stored procedures.
 * Each static method opens its own connection from the "DefaultConnection" connection string, runs
 * one procedure and closes the connection once the call returns. Portal_InsertRequestAgency saves
 * a new request and writes the returned ID into the object. Separate methods then change the Read
 * or Confirmed flag by ID, and another removes a request by ID. A count method and a paged select
 * both filter on the company ref, and the select also fills City_Name from its result set.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections.Generic;

namespace QuameTia
{
    /// <summary>
    /// Each instance is one request row. The properties match parameter and column names, except
    /// City_Name, which only comes back from SelectAllPor_RequestAgency.
    /// </summary>
    public class Por_RequestAgency
    {
        /// <summary>
        /// Set by the insert from the procedure's return value or by the select, and used as the
        /// key by delete and by both flag updates.
        /// </summary>
        public long RequestAgency_ID { get; set; }
        public long RequestAgency_Company_Ref { get; set; }
        public string RequestAgency_NCode { get; set; }
        public string RequestAgency_FName { get; set; }
        public string RequestAgency_LName { get; set; }
        public string RequestAgency_Email { get; set; }
        public string RequestAgency_AgencyName { get; set; }
        public string RequestAgency_JobPosition { get; set; }
        public long RequestAgency_City_Ref { get; set; }
        public string RequestAgency_Phone { get; set; }
        public string RequestAgency_Mobile { get; set; }
        public string RequestAgency_Description { get; set; }
        public string RequestAgency_Address { get; set; }
        /// <summary>
        /// The insert sends whatever value the caller put here, so the caller chooses the request
        /// time.
        /// </summary>
        public DateTime RequestAgency_Date { get; set; }
        /// <summary>
        /// Read and Confirmed are not sent by the insert. They change only through
        /// UpdatePor_RequestAgency_Read and UpdatePor_RequestAgency_Confirmed, and a NULL column in
        /// the select leaves them false.
        /// </summary>
        public bool RequestAgency_Read { get; set; }
        public bool RequestAgency_Confirmed { get; set; }
        /// <summary>
        /// No procedure call sends this value. It is filled only from a City_Name column in the
        /// select's result.
        /// </summary>
        public string City_Name { get; set; }

        /// <summary>
        /// Returns the row count that ExecuteNonQuery reports for deleting the given ID.
        /// </summary>
        public static int DeletePor_RequestAgency(long RequestAgency_ID)
        {
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeletePor_RequestAgency", sqlConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@RequestAgency_ID", RequestAgency_ID);
            
            sqlConnection.Open();
            int num = myCommand.ExecuteNonQuery();
            sqlConnection.Close();

            return num;
        }
        
        /// <summary>
        /// Only RequestAgency_ID is written back. Since the type is a class, the change reaches the
        /// caller's object either way, but ref still requires an assignable variable.
        /// </summary>
        public static void Portal_InsertRequestAgency(ref Por_RequestAgency request)
        {
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("Portal_InsertRequestAgency", sqlConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@RequestAgency_Company_Ref", request.RequestAgency_Company_Ref);
            // String properties are bound as they are, without the DBNull mapping used for
            // nullable values elsewhere. A null string therefore becomes a null parameter Value,
            // which SqlClient treats as an omitted parameter, so the procedure's own default
            // applies if it has one.
            myCommand.Parameters.AddWithValue("@RequestAgency_NCode", request.RequestAgency_NCode);
            myCommand.Parameters.AddWithValue("@RequestAgency_FName", request.RequestAgency_FName);
            myCommand.Parameters.AddWithValue("@RequestAgency_LName", request.RequestAgency_LName);
            myCommand.Parameters.AddWithValue("@RequestAgency_Email", request.RequestAgency_Email);
            myCommand.Parameters.AddWithValue("@RequestAgency_AgencyName", request.RequestAgency_AgencyName);
            myCommand.Parameters.AddWithValue("@RequestAgency_JobPosition", request.RequestAgency_JobPosition);
            myCommand.Parameters.AddWithValue("@RequestAgency_City_Ref", request.RequestAgency_City_Ref);
            myCommand.Parameters.AddWithValue("@RequestAgency_Phone", request.RequestAgency_Phone);
            myCommand.Parameters.AddWithValue("@RequestAgency_Mobile", request.RequestAgency_Mobile);
            myCommand.Parameters.AddWithValue("@RequestAgency_Description", request.RequestAgency_Description);
            myCommand.Parameters.AddWithValue("@RequestAgency_Address", request.RequestAgency_Address);
            myCommand.Parameters.AddWithValue("@RequestAgency_Date", request.RequestAgency_Date);
            

            // The procedure's RETURN value is read after execution and becomes the new ID. For
            // example, a return of 15 sets request.RequestAgency_ID to 15.
            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnValue.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(returnValue);

            sqlConnection.Open();
            myCommand.ExecuteNonQuery();
            request.RequestAgency_ID = Convert.ToInt64(returnValue.Value);
            sqlConnection.Close();
        }

        /// <summary>
        /// Reads only RequestAgency_ID and RequestAgency_Confirmed from the object, so a caller can
        /// pass an object with just those two properties set.
        /// </summary>
        public static void UpdatePor_RequestAgency_Confirmed(Por_RequestAgency request)
        {
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdatePor_RequestAgency_Confirmed", sqlConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@RequestAgency_ID", request.RequestAgency_ID);
            myCommand.Parameters.AddWithValue("@RequestAgency_Confirmed", request.RequestAgency_Confirmed);

            sqlConnection.Open();
            myCommand.ExecuteNonQuery();
            sqlConnection.Close();
        }

        /// <summary>
        /// Like the Confirmed update, this reads only the ID and the Read flag from the object.
        /// </summary>
        public static void UpdatePor_RequestAgency_Read(Por_RequestAgency request)
        {
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdatePor_RequestAgency_Read", sqlConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@RequestAgency_ID", request.RequestAgency_ID);
            myCommand.Parameters.AddWithValue("@RequestAgency_Read", request.RequestAgency_Read);

            sqlConnection.Open();
            myCommand.ExecuteNonQuery();
            sqlConnection.Close();
        }

        /// <summary>
        /// Returns the first column of the first result row as an int, filtered by the same company
        /// ref as the paged select. If the procedure returns no row, Count stays 0. For example, a
        /// single row holding 37 gives 37.
        /// </summary>
        public static int SelectAllPor_RequestAgencyCount(long RequestAgency_Company_Ref)
        {
            int Count = 0;
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllPor_RequestAgencyCount", sqlConnection);
            myCommand.CommandType = CommandType.StoredProcedure;


            myCommand.Parameters.AddWithValue("@RequestAgency_Company_Ref", RequestAgency_Company_Ref);

            sqlConnection.Open();
            SqlDataReader reader = myCommand.ExecuteReader();
            if (reader.Read())
            {
                Count = Convert.ToInt32(reader[0]);
            }
            reader.Close();
            sqlConnection.Close();

            return Count;
        }

        /// <summary>
        /// PageNo and RowCount are passed through unchanged, so the procedure decides which slice
        /// of the company's requests comes back. This method maps every row it receives into a new
        /// object, in the order the rows arrive.
        /// </summary>
        public static List<Por_RequestAgency> SelectAllPor_RequestAgency(int PageNo, int RowCount, long RequestAgency_Company_Ref)
        {
            List<Por_RequestAgency> _List = new List<Por_RequestAgency>();
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllPor_RequestAgency", sqlConnection);
            myCommand.CommandType = CommandType.StoredProcedure;


            myCommand.Parameters.AddWithValue("@RequestAgency_Company_Ref", RequestAgency_Company_Ref);
            myCommand.Parameters.AddWithValue("@PageNo", PageNo);
            myCommand.Parameters.AddWithValue("@RowCount", RowCount);

            sqlConnection.Open();
            SqlDataReader reader = myCommand.ExecuteReader();
            while (reader.Read())
            {
                // A new object per row, so NULL columns leave that row's properties at their
                // defaults: null for strings, 0 for refs, false for flags and DateTime.MinValue
                // for the date.
                Por_RequestAgency request = new Por_RequestAgency();

                if (reader["RequestAgency_Date"] != DBNull.Value)
                {
                    request.RequestAgency_Date = Convert.ToDateTime(reader["RequestAgency_Date"]);
                }
                if (reader["RequestAgency_Read"] != DBNull.Value)
                {
                    request.RequestAgency_Read = Convert.ToBoolean(reader["RequestAgency_Read"]);
                }
                if (reader["RequestAgency_Confirmed"] != DBNull.Value)
                {
                    request.RequestAgency_Confirmed = Convert.ToBoolean(reader["RequestAgency_Confirmed"]);
                }
                if (reader["RequestAgency_ID"] != DBNull.Value)
                {
                    request.RequestAgency_ID = Convert.ToInt64(reader["RequestAgency_ID"]);
                }
                if (reader["RequestAgency_Company_Ref"] != DBNull.Value)
                {
                    request.RequestAgency_Company_Ref = Convert.ToInt64(reader["RequestAgency_Company_Ref"]);
                }
                if (reader["RequestAgency_City_Ref"] != DBNull.Value)
                {
                    request.RequestAgency_City_Ref = Convert.ToInt64(reader["RequestAgency_City_Ref"]);
                }
                if (reader["RequestAgency_NCode"] != DBNull.Value)
                {
                    request.RequestAgency_NCode = Convert.ToString(reader["RequestAgency_NCode"]); ;
                }
                if (reader["RequestAgency_FName"] != DBNull.Value)
                {
                    request.RequestAgency_FName = Convert.ToString(reader["RequestAgency_FName"]); ;
                }
                if (reader["RequestAgency_LName"] != DBNull.Value)
                {
                    request.RequestAgency_LName = Convert.ToString(reader["RequestAgency_LName"]); ;
                }
                if (reader["RequestAgency_Email"] != DBNull.Value)
                {
                    request.RequestAgency_Email = Convert.ToString(reader["RequestAgency_Email"]); ;
                }
                if (reader["RequestAgency_AgencyName"] != DBNull.Value)
                {
                    request.RequestAgency_AgencyName = Convert.ToString(reader["RequestAgency_AgencyName"]); ;
                }
                if (reader["RequestAgency_JobPosition"] != DBNull.Value)
                {
                    request.RequestAgency_JobPosition = Convert.ToString(reader["RequestAgency_JobPosition"]); ;
                }
                if (reader["RequestAgency_Phone"] != DBNull.Value)
                {
                    request.RequestAgency_Phone = Convert.ToString(reader["RequestAgency_Phone"]); ;
                }
                if (reader["RequestAgency_Mobile"] != DBNull.Value)
                {
                    request.RequestAgency_Mobile = Convert.ToString(reader["RequestAgency_Mobile"]); ;
                }
                if (reader["RequestAgency_Description"] != DBNull.Value)
                {
                    request.RequestAgency_Description = Convert.ToString(reader["RequestAgency_Description"]); ;
                }
                if (reader["RequestAgency_Address"] != DBNull.Value)
                {
                    request.RequestAgency_Address = Convert.ToString(reader["RequestAgency_Address"]); ;
                }
                // The result set must include a City_Name column, or the name lookup throws
                // IndexOutOfRangeException.
                if (reader["City_Name"] != DBNull.Value)
                {
                    request.City_Name = Convert.ToString(reader["City_Name"]); ;
                }
                _List.Add(request);
            }
            // The reader is closed first because it holds the connection open.
            reader.Close();
            sqlConnection.Close();

            // If the company has no requests on the requested page, the method returns an empty
            // list, not null.
            return _List;
        }

    }
}
