/*
 * Reads and writes room records, each tied to a branch reference, through SQL Server stored
 * procedures. Every static method creates a connection from the DefaultConnection string, opens it
 * for one procedure call and closes it afterwards, so nothing is kept between calls. Insert copies
 * the generated ID into the caller's object from the procedure's return value. The list and
 * single-row selects rebuild objects field by field and skip NULL columns. CanDeleteRoom passes
 * back whatever text the check procedure produces.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;

namespace QuameTia
{
    public class Pub_Room
    {

        public long Room_ID
        {
            get;
            set;
        }

        /// <summary>
        /// Set only through InsertPub_Room, since UpdatePub_Room does not send it.
        /// SelectAllPub_Room uses it as its filter.
        /// </summary>
        public long Room_Branch_Ref
        {
            get;
            set;
        }

        public String Room_Name
        {
            get;
            set;
        }

        public String Room_Number
        {
            get;
            set;
        }

        /// <summary>
        /// Read with Convert.ToInt32, and a NULL capacity leaves it at 0.
        /// </summary>
        public Int32 Room_Capacity
        {
            get;
            set;
        }

        /// <summary>
        /// Sent on both insert and update. When the column is NULL it is read back as false.
        /// </summary>
        public Boolean Room_CheckConflict
        {
            get;
            set;
        }

        /// <summary>
        /// Returns ExecuteNonQuery's affected-row count, or -1 when the procedure turns row
        /// counting off.
        /// </summary>
        public static int DeletePub_Room(long Room_ID)
        {

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeletePub_Room", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Room_ID", Room_ID);

            myConnection.Open();
            int result = myCommand.ExecuteNonQuery();
            myConnection.Close();

            return result;
        }

        public static void InsertPub_Room(ref Pub_Room room)
        {

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertPub_Room", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Room_Branch_Ref", room.Room_Branch_Ref);
            myCommand.Parameters.AddWithValue("@Room_Name", room.Room_Name);
            myCommand.Parameters.AddWithValue("@Room_Number", room.Room_Number);
            myCommand.Parameters.AddWithValue("@Room_Capacity", room.Room_Capacity);
            myCommand.Parameters.AddWithValue("@Room_CheckConflict", room.Room_CheckConflict);

            // The procedure's RETURN value carries the new room ID, and Value is filled only once
            // ExecuteNonQuery has completed.
            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnValue.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(returnValue);

            myConnection.Open();
            myCommand.ExecuteNonQuery();

            // Writes the ID into the caller's object, so that object can be passed straight to
            // update or delete.
            room.Room_ID = Convert.ToInt64(returnValue.Value);
            myConnection.Close();
        }

        /// <summary>
        /// Sends the ID plus the name, number, capacity and conflict flag. The branch reference is
        /// not sent, so this call cannot move a room to another branch.
        /// </summary>
        public static void UpdatePub_Room(Pub_Room room)
        {

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdatePub_Room", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Room_ID", room.Room_ID);
            myCommand.Parameters.AddWithValue("@Room_Name", room.Room_Name);
            myCommand.Parameters.AddWithValue("@Room_Number", room.Room_Number);
            myCommand.Parameters.AddWithValue("@Room_Capacity", room.Room_Capacity);
            myCommand.Parameters.AddWithValue("@Room_CheckConflict", room.Room_CheckConflict);

            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Lists the rooms of one branch. The branch reference is always sent, and no optional
        /// filters exist.
        /// </summary>
        public static List<Pub_Room> SelectAllPub_Room(long Room_Branch_Ref)
        {

            List<Pub_Room> retLst = new List<Pub_Room>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllPub_Room", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Room_Branch_Ref", Room_Branch_Ref);


            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();

            while (myReader.Read())
            {
                // Each row gets a new object. A NULL column leaves its property at the default: 0
                // for IDs and capacity, false for the flag, null for name and number.
                Pub_Room room = new Pub_Room();

                if (myReader["Room_CheckConflict"] != DBNull.Value)
                    room.Room_CheckConflict = Convert.ToBoolean(myReader["Room_CheckConflict"]);
                if (myReader["Room_Capacity"] != DBNull.Value)
                    room.Room_Capacity = Convert.ToInt32(myReader["Room_Capacity"]);

                if (myReader["Room_ID"] != DBNull.Value)
                    room.Room_ID = Convert.ToInt64(myReader["Room_ID"]);
                if (myReader["Room_Branch_Ref"] != DBNull.Value)
                    room.Room_Branch_Ref = Convert.ToInt64(myReader["Room_Branch_Ref"]);

                if (myReader["Room_Name"] != DBNull.Value)
                    room.Room_Name = Convert.ToString(myReader["Room_Name"]);
                if (myReader["Room_Number"] != DBNull.Value)
                    room.Room_Number = Convert.ToString(myReader["Room_Number"]);

                retLst.Add(room);
            }
            myReader.Close();
            myConnection.Close();
            return retLst;
        }

        /// <summary>
        /// Returns a fresh object even when no row matches. In that case Room_ID and capacity are
        /// 0, name and number are null, and the flag is false. Only the first row returned is read.
        /// </summary>
        public static Pub_Room SelectPub_Room(long Room_ID)
        {

            Pub_Room room = new Pub_Room();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectPub_Room", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Room_ID", Room_ID);

            myConnection.Open();

            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                if (myReader["Room_CheckConflict"] != DBNull.Value)
                    room.Room_CheckConflict = Convert.ToBoolean(myReader["Room_CheckConflict"]);
                if (myReader["Room_Capacity"] != DBNull.Value)
                    room.Room_Capacity = Convert.ToInt32(myReader["Room_Capacity"]);

                if (myReader["Room_ID"] != DBNull.Value)
                    room.Room_ID = Convert.ToInt64(myReader["Room_ID"]);
                if (myReader["Room_Branch_Ref"] != DBNull.Value)
                    room.Room_Branch_Ref = Convert.ToInt64(myReader["Room_Branch_Ref"]);

                if (myReader["Room_Name"] != DBNull.Value)
                    room.Room_Name = Convert.ToString(myReader["Room_Name"]);
                if (myReader["Room_Number"] != DBNull.Value)
                    room.Room_Number = Convert.ToString(myReader["Room_Number"]);
            }
            myReader.Close();
            myConnection.Close();
            return room;
        }

        /// <summary>
        /// Returns the first column of the first row as text. An empty string results both when the
        /// procedure returns no row and when that column is NULL, since Convert.ToString turns
        /// DBNull into an empty string.
        /// </summary>
        public static String CanDeleteRoom(long Room_ID)
        {

            string retVal = "";

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("CanDeleteRoom", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Room_ID", Room_ID);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();

            if (myReader.Read())
            {
                retVal = Convert.ToString(myReader[0]);
            }
            myReader.Close();
            myConnection.Close();

            return retVal;
        }


    }
}
