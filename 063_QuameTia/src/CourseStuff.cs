/*
 * Reads course-related stuff records from SQL Server stored procedures and turns each result row
 * into one flat CourseStuff object. Each of the three static methods opens its own connection from
 * the "DefaultConnection" connection string, runs one procedure, and copies every non-NULL column
 * into the matching property. The methods then close the reader and the connection and return the
 * result. The only state the calls share is that configuration entry. Every method reads every
 * column by name, so each procedure's result set must contain all of them, because the
 * SqlDataReader name indexer throws IndexOutOfRangeException for an unknown column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Configuration.Provider;
using System.Web;
using System.Web.Security;

namespace QuameTia
{
    /// <summary>
    /// One instance holds two records side by side: the Stuff_ properties come from a stuff row and
    /// the CourseStuffRel_ properties from the relation row that links it to a course. Any property
    /// whose column is NULL keeps its type default.
    /// </summary>
    public class CourseStuff
    {
        // Stuff
        public Decimal Stuff_SaleAmount { get; set; }
        /// <summary>
        /// Stays false when the column is NULL, so a false value does not show whether the database
        /// held false or NULL.
        /// </summary>
        public bool Stuff_IsPublic { get; set; }
        public bool Stuff_CheckStock { get; set; }
        public bool Stuff_Archive { get; set; }
        /// <summary>
        /// Stays 0 when the column is NULL.
        /// </summary>
        public Int64 Stuff_ID { get; set; }
        /// <summary>
        /// Nullable, so a NULL column leaves it null instead of 0, unlike Stuff_StuffGroup_Ref
        /// below.
        /// </summary>
        public Int64? Stuff_Branch_Ref { get; set; }
        public Int64 Stuff_StuffGroup_Ref { get; set; }
        /// <summary>
        /// Stays null when the column is NULL.
        /// </summary>
        public Int64? Stuff_Parent_Ref { get; set; }
        /// <summary>
        /// Every string property stays null when its column is NULL, so callers should not assume
        /// an empty string.
        /// </summary>
        public String Stuff_Code { get; set; }
        public String Stuff_Name { get; set; }
        public String Stuff_BarCode { get; set; }
        public String Stuff_Picture { get; set; }
        public String Stuff_Description { get; set; }


        // CourseStuffRel
        public Int64 CourseStuffRel_ID { get; set; }
        /// <summary>
        /// This is the value the list methods pass in as their course filter.
        /// </summary>
        public Int64 CourseStuffRel_Course_Ref { get; set; }
        public Int64 CourseStuffRel_Stuff_Ref { get; set; }
        /// <summary>
        /// Nullable like Stuff_Branch_Ref, so a relation with no branch reads back as null.
        /// </summary>
        public Int64? CourseStuffRel_Branch_Ref { get; set; }
        public Int64 CourseStuffRel_Company_Ref { get; set; }
        public Decimal CourseStuffRel_Price { get; set; }
        /// <summary>
        /// The mapping methods fill this with Convert.ToByte, so a stored value outside 0 to 255
        /// throws OverflowException instead of being truncated.
        /// </summary>
        public Byte CourseStuffRel_Type { get; set; }
        public bool CourseStuffRel_Force { get; set; }

        /// <summary>
        /// Returns every relation row the procedure gives for one course. The branch filter is
        /// optional: when it is null, the parameter is not sent at all rather than being sent as
        /// NULL, and the procedure's own handling of a missing parameter applies. An empty result
        /// gives an empty list, never null.
        /// </summary>
        public static List<CourseStuff> SelectAllCourseStuff(Int64 CourseStuffRel_Course_Ref, Int64? CourseStuffRel_Branch_Ref = null)
        {
            List<CourseStuff> Items = new List<CourseStuff>();

            // If no "DefaultConnection" entry exists, the indexer returns null and reading
            // ConnectionString throws NullReferenceException before any query runs.
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("SelectAllCourseStuff", Conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@CourseStuffRel_Course_Ref", CourseStuffRel_Course_Ref);
            // A value of 0 still counts as a filter here, because only null leaves the parameter
            // out.
            if (CourseStuffRel_Branch_Ref!=null)
                Cmd.Parameters.AddWithValue("@CourseStuffRel_Branch_Ref", CourseStuffRel_Branch_Ref);
            // The connection must be open before ExecuteReader, which throws on a closed
            // connection.
            Conn.Open();

            SqlDataReader Reader = Cmd.ExecuteReader();
            // Each Read moves to the next row, and a new object is built per row, so list entries
            // never share state.
            while (Reader.Read())
            {
                CourseStuff Item = new CourseStuff();
                // Each column is checked against DBNull before conversion. For example, a row with
                // Stuff_Parent_Ref NULL and Stuff_ID 42 gives Stuff_Parent_Ref null and Stuff_ID
                // 42. The order of these assignments does not matter, since each reads its own
                // column.
                if (Reader["CourseStuffRel_Type"] != DBNull.Value) Item.CourseStuffRel_Type = Convert.ToByte(Reader["CourseStuffRel_Type"]);
                if (Reader["CourseStuffRel_Price"] != DBNull.Value) Item.CourseStuffRel_Price = Convert.ToDecimal(Reader["CourseStuffRel_Price"]);
                if (Reader["CourseStuffRel_Force"] != DBNull.Value) Item.CourseStuffRel_Force = Convert.ToBoolean(Reader["CourseStuffRel_Force"]);
                if (Reader["CourseStuffRel_ID"] != DBNull.Value) Item.CourseStuffRel_ID = Convert.ToInt64(Reader["CourseStuffRel_ID"]);
                if (Reader["CourseStuffRel_Company_Ref"] != DBNull.Value) Item.CourseStuffRel_Company_Ref = Convert.ToInt64(Reader["CourseStuffRel_Company_Ref"]);
                // Convert.ToInt64 returns a long that is stored into the nullable property, so a
                // present value always comes back non-null.
                if (Reader["CourseStuffRel_Branch_Ref"] != DBNull.Value) Item.CourseStuffRel_Branch_Ref = Convert.ToInt64(Reader["CourseStuffRel_Branch_Ref"]);
                if (Reader["CourseStuffRel_Course_Ref"] != DBNull.Value) Item.CourseStuffRel_Course_Ref = Convert.ToInt64(Reader["CourseStuffRel_Course_Ref"]);
                if (Reader["CourseStuffRel_Stuff_Ref"] != DBNull.Value) Item.CourseStuffRel_Stuff_Ref = Convert.ToInt64(Reader["CourseStuffRel_Stuff_Ref"]);
                if (Reader["Stuff_SaleAmount"] != DBNull.Value) Item.Stuff_SaleAmount = Convert.ToDecimal(Reader["Stuff_SaleAmount"]);
                if (Reader["Stuff_IsPublic"] != DBNull.Value) Item.Stuff_IsPublic = Convert.ToBoolean(Reader["Stuff_IsPublic"]);
                if (Reader["Stuff_CheckStock"] != DBNull.Value) Item.Stuff_CheckStock = Convert.ToBoolean(Reader["Stuff_CheckStock"]);
                if (Reader["Stuff_Archive"] != DBNull.Value) Item.Stuff_Archive = Convert.ToBoolean(Reader["Stuff_Archive"]);
                if (Reader["Stuff_ID"] != DBNull.Value) Item.Stuff_ID = Convert.ToInt64(Reader["Stuff_ID"]);
                if (Reader["Stuff_Branch_Ref"] != DBNull.Value) Item.Stuff_Branch_Ref = Convert.ToInt64(Reader["Stuff_Branch_Ref"]);
                if (Reader["Stuff_StuffGroup_Ref"] != DBNull.Value) Item.Stuff_StuffGroup_Ref = Convert.ToInt64(Reader["Stuff_StuffGroup_Ref"]);
                if (Reader["Stuff_Parent_Ref"] != DBNull.Value) Item.Stuff_Parent_Ref = Convert.ToInt64(Reader["Stuff_Parent_Ref"]);
                if (Reader["Stuff_Code"] != DBNull.Value) Item.Stuff_Code = Convert.ToString(Reader["Stuff_Code"]);
                if (Reader["Stuff_Name"] != DBNull.Value) Item.Stuff_Name = Convert.ToString(Reader["Stuff_Name"]);
                if (Reader["Stuff_BarCode"] != DBNull.Value) Item.Stuff_BarCode = Convert.ToString(Reader["Stuff_BarCode"]);
                if (Reader["Stuff_Picture"] != DBNull.Value) Item.Stuff_Picture = Convert.ToString(Reader["Stuff_Picture"]);
                if (Reader["Stuff_Description"] != DBNull.Value) Item.Stuff_Description = Convert.ToString(Reader["Stuff_Description"]);
                Items.Add(Item);
            }
            // The reader is closed before the connection it is reading from.
            Reader.Close();
            Conn.Close();

            return Items;
        }
        /// <summary>
        /// Works like SelectAllCourseStuff and uses the same column mapping, but all three
        /// arguments are required and always sent. The company and branch values go to parameters
        /// named for stuff groups, and the procedure decides which rows come back for them.
        /// </summary>
        public static List<CourseStuff> SelectAllCourseStuffWithPublic(Int64 CourseStuffRel_Course_Ref, Int64 StuffGroup_Company_Ref, Int64 StuffGroup_Branch_Ref)
        {
            List<CourseStuff> Items = new List<CourseStuff>();

            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("SelectAllCourseStuffWithPublic", Conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@CourseStuffRel_Course_Ref", CourseStuffRel_Course_Ref);
            // A branch value is always sent here, because this parameter is not nullable in the
            // signature.
            Cmd.Parameters.AddWithValue("@StuffGroup_Company_Ref", StuffGroup_Company_Ref);
            Cmd.Parameters.AddWithValue("@StuffGroup_Branch_Ref", StuffGroup_Branch_Ref);
            Conn.Open();

            SqlDataReader Reader = Cmd.ExecuteReader();
            while (Reader.Read())
            {
                CourseStuff Item = new CourseStuff();
                if (Reader["CourseStuffRel_Type"] != DBNull.Value) Item.CourseStuffRel_Type = Convert.ToByte(Reader["CourseStuffRel_Type"]);
                if (Reader["CourseStuffRel_Price"] != DBNull.Value) Item.CourseStuffRel_Price = Convert.ToDecimal(Reader["CourseStuffRel_Price"]);
                if (Reader["CourseStuffRel_Force"] != DBNull.Value) Item.CourseStuffRel_Force = Convert.ToBoolean(Reader["CourseStuffRel_Force"]);
                if (Reader["CourseStuffRel_ID"] != DBNull.Value) Item.CourseStuffRel_ID = Convert.ToInt64(Reader["CourseStuffRel_ID"]);
                if (Reader["CourseStuffRel_Company_Ref"] != DBNull.Value) Item.CourseStuffRel_Company_Ref = Convert.ToInt64(Reader["CourseStuffRel_Company_Ref"]);
                if (Reader["CourseStuffRel_Branch_Ref"] != DBNull.Value) Item.CourseStuffRel_Branch_Ref = Convert.ToInt64(Reader["CourseStuffRel_Branch_Ref"]);
                if (Reader["CourseStuffRel_Course_Ref"] != DBNull.Value) Item.CourseStuffRel_Course_Ref = Convert.ToInt64(Reader["CourseStuffRel_Course_Ref"]);
                if (Reader["CourseStuffRel_Stuff_Ref"] != DBNull.Value) Item.CourseStuffRel_Stuff_Ref = Convert.ToInt64(Reader["CourseStuffRel_Stuff_Ref"]);
                if (Reader["Stuff_SaleAmount"] != DBNull.Value) Item.Stuff_SaleAmount = Convert.ToDecimal(Reader["Stuff_SaleAmount"]);
                if (Reader["Stuff_IsPublic"] != DBNull.Value) Item.Stuff_IsPublic = Convert.ToBoolean(Reader["Stuff_IsPublic"]);
                if (Reader["Stuff_CheckStock"] != DBNull.Value) Item.Stuff_CheckStock = Convert.ToBoolean(Reader["Stuff_CheckStock"]);
                if (Reader["Stuff_Archive"] != DBNull.Value) Item.Stuff_Archive = Convert.ToBoolean(Reader["Stuff_Archive"]);
                if (Reader["Stuff_ID"] != DBNull.Value) Item.Stuff_ID = Convert.ToInt64(Reader["Stuff_ID"]);
                if (Reader["Stuff_Branch_Ref"] != DBNull.Value) Item.Stuff_Branch_Ref = Convert.ToInt64(Reader["Stuff_Branch_Ref"]);
                if (Reader["Stuff_StuffGroup_Ref"] != DBNull.Value) Item.Stuff_StuffGroup_Ref = Convert.ToInt64(Reader["Stuff_StuffGroup_Ref"]);
                if (Reader["Stuff_Parent_Ref"] != DBNull.Value) Item.Stuff_Parent_Ref = Convert.ToInt64(Reader["Stuff_Parent_Ref"]);
                if (Reader["Stuff_Code"] != DBNull.Value) Item.Stuff_Code = Convert.ToString(Reader["Stuff_Code"]);
                if (Reader["Stuff_Name"] != DBNull.Value) Item.Stuff_Name = Convert.ToString(Reader["Stuff_Name"]);
                if (Reader["Stuff_BarCode"] != DBNull.Value) Item.Stuff_BarCode = Convert.ToString(Reader["Stuff_BarCode"]);
                if (Reader["Stuff_Picture"] != DBNull.Value) Item.Stuff_Picture = Convert.ToString(Reader["Stuff_Picture"]);
                if (Reader["Stuff_Description"] != DBNull.Value) Item.Stuff_Description = Convert.ToString(Reader["Stuff_Description"]);
                Items.Add(Item);
            }
            Reader.Close();
            Conn.Close();

            return Items;
        }
        /// <summary>
        /// Loads one relation row by its ID. When nothing matches, this returns a new CourseStuff
        /// with all defaults rather than null, so a miss shows up only as default values, such as
        /// CourseStuffRel_ID left at 0.
        /// </summary>
        public static CourseStuff SelectCourseStuff(Int64 CourseStuffRel_ID)
        {
            // Created before the query so that there is always an object to return, even when no
            // row is read.
            var Item = new CourseStuff();

            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("SelectCourseStuff", Conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@CourseStuffRel_ID", CourseStuffRel_ID);
            Conn.Open();

            SqlDataReader Reader = Cmd.ExecuteReader();
            // Only the first row is read, and any further rows from the procedure are ignored.
            if (Reader.Read())
            {
                // This is the same column set as the list methods in a different order, with the
                // same rule that NULL columns leave defaults.
                if (Reader["CourseStuffRel_Type"] != DBNull.Value) Item.CourseStuffRel_Type = Convert.ToByte(Reader["CourseStuffRel_Type"]);
                if (Reader["Stuff_SaleAmount"] != DBNull.Value) Item.Stuff_SaleAmount = Convert.ToDecimal(Reader["Stuff_SaleAmount"]);
                if (Reader["CourseStuffRel_Price"] != DBNull.Value) Item.CourseStuffRel_Price = Convert.ToDecimal(Reader["CourseStuffRel_Price"]);
                if (Reader["Stuff_IsPublic"] != DBNull.Value) Item.Stuff_IsPublic = Convert.ToBoolean(Reader["Stuff_IsPublic"]);
                if (Reader["Stuff_CheckStock"] != DBNull.Value) Item.Stuff_CheckStock = Convert.ToBoolean(Reader["Stuff_CheckStock"]);
                if (Reader["Stuff_Archive"] != DBNull.Value) Item.Stuff_Archive = Convert.ToBoolean(Reader["Stuff_Archive"]);
                if (Reader["CourseStuffRel_Force"] != DBNull.Value) Item.CourseStuffRel_Force = Convert.ToBoolean(Reader["CourseStuffRel_Force"]);
                if (Reader["Stuff_ID"] != DBNull.Value) Item.Stuff_ID = Convert.ToInt64(Reader["Stuff_ID"]);
                if (Reader["Stuff_Branch_Ref"] != DBNull.Value) Item.Stuff_Branch_Ref = Convert.ToInt64(Reader["Stuff_Branch_Ref"]);
                if (Reader["Stuff_StuffGroup_Ref"] != DBNull.Value) Item.Stuff_StuffGroup_Ref = Convert.ToInt64(Reader["Stuff_StuffGroup_Ref"]);
                if (Reader["Stuff_Parent_Ref"] != DBNull.Value) Item.Stuff_Parent_Ref = Convert.ToInt64(Reader["Stuff_Parent_Ref"]);
                if (Reader["CourseStuffRel_ID"] != DBNull.Value) Item.CourseStuffRel_ID = Convert.ToInt64(Reader["CourseStuffRel_ID"]);
                if (Reader["CourseStuffRel_Company_Ref"] != DBNull.Value) Item.CourseStuffRel_Company_Ref = Convert.ToInt64(Reader["CourseStuffRel_Company_Ref"]);
                if (Reader["CourseStuffRel_Branch_Ref"] != DBNull.Value) Item.CourseStuffRel_Branch_Ref = Convert.ToInt64(Reader["CourseStuffRel_Branch_Ref"]);
                if (Reader["CourseStuffRel_Course_Ref"] != DBNull.Value) Item.CourseStuffRel_Course_Ref = Convert.ToInt64(Reader["CourseStuffRel_Course_Ref"]);
                if (Reader["CourseStuffRel_Stuff_Ref"] != DBNull.Value) Item.CourseStuffRel_Stuff_Ref = Convert.ToInt64(Reader["CourseStuffRel_Stuff_Ref"]);
                if (Reader["Stuff_Code"] != DBNull.Value) Item.Stuff_Code = Convert.ToString(Reader["Stuff_Code"]);
                if (Reader["Stuff_Name"] != DBNull.Value) Item.Stuff_Name = Convert.ToString(Reader["Stuff_Name"]);
                if (Reader["Stuff_BarCode"] != DBNull.Value) Item.Stuff_BarCode = Convert.ToString(Reader["Stuff_BarCode"]);
                if (Reader["Stuff_Picture"] != DBNull.Value) Item.Stuff_Picture = Convert.ToString(Reader["Stuff_Picture"]);
                if (Reader["Stuff_Description"] != DBNull.Value) Item.Stuff_Description = Convert.ToString(Reader["Stuff_Description"]);
            }
            // Closing happens only after the single row has been copied out, so Item no longer
            // depends on the reader.
            Reader.Close();
            Conn.Close();

            return Item;
        }
    }
}
