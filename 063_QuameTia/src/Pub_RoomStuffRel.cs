/*
 * Records links between a room ID and a stuff ID through two SQL Server stored procedures, and
 * each link has its own ID. Each static method opens a connection from the DefaultConnection
 * string for a single call and closes it afterwards. InsertPub_RoomStuffRel creates a link and
 * copies its new ID into the caller's object, and DeletePub_RoomStuffRel removes a link by that
 * ID.
 */
using System;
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
    public class Pub_RoomStuffRel
    {

        public long RoomStuffRel_ID
        {
            get;
            set;
        }

        public long RoomStuffRel_Room_Ref
        {
            get;
            set;
        }

        public long RoomStuffRel_Stuff_Ref
        {
            get;
            set;
        }

        /// <summary>
        /// Deletes by the link's own ID, not by the room or stuff reference. Returns
        /// ExecuteNonQuery's row count, or -1 when row counting is off.
        /// </summary>
        public static int DeletePub_RoomStuffRel(long RoomStuffRel_ID)
        {

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeletePub_RoomStuffRel", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@RoomStuffRel_ID", RoomStuffRel_ID);

            myConnection.Open();
            int result = myCommand.ExecuteNonQuery();
            myConnection.Close();

            return result;
        }

        public static void InsertPub_RoomStuffRel(ref Pub_RoomStuffRel roomStuff)
        {

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertPub_RoomStuffRel", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@RoomStuffRel_Room_Ref", roomStuff.RoomStuffRel_Room_Ref);
            myCommand.Parameters.AddWithValue("@RoomStuffRel_Stuff_Ref", roomStuff.RoomStuffRel_Stuff_Ref);

            // The link ID comes back as the procedure's RETURN value and can be read only after
            // ExecuteNonQuery.
            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnValue.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(returnValue);

            myConnection.Open();
            myCommand.ExecuteNonQuery();

            // The caller's object now holds the link ID that DeletePub_RoomStuffRel expects.
            roomStuff.RoomStuffRel_ID = Convert.ToInt64(returnValue.Value);
            myConnection.Close();
        }

    }
}
