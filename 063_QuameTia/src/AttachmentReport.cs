/*
 * Builds a paged report of customers and their attachment types for one branch from a single
 * stored procedure, with optional group, attachment type and registration date filters.
 * SelectAllAttachmentReport maps rows into objects and also returns the total row count through a
 * ref argument, read from the procedure's return value. SelectAllAttachmentReportDT runs the same
 * procedure with the same filters but fills a DataTable instead and provides no total. Each call
 * opens and closes its own connection.
 */
namespace QuameTia
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// One object per returned row, combining customer, branch and group columns.
    /// </summary>
    public class AttachmentReport
    {
        public string AttachmentType_Name { get; set; }
        public string Branch_Name { get; set; }
        public long Customer_ID { get; set; }
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Customer_LFName { get; set; }
        public string Customer_LLName { get; set; }
        public string Customer_NCode { get; set; }
        public string Customer_Phone { get; set; }
        public string Customer_Mobile { get; set; }
        /// <summary>
        /// Stays Guid.Empty when the column is NULL.
        /// </summary>
        public Guid Customer_UserID { get; set; }
        public byte CustomerBranchRel_Kind { get; set; }
        public string CustomerBranchRel_Code { get; set; }
        public string CustomerGroup_Name { get; set; }


        /// <summary>
        /// TotalCount is assigned only after every row has been read and the reader closed. If an
        /// exception occurs first, the caller's TotalCount keeps its previous value.
        /// </summary>
        public static List<AttachmentReport> SelectAllAttachmentReport(int PageNo, int RowCount, ref int TotalCount, long CustomerBranchRel_Branch_Ref, long? CustomerBranchRel_CustomerGroup_Ref = null, string Attachment_AttachmentType_Ref = null, DateTime? Customer_RegDateFrom = null, DateTime? Customer_RegDateTo = null)
        {
            List<AttachmentReport> AttachmentReports = new List<AttachmentReport>();

            SqlConnection cn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllAttachmentReport", cn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@CustomerBranchRel_Branch_Ref", CustomerBranchRel_Branch_Ref);
            // Each optional filter is added only when it has a value; a null argument sends no
            // parameter, so the procedure applies its own handling for a missing filter.
            if (CustomerBranchRel_CustomerGroup_Ref != null) cmd.Parameters.AddWithValue("@CustomerBranchRel_CustomerGroup_Ref", CustomerBranchRel_CustomerGroup_Ref);
            if (Attachment_AttachmentType_Ref != null) cmd.Parameters.AddWithValue("@Attachment_AttachmentType_Ref", Attachment_AttachmentType_Ref);
            if (Customer_RegDateFrom != null) cmd.Parameters.AddWithValue("@Customer_RegDateFrom", Customer_RegDateFrom);
            if (Customer_RegDateTo != null) cmd.Parameters.AddWithValue("@Customer_RegDateTo", Customer_RegDateTo);

            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);
            // Captures the integer the procedure RETURNs, which this method treats as the total
            // count for paging.
            SqlParameter retval = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int);
            retval.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(retval);

            cn.Open();
            try
            {
            SqlDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                AttachmentReport AttachmentReport = new AttachmentReport();
                if (reader["AttachmentType_Name"] != DBNull.Value) AttachmentReport.AttachmentType_Name = Convert.ToString(reader["AttachmentType_Name"]);
                if (reader["Branch_Name"] != DBNull.Value) AttachmentReport.Branch_Name = Convert.ToString(reader["Branch_Name"]);
                if (reader["Customer_ID"] != DBNull.Value) AttachmentReport.Customer_ID = Convert.ToInt64(reader["Customer_ID"]);
                if (reader["Customer_FName"] != DBNull.Value) AttachmentReport.Customer_FName = Convert.ToString(reader["Customer_FName"]);
                if (reader["Customer_LName"] != DBNull.Value) AttachmentReport.Customer_LName = Convert.ToString(reader["Customer_LName"]);
                if (reader["Customer_LFName"] != DBNull.Value) AttachmentReport.Customer_LFName = Convert.ToString(reader["Customer_LFName"]);
                if (reader["Customer_LLName"] != DBNull.Value) AttachmentReport.Customer_LLName = Convert.ToString(reader["Customer_LLName"]);
                if (reader["Customer_NCode"] != DBNull.Value) AttachmentReport.Customer_NCode = Convert.ToString(reader["Customer_NCode"]);
                // The value goes through ToString before parsing, so this works whether the column
                // arrives as a uniqueidentifier or as text. Text that is not a valid GUID makes
                // Guid.Parse throw FormatException.
                if (reader["Customer_UserID"] != DBNull.Value) AttachmentReport.Customer_UserID = Guid.Parse(reader["Customer_UserID"].ToString());
                if (reader["Customer_Phone"] != DBNull.Value) AttachmentReport.Customer_Phone = Convert.ToString(reader["Customer_Phone"]);
                if (reader["Customer_Mobile"] != DBNull.Value) AttachmentReport.Customer_Mobile = Convert.ToString(reader["Customer_Mobile"]);
                // A value above 255 or below 0 makes Convert.ToByte throw OverflowException.
                if (reader["CustomerBranchRel_Kind"] != DBNull.Value) AttachmentReport.CustomerBranchRel_Kind = Convert.ToByte(reader["CustomerBranchRel_Kind"]);
                if (reader["CustomerBranchRel_Code"] != DBNull.Value) AttachmentReport.CustomerBranchRel_Code = Convert.ToString(reader["CustomerBranchRel_Code"]);
                if (reader["CustomerGroup_Name"] != DBNull.Value) AttachmentReport.CustomerGroup_Name = Convert.ToString(reader["CustomerGroup_Name"]);
                AttachmentReports.Add(AttachmentReport);
            }
            reader.Close();
            // A command's return value is only filled in after its reader is closed, which is why
            // this line comes after reader.Close().
            TotalCount = Convert.ToInt32(retval.Value);
            }
            finally
            {
                cn.Close();
            }

            return AttachmentReports;
        }

        /// <summary>
        /// Sends the same filters and paging values as the list method but with no return value
        /// parameter, so the total count is not available from this variant.
        /// </summary>
        public static DataTable SelectAllAttachmentReportDT(int PageNo, int RowCount, long CustomerBranchRel_Branch_Ref, long? CustomerBranchRel_CustomerGroup_Ref = null, string Attachment_AttachmentType_Ref = null, DateTime? Customer_RegDateFrom = null, DateTime? Customer_RegDateTo = null)
        {
            DataTable AttachmentReports = new DataTable("SelectAllAttachmentReport");

            SqlConnection cn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllAttachmentReport", cn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@CustomerBranchRel_Branch_Ref", CustomerBranchRel_Branch_Ref);
            if (CustomerBranchRel_CustomerGroup_Ref != null) cmd.Parameters.AddWithValue("@CustomerBranchRel_CustomerGroup_Ref", CustomerBranchRel_CustomerGroup_Ref);
            if (Attachment_AttachmentType_Ref != null) cmd.Parameters.AddWithValue("@Attachment_AttachmentType_Ref", Attachment_AttachmentType_Ref);
            if (Customer_RegDateFrom != null) cmd.Parameters.AddWithValue("@Customer_RegDateFrom", Customer_RegDateFrom);
            if (Customer_RegDateTo != null) cmd.Parameters.AddWithValue("@Customer_RegDateTo", Customer_RegDateTo);

            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            cn.Open();
            try
            {
            // Column names and types in the table come from the result set. Because the connection
            // is already open, Fill leaves it open, and the finally block closes it.
            da.Fill(AttachmentReports);
            }
            finally
            {
                cn.Close();
            }

            return AttachmentReports;
        }
    }
}
