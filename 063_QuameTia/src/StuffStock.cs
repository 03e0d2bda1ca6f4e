/*
 * Reads stock figures for goods from SQL Server through two stored procedures, using the
 * DefaultConnection connection string. SelectAllStuffStockCount returns a single number.
 * SelectAllStuffStock and SelectAllStuffStockDT run the same paged procedure and return either
 * StuffStock objects or a raw DataTable. All three take one shared filter list: company and year
 * are always sent, and each other filter is added to the command only when the caller supplies it.
 * Each method opens its own connection, reads the results and closes it before returning, so calls
 * share no state.
 */
namespace QuameTia
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Collections.Generic;
    using System.Web.Security;
    using System.Configuration;

    /// <summary>
    /// Flat row shape filled by SelectAllStuffStock, each property read from the result column of
    /// the same name. A property whose column is DBNull keeps its default, so a 0, false or null
    /// here cannot be told apart from a stored zero, except on the two nullable references.
    /// </summary>
    public class StuffStock
    {
        public int BoughtCount { get; set; }
        public int SaleCount { get; set; }
        public int ReturnCount { get; set; }
        public int OrderCount { get; set; }
        public int StuffRemaind { get; set; }
        public int FirstStockCount { get; set; }
        public decimal Stuff_SaleAmount { get; set; }
        public bool Stuff_IsPublic { get; set; }
        public bool Stuff_CheckStock { get; set; }
        public bool Stuff_Archive { get; set; }
        public long Stuff_ID { get; set; }
        /// <summary>
        /// Nullable so that a DBNull Stuff_Branch_Ref column reads back as null instead of 0;
        /// Stuff_Parent_Ref works the same way.
        /// </summary>
        public long? Stuff_Branch_Ref { get; set; }
        public long Stuff_StuffGroup_Ref { get; set; }
        public long? Stuff_Parent_Ref { get; set; }
        public string Stuff_Code { get; set; }
        public string Stuff_Name { get; set; }
        public string Stuff_BarCode { get; set; }
        public string Stuff_Picture { get; set; }
        public string Stuff_Description { get; set; }
        /// <summary>
        /// Returns the first column of the first row as an Int32, or 0 when the procedure returns
        /// no rows. Convert.ToInt32 throws if that cell is DBNull, because DBNull does not convert
        /// to a number.
        /// </summary>
        public static Int32 SelectAllStuffStockCount(long StuffGroup_Company_Ref, long Document_Year_Ref, long? Stuff_Branch_Ref = null, long? Document_Storage_Ref = null, long? Stuff_StuffGroup_Ref = null, long? DocumentDtl_Stuff_Ref = null, long? Document_Customer_Ref = null, DateTime? Document_DateFrom = null, DateTime? Document_DateTo = null, Boolean? Stuff_Archive = null, Boolean? Stuff_Flow = null, Boolean? Stuff_Stock = null)
        {
            Int32 returnValue = 0;
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllStuffStockCount", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            // Company and year are mandatory and always go out. For every remaining filter, a null
            // argument means the parameter is not sent at all, rather than being sent as a SQL
            // NULL.
            cmd.Parameters.AddWithValue("@StuffGroup_Company_Ref", StuffGroup_Company_Ref);
            cmd.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            if (Stuff_Branch_Ref != null)
                cmd.Parameters.AddWithValue("@Stuff_Branch_Ref", Stuff_Branch_Ref);
            if (Document_Storage_Ref != null)
                cmd.Parameters.AddWithValue("@Document_Storage_Ref", Document_Storage_Ref);
            if (Stuff_StuffGroup_Ref != null)
                cmd.Parameters.AddWithValue("@Stuff_StuffGroup_Ref", Stuff_StuffGroup_Ref);
            if (DocumentDtl_Stuff_Ref != null)
                cmd.Parameters.AddWithValue("@DocumentDtl_Stuff_Ref", DocumentDtl_Stuff_Ref);
            if (Document_Customer_Ref != null)
                cmd.Parameters.AddWithValue("@Document_Customer_Ref", Document_Customer_Ref);
            // The date bounds are sent independently, so a caller may give only a start, only an
            // end, or both.
            if (Document_DateFrom != null)
                cmd.Parameters.AddWithValue("@Document_DateFrom", Document_DateFrom);
            if (Document_DateTo != null)
                cmd.Parameters.AddWithValue("@Document_DateTo", Document_DateTo);
            // The three Boolean filters are tri-state: null omits the parameter, while false is
            // still sent and so filters for false.
            if (Stuff_Archive != null)
                cmd.Parameters.AddWithValue("@Stuff_Archive", Stuff_Archive);
            if (Stuff_Flow != null)
                cmd.Parameters.AddWithValue("@Stuff_Flow", Stuff_Flow);
            if (Stuff_Stock != null)
                cmd.Parameters.AddWithValue("@Stuff_Stock", Stuff_Stock);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // Only one row is read; any further rows or columns are ignored.
            if (dr.Read())
                returnValue = Convert.ToInt32(dr[0]);
            dr.Close();
            conn.Close();
            return returnValue;
        }
        /// <summary>
        /// Returns one page of rows as StuffStock objects. PageNo and RowCount are always sent and
        /// passed straight to the procedure, which decides how they map to rows. When the page
        /// holds no rows, the list comes back empty, not null.
        /// </summary>
        public static List<StuffStock> SelectAllStuffStock(int PageNo, int RowCount, long StuffGroup_Company_Ref, long Document_Year_Ref, long? Stuff_Branch_Ref = null, long? Document_Storage_Ref = null, long? Stuff_StuffGroup_Ref = null, long? DocumentDtl_Stuff_Ref = null, long? Document_Customer_Ref = null, DateTime? Document_DateFrom = null, DateTime? Document_DateTo = null, Boolean? Stuff_Archive = null, Boolean? Stuff_Flow = null, Boolean? Stuff_Stock = null)
        {
            List<StuffStock> returnValue = new List<StuffStock>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllStuffStock", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@StuffGroup_Company_Ref", StuffGroup_Company_Ref);
            cmd.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            if (Stuff_Branch_Ref != null)
                cmd.Parameters.AddWithValue("@Stuff_Branch_Ref", Stuff_Branch_Ref);
            if (Document_Storage_Ref != null)
                cmd.Parameters.AddWithValue("@Document_Storage_Ref", Document_Storage_Ref);
            if (Stuff_StuffGroup_Ref != null)
                cmd.Parameters.AddWithValue("@Stuff_StuffGroup_Ref", Stuff_StuffGroup_Ref);
            if (DocumentDtl_Stuff_Ref != null)
                cmd.Parameters.AddWithValue("@DocumentDtl_Stuff_Ref", DocumentDtl_Stuff_Ref);
            if (Document_Customer_Ref != null)
                cmd.Parameters.AddWithValue("@Document_Customer_Ref", Document_Customer_Ref);
            if (Document_DateFrom != null)
                cmd.Parameters.AddWithValue("@Document_DateFrom", Document_DateFrom);
            if (Document_DateTo != null)
                cmd.Parameters.AddWithValue("@Document_DateTo", Document_DateTo);
            if (Stuff_Archive != null)
                cmd.Parameters.AddWithValue("@Stuff_Archive", Stuff_Archive);
            if (Stuff_Flow != null)
                cmd.Parameters.AddWithValue("@Stuff_Flow", Stuff_Flow);
            if (Stuff_Stock != null)
                cmd.Parameters.AddWithValue("@Stuff_Stock", Stuff_Stock);
            // The paging values are added after the filters, but stored procedure parameters bind
            // by name, so their position in the collection does not matter.
            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                // A new object is built for each row. Each column is tested for DBNull before
                // conversion because the Convert methods throw on DBNull; a skipped column leaves
                // the property at its default.
                StuffStock newStuffStock = new StuffStock();
                // dr["name"] looks up columns by name, so the result set must contain every column
                // read here or IndexOutOfRangeException is thrown. If a count column arrives as a
                // fractional numeric, Convert.ToInt32 rounds to the nearest even integer, so 2.5
                // becomes 2 and 3.5 becomes 4.
                if (dr["BoughtCount"] != DBNull.Value)
                    newStuffStock.BoughtCount = Convert.ToInt32(dr["BoughtCount"]);
                if (dr["SaleCount"] != DBNull.Value)
                    newStuffStock.SaleCount = Convert.ToInt32(dr["SaleCount"]);
                if (dr["ReturnCount"] != DBNull.Value)
                    newStuffStock.ReturnCount = Convert.ToInt32(dr["ReturnCount"]);
                if (dr["OrderCount"] != DBNull.Value)
                    newStuffStock.OrderCount = Convert.ToInt32(dr["OrderCount"]);
                if (dr["FirstStockCount"] != DBNull.Value)
                    newStuffStock.FirstStockCount = Convert.ToInt32(dr["FirstStockCount"]);
                if (dr["StuffRemaind"] != DBNull.Value)
                    newStuffStock.StuffRemaind = Convert.ToInt32(dr["StuffRemaind"]);
                // Stuff_SaleAmount goes through Convert.ToDecimal, so money values keep their
                // decimal scale instead of being rounded like the counts.
                if (dr["Stuff_SaleAmount"] != DBNull.Value)
                    newStuffStock.Stuff_SaleAmount = Convert.ToDecimal(dr["Stuff_SaleAmount"]);
                if (dr["Stuff_IsPublic"] != DBNull.Value)
                    newStuffStock.Stuff_IsPublic = Convert.ToBoolean(dr["Stuff_IsPublic"]);
                if (dr["Stuff_CheckStock"] != DBNull.Value)
                    newStuffStock.Stuff_CheckStock = Convert.ToBoolean(dr["Stuff_CheckStock"]);
                if (dr["Stuff_Archive"] != DBNull.Value)
                    newStuffStock.Stuff_Archive = Convert.ToBoolean(dr["Stuff_Archive"]);
                if (dr["Stuff_ID"] != DBNull.Value)
                    newStuffStock.Stuff_ID = Convert.ToInt64(dr["Stuff_ID"]);
                if (dr["Stuff_Branch_Ref"] != DBNull.Value)
                    newStuffStock.Stuff_Branch_Ref = Convert.ToInt64(dr["Stuff_Branch_Ref"]);
                if (dr["Stuff_StuffGroup_Ref"] != DBNull.Value)
                    newStuffStock.Stuff_StuffGroup_Ref = Convert.ToInt64(dr["Stuff_StuffGroup_Ref"]);
                if (dr["Stuff_Parent_Ref"] != DBNull.Value)
                    newStuffStock.Stuff_Parent_Ref = Convert.ToInt64(dr["Stuff_Parent_Ref"]);
                if (dr["Stuff_Code"] != DBNull.Value)
                    newStuffStock.Stuff_Code = Convert.ToString(dr["Stuff_Code"]);
                if (dr["Stuff_Name"] != DBNull.Value)
                    newStuffStock.Stuff_Name = Convert.ToString(dr["Stuff_Name"]);
                if (dr["Stuff_BarCode"] != DBNull.Value)
                    newStuffStock.Stuff_BarCode = Convert.ToString(dr["Stuff_BarCode"]);
                if (dr["Stuff_Picture"] != DBNull.Value)
                    newStuffStock.Stuff_Picture = Convert.ToString(dr["Stuff_Picture"]);
                if (dr["Stuff_Description"] != DBNull.Value)
                    newStuffStock.Stuff_Description = Convert.ToString(dr["Stuff_Description"]);
                returnValue.Add(newStuffStock);
            }
            dr.Close();
            conn.Close();
            return returnValue;
        }
        /// <summary>
        /// Runs the same procedure with the same parameters as SelectAllStuffStock, but leaves the
        /// rows in a DataTable named after the procedure. Column names and types come straight from
        /// the result set, and DBNull cells stay DBNull instead of becoming defaults, which suits
        /// binding to grids or reports.
        /// </summary>
        public static DataTable SelectAllStuffStockDT(int PageNo, int RowCount, long StuffGroup_Company_Ref, long Document_Year_Ref, long? Stuff_Branch_Ref = null, long? Document_Storage_Ref = null, long? Stuff_StuffGroup_Ref = null, long? DocumentDtl_Stuff_Ref = null, long? Document_Customer_Ref = null, DateTime? Document_DateFrom = null, DateTime? Document_DateTo = null, Boolean? Stuff_Archive = null, Boolean? Stuff_Flow = null, Boolean? Stuff_Stock = null)
        {
            DataTable returnValue = new DataTable("SelectAllStuffStock");
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllStuffStock", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@StuffGroup_Company_Ref", StuffGroup_Company_Ref);
            cmd.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            if (Stuff_Branch_Ref != null)
                cmd.Parameters.AddWithValue("@Stuff_Branch_Ref", Stuff_Branch_Ref);
            if (Document_Storage_Ref != null)
                cmd.Parameters.AddWithValue("@Document_Storage_Ref", Document_Storage_Ref);
            if (Stuff_StuffGroup_Ref != null)
                cmd.Parameters.AddWithValue("@Stuff_StuffGroup_Ref", Stuff_StuffGroup_Ref);
            if (DocumentDtl_Stuff_Ref != null)
                cmd.Parameters.AddWithValue("@DocumentDtl_Stuff_Ref", DocumentDtl_Stuff_Ref);
            if (Document_Customer_Ref != null)
                cmd.Parameters.AddWithValue("@Document_Customer_Ref", Document_Customer_Ref);
            if (Document_DateFrom != null)
                cmd.Parameters.AddWithValue("@Document_DateFrom", Document_DateFrom);
            if (Document_DateTo != null)
                cmd.Parameters.AddWithValue("@Document_DateTo", Document_DateTo);
            if (Stuff_Archive != null)
                cmd.Parameters.AddWithValue("@Stuff_Archive", Stuff_Archive);
            if (Stuff_Flow != null)
                cmd.Parameters.AddWithValue("@Stuff_Flow", Stuff_Flow);
            if (Stuff_Stock != null)
                cmd.Parameters.AddWithValue("@Stuff_Stock", Stuff_Stock);
            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);
            // Fill leaves the connection open if it was already open before the call, which is why
            // the explicit Open here is matched by the Close after it.
            SqlDataAdapter reader = new SqlDataAdapter(cmd);
            conn.Open();
            reader.Fill(returnValue);
            conn.Close();
            return returnValue;
        }
    }
}
