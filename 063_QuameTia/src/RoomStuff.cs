/*
 * Loads the items linked to one room by calling the stored procedure SelectAllRoomStuff through
 * the connection string named DefaultConnection. Each result row becomes one RoomStuff object that
 * holds both the item's own columns and the room-to-item link columns. A column that comes back as
 * DBNull is skipped, so its property keeps its default value. The static method opens its own
 * connection, reads every row into a list, closes the reader and then the connection, and returns
 * the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// One result row, flattened: the Stuff_ properties describe the item and the RoomStuffRel_
    /// properties describe its link to a room.
    /// </summary>
    public class RoomStuff
    {
        /// <summary>
        /// The nullable item properties stay null when the matching column is DBNull, so callers
        /// can tell "no value" from zero or false.
        /// </summary>
        public Nullable<long> Stuff_ID { get; set; }
        public Nullable<long> Stuff_StuffGroup_Ref { get; set; }
        public Nullable<long> Stuff_Parent_Ref { get; set; }
        public string Stuff_Code { get; set; }
        public string Stuff_Name { get; set; }
        public string Stuff_BarCode { get; set; }
        public string Stuff_Picture { get; set; }
        public Nullable<bool> Stuff_IsPublic { get; set; }
        public Nullable<decimal> Stuff_SaleAmount { get; set; }
        public Nullable<bool> Stuff_CheckStock { get; set; }
        public Nullable<bool> Stuff_Archive { get; set; }
        public string Stuff_Description { get; set; }
        /// <summary>
        /// These link keys are plain longs, so a DBNull column leaves them at 0 rather than null.
        /// </summary>
        public long RoomStuffRel_ID { get; set; }
        public long RoomStuffRel_Room_Ref { get; set; }
        public long RoomStuffRel_Stuff_Ref { get; set; }

        /// <summary>
        /// Builds a fresh list on each call and returns the rows in the order the procedure yields
        /// them.
        /// </summary>
        public static System.Collections.Generic.List<RoomStuff> SelectAllRoomStuff(long RoomStuffRel_Room_Ref)
        {
            // If the procedure returns no rows, the loop never runs and this empty list is
            // returned, never null.
            System.Collections.Generic.List<RoomStuff> RetList = new System.Collections.Generic.List<RoomStuff>();

            //Create the connection 
            SqlConnection oConn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            //Define the Command
            SqlCommand oCmd = new SqlCommand("SelectAllRoomStuff", oConn);

            //The command object is pointing to a Stored Procedure..
            oCmd.CommandType = CommandType.StoredProcedure;
            //Add the room reference as SPs Parameter
            oCmd.Parameters.AddWithValue("@RoomStuffRel_Room_Ref", RoomStuffRel_Room_Ref);

            //Load the data from the DB and Bind it to the SqlReader..
            oConn.Open();
            // Columns are read by name, so the procedure's result set must contain every column
            // named below.
            SqlDataReader oReader = oCmd.ExecuteReader();
            while (oReader.Read())
            {
                // A new object per row; any column skipped below keeps the type default on this
                // instance.
                RoomStuff RetItem = new RoomStuff();
                // Each DBNull test guards the Convert call that follows it, which would otherwise
                // fail or give a wrong value. For example, a NULL Stuff_SaleAmount leaves the
                // property null instead of 0.
                if (oReader["Stuff_SaleAmount"] != System.DBNull.Value)
                {
                    RetItem.Stuff_SaleAmount = Convert.ToDecimal(oReader["Stuff_SaleAmount"]);
                }
                if (oReader["Stuff_IsPublic"] != System.DBNull.Value)
                {
                    RetItem.Stuff_IsPublic = Convert.ToBoolean(oReader["Stuff_IsPublic"]);
                }
                if (oReader["Stuff_CheckStock"] != System.DBNull.Value)
                {
                    RetItem.Stuff_CheckStock = Convert.ToBoolean(oReader["Stuff_CheckStock"]);
                }
                if (oReader["Stuff_Archive"] != System.DBNull.Value)
                {
                    RetItem.Stuff_Archive = Convert.ToBoolean(oReader["Stuff_Archive"]);
                }


                if (oReader["Stuff_ID"] != System.DBNull.Value)
                {
                    RetItem.Stuff_ID = Convert.ToInt64(oReader["Stuff_ID"]);
                }
                if (oReader["Stuff_StuffGroup_Ref"] != System.DBNull.Value)
                {
                    RetItem.Stuff_StuffGroup_Ref = Convert.ToInt64(oReader["Stuff_StuffGroup_Ref"]);
                }
                if (oReader["Stuff_Parent_Ref"] != System.DBNull.Value)
                {
                    RetItem.Stuff_Parent_Ref = Convert.ToInt64(oReader["Stuff_Parent_Ref"]);
                }
                // When the column is DBNull these three keep 0, so 0 cannot be told apart from a
                // missing link.
                if (oReader["RoomStuffRel_ID"] != System.DBNull.Value)
                {
                    RetItem.RoomStuffRel_ID = Convert.ToInt64(oReader["RoomStuffRel_ID"]);
                }
                if (oReader["RoomStuffRel_Room_Ref"] != System.DBNull.Value)
                {
                    RetItem.RoomStuffRel_Room_Ref = Convert.ToInt64(oReader["RoomStuffRel_Room_Ref"]);
                }
                if (oReader["RoomStuffRel_Stuff_Ref"] != System.DBNull.Value)
                {
                    RetItem.RoomStuffRel_Stuff_Ref = Convert.ToInt64(oReader["RoomStuffRel_Stuff_Ref"]);
                }




                // String columns that are DBNull leave the property null, not an empty string.
                if (oReader["Stuff_Code"] != System.DBNull.Value)
                {
                    RetItem.Stuff_Code = Convert.ToString(oReader["Stuff_Code"]);
                }
                if (oReader["Stuff_Name"] != System.DBNull.Value)
                {
                    RetItem.Stuff_Name = Convert.ToString(oReader["Stuff_Name"]);
                }
                if (oReader["Stuff_BarCode"] != System.DBNull.Value)
                {
                    RetItem.Stuff_BarCode = Convert.ToString(oReader["Stuff_BarCode"]);
                }
                if (oReader["Stuff_Picture"] != System.DBNull.Value)
                {
                    RetItem.Stuff_Picture = Convert.ToString(oReader["Stuff_Picture"]);
                }
                if (oReader["Stuff_Description"] != System.DBNull.Value)
                {
                    RetItem.Stuff_Description = Convert.ToString(oReader["Stuff_Description"]);
                }
                // The list grows in read order, so a room with three linked items yields three
                // entries.
                RetList.Add(RetItem);
            }
            // The reader is closed before the connection it reads from.
            oReader.Close();

            //close the DB connection..
            oConn.Close();


            return RetList;
        }
    }
}
