/*
 * Moves certificate requests between SQL Server and Edu_CertificateRequest objects through stored
 * procedures and one scalar database function. Each static method builds its own connection from
 * the "DefaultConnection" connection string, runs a single command, copies the result into an
 * object, list, table or scalar, and closes the connection, so no state is shared between calls
 * except the database itself. Insert and Update send only the request's own columns, while the two
 * object-returning selects also fill joined branch, customer and certificate fields that are never
 * written back. The count and paged-list methods take the same optional filters, so a caller can
 * pair them to page through one filtered set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// One certificate request row, plus lookup columns that the select procedures return alongside
    /// it.
    /// </summary>
    public class Edu_CertificateRequest
    {
        /// <summary>
        /// Assigned by the database: Insert writes it from the procedure's return value, and
        /// Update, Delete and the single-row selects use it as the key.
        /// </summary>
        public long CertificateRequest_ID { get; set; }

        /// <summary>
        /// Insert sends this and the next two references; the select methods read them back from
        /// columns of the same names.
        /// </summary>
        public long CertificateRequest_Branch_Ref { get; set; }

        public long CertificateRequest_Student_Ref { get; set; }

        public long CertificateRequest_Certificate_Ref { get; set; }

        /// <summary>
        /// Insert sends this as given; a select leaves it at DateTime.MinValue when the column is
        /// DBNull.
        /// </summary>
        public System.DateTime CertificateRequest_Date { get; set; }

        /// <summary>
        /// Status is the only field Update sends besides the ID.
        /// </summary>
        public byte CertificateRequest_Status { get; set; }

        /// <summary>
        /// Filled only by the two object-returning selects; neither Insert nor Update sends it, and
        /// fncGetRemainCertificateRequest reads a remaining amount separately from a database
        /// function.
        /// </summary>
        public decimal CertificateRequest_Remain { get; set; }

        /// <summary>
        /// This and the properties down to Certificate_Price are display values filled only by the
        /// two object-returning selects from columns of the same names. They are never sent to the
        /// database, and they stay null or 0 when the column is DBNull.
        /// </summary>
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Customer_LFName { get; set; }
        public string Customer_LLName { get; set; }
        public string Customer_NCode { get; set; }
        public string CustomerBranchRel_Code { get; set; }
        public string Certificate_Name { get; set; }
        public string Certificate_LName { get; set; }
        public decimal Certificate_Price { get; set; }






        /// <summary>
        /// Returns the value ExecuteNonQuery reports for the procedure. That is the affected-row
        /// count when the server reports counts, and -1 when it reports none, so a 0 is only
        /// meaningful if the procedure reports counts.
        /// </summary>
        public static int DeleteEdu_CertificateRequest(long CertificateRequest_ID)
        {
            SqlConnection myCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCom = new SqlCommand("DeleteEdu_CertificateRequest", myCon);
            myCom.CommandType = CommandType.StoredProcedure;
            myCom.Parameters.AddWithValue("@CertificateRequest_ID", CertificateRequest_ID);
            myCon.Open();
            int num = myCom.ExecuteNonQuery();
            myCon.Close();
            return num;
        }






        /// <summary>
        /// Sends five columns and then stores the procedure's return value as the new ID on the
        /// object passed in. ID, Remain and the joined display fields are not sent.
        /// </summary>
        public static void InsertEdu_CertificateRequest(ref Edu_CertificateRequest request)
        {
            SqlConnection myCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCom = new SqlCommand("InsertEdu_CertificateRequest", myCon);
            myCom.CommandType = CommandType.StoredProcedure;
            myCom.Parameters.AddWithValue("@CertificateRequest_Branch_Ref", request.CertificateRequest_Branch_Ref);
            myCom.Parameters.AddWithValue("@CertificateRequest_Student_Ref", request.CertificateRequest_Student_Ref);
            myCom.Parameters.AddWithValue("@CertificateRequest_Certificate_Ref", request.CertificateRequest_Certificate_Ref);
            myCom.Parameters.AddWithValue("@CertificateRequest_Date", request.CertificateRequest_Date);
            myCom.Parameters.AddWithValue("@CertificateRequest_Status", request.CertificateRequest_Status);
            // A ReturnValue parameter receives the integer the procedure RETURNs. A procedure that
            // ends without an explicit RETURN yields 0, which would then become the ID.
            SqlParameter ID = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            ID.Direction = ParameterDirection.ReturnValue;
            myCom.Parameters.Add(ID);
            myCon.Open();
            myCom.ExecuteNonQuery();
            // The return value is only populated after the command has finished executing, so this
            // read must stay after ExecuteNonQuery.
            request.CertificateRequest_ID = Convert.ToInt64(ID.Value);
            myCon.Close();
        }






        /// <summary>
        /// Returns the first column of the first row as an int, or 0 when the procedure returns no
        /// row. Use it with SelectAllEdu_CertificateRequest and the same filters to size the pages.
        /// </summary>
        public static int SelectAllEdu_CertificateRequestCount(long Company_ID, long? Certificate_Branch_Ref = null, long? CertificateRequest_Certificate_Ref = null)
        {
            int count = 0;
            SqlConnection myCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCom = new SqlCommand("SelectAllEdu_CertificateRequestCount", myCon);
            myCom.CommandType = CommandType.StoredProcedure;
            myCom.Parameters.AddWithValue("@Company_ID", Company_ID);
            // A null filter is left out entirely rather than sent as a value, so the procedure
            // applies its own default for that parameter.
            if (Certificate_Branch_Ref != null)
                myCom.Parameters.AddWithValue("@Certificate_Branch_Ref", Certificate_Branch_Ref);
            if (CertificateRequest_Certificate_Ref != null)
                myCom.Parameters.AddWithValue("@CertificateRequest_Certificate_Ref", CertificateRequest_Certificate_Ref);
            myCon.Open();
            SqlDataReader dr = myCom.ExecuteReader();
            if (dr.Read())
            {
                count = Convert.ToInt32(dr[0]);
            }
            dr.Close();
            myCon.Close();
            return count;
        }















        /// <summary>
        /// Same filters as the count method, plus PageNo and RowCount, which are passed through
        /// unchanged. How they select a page is decided inside the procedure. Returns an empty list
        /// when no rows come back.
        /// </summary>
        public static List<Edu_CertificateRequest> SelectAllEdu_CertificateRequest(int PageNo, int RowCount, long Company_ID, long? Certificate_Branch_Ref = null, long? CertificateRequest_Certificate_Ref = null)
        {
            List<Edu_CertificateRequest> retval = new List<Edu_CertificateRequest>();
            SqlConnection myCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCom = new SqlCommand("SelectAllEdu_CertificateRequest", myCon);
            myCom.CommandType = CommandType.StoredProcedure;
            myCom.Parameters.AddWithValue("@Company_ID", Company_ID);
            if (Certificate_Branch_Ref != null)
                myCom.Parameters.AddWithValue("@Certificate_Branch_Ref", Certificate_Branch_Ref);
            if (CertificateRequest_Certificate_Ref != null)
                myCom.Parameters.AddWithValue("@CertificateRequest_Certificate_Ref", CertificateRequest_Certificate_Ref);
            myCom.Parameters.AddWithValue("@PageNo", PageNo);
            myCom.Parameters.AddWithValue("@RowCount", RowCount);
            myCon.Open();
            SqlDataReader dr = myCom.ExecuteReader();
            // Each row becomes a new object. Every column is indexed by name, so the result set
            // must contain all eighteen names read below, or the indexer throws.
            while (dr.Read())
            {
                Edu_CertificateRequest request = new Edu_CertificateRequest();
                // Each column is checked against DBNull before converting, so a null leaves the
                // property at its default (0, DateTime.MinValue or null) instead of making Convert
                // throw.
                if (dr["CertificateRequest_Status"
] != DBNull.Value)
                    request.CertificateRequest_Status = Convert.ToByte(dr["CertificateRequest_Status"
]);
                if (dr["CertificateRequest_Date"] != DBNull.Value)
                    request.CertificateRequest_Date = Convert.ToDateTime(dr["CertificateRequest_Date"]);
                if (dr["CertificateRequest_ID"] != DBNull.Value)
                    request.CertificateRequest_ID = Convert.ToInt64(dr["CertificateRequest_ID"
]);
                if (dr["CertificateRequest_Branch_Ref"
] != DBNull.Value)
                    request.CertificateRequest_Branch_Ref = Convert.ToInt64(dr["CertificateRequest_Branch_Ref"
]);
                if (dr["CertificateRequest_Student_Ref"
] != DBNull.Value)
                    request.CertificateRequest_Student_Ref = Convert.ToInt64(dr["CertificateRequest_Student_Ref"
]);
                if (dr["CertificateRequest_Certificate_Ref"
] != DBNull.Value)
                    request.CertificateRequest_Certificate_Ref = Convert.ToInt64(dr["CertificateRequest_Certificate_Ref"
]);
                if (dr["CertificateRequest_Remain"
] != DBNull.Value)
                    request.CertificateRequest_Remain = Convert.ToDecimal(dr["CertificateRequest_Remain"
]);
                if (dr["Certificate_Price"
] != DBNull.Value)
                    request.Certificate_Price = Convert.ToDecimal(dr["Certificate_Price"]);
                if (dr["Certificate_Name"
] != DBNull.Value)
                    request.Certificate_Name = Convert.ToString(dr["Certificate_Name"]);
                if (dr["Certificate_LName"
] != DBNull.Value)
                    request.Certificate_LName = Convert.ToString(dr["Certificate_LName"]);
                if (dr["Branch_Name"
] != DBNull.Value)
                    request.Branch_Name = Convert.ToString(dr["Branch_Name"]);
                if (dr["Branch_LName"] != DBNull.Value)
                    request.Branch_LName = Convert.ToString(dr["Branch_LName"]);
                if (dr["Customer_FName"
] != DBNull.Value)
                    request.Customer_FName = Convert.ToString(dr["Customer_FName"]);
                if (dr["Customer_LName"
] != DBNull.Value)
                    request.Customer_LName = Convert.ToString(dr["Customer_LName"]);
                if (dr["Customer_LFName"
] != DBNull.Value)
                    request.Customer_LFName = Convert.ToString(dr["Customer_LFName"]);
                if (dr["Customer_LLName"
] != DBNull.Value)
                    request.Customer_LLName = Convert.ToString(dr["Customer_LLName"]);
                if (dr["Customer_NCode"
] != DBNull.Value)
                    request.Customer_NCode = Convert.ToString(dr["Customer_NCode"]);
                if (dr["CustomerBranchRel_Code"] != DBNull.Value)
                    request.CustomerBranchRel_Code = Convert.ToString(dr["CustomerBranchRel_Code"]);
                // Objects are added in the order the reader returns rows; no sorting happens here.
                retval.Add(request);
            }
            dr.Close();
            myCon.Close();
            return retval;
        }

        /// <summary>
        /// Always returns an object, even when no row matches. In that case every property keeps
        /// its default, so CertificateRequest_ID is 0, which is how a caller can tell. Only the
        /// first row is read.
        /// </summary>
        public static Edu_CertificateRequest SelectEdu_CertificateRequest(long CertificateRequest_ID)
        {
            Edu_CertificateRequest request = new Edu_CertificateRequest();
            SqlConnection myCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCom = new SqlCommand("SelectEdu_CertificateRequest", myCon);
            myCom.CommandType = CommandType.StoredProcedure;
            myCom.Parameters.AddWithValue("@CertificateRequest_ID", CertificateRequest_ID);
            myCon.Open();
            SqlDataReader dr = myCom.ExecuteReader();
            // Same DBNull-guarded mapping as the list method, applied to the single row.
            if (dr.Read())
            {
                if (dr["CertificateRequest_Status"
] != DBNull.Value)
                    request.CertificateRequest_Status = Convert.ToByte(dr["CertificateRequest_Status"
]);
                if (dr["CertificateRequest_Remain"
] != DBNull.Value)
                    request.CertificateRequest_Remain = Convert.ToDecimal(dr["CertificateRequest_Remain"
]);
                if (dr["CertificateRequest_Date"] != DBNull.Value)
                    request.CertificateRequest_Date = Convert.ToDateTime(dr["CertificateRequest_Date"]);
                if (dr["CertificateRequest_ID"] != DBNull.Value)
                    request.CertificateRequest_ID = Convert.ToInt64(dr["CertificateRequest_ID"
]);
                if (dr["CertificateRequest_Branch_Ref"
] != DBNull.Value)
                    request.CertificateRequest_Branch_Ref = Convert.ToInt64(dr["CertificateRequest_Branch_Ref"
]);
                if (dr["CertificateRequest_Student_Ref"
] != DBNull.Value)
                    request.CertificateRequest_Student_Ref = Convert.ToInt64(dr["CertificateRequest_Student_Ref"
]);
                if (dr["CertificateRequest_Certificate_Ref"
] != DBNull.Value)
                    request.CertificateRequest_Certificate_Ref = Convert.ToInt64(dr["CertificateRequest_Certificate_Ref"
]);
                if (dr["Certificate_Price"
] != DBNull.Value)
                    request.Certificate_Price = Convert.ToDecimal(dr["Certificate_Price"]);
                if (dr["Certificate_Name"
] != DBNull.Value)
                    request.Certificate_Name = Convert.ToString(dr["Certificate_Name"]);
                if (dr["Certificate_LName"
] != DBNull.Value)
                    request.Certificate_LName = Convert.ToString(dr["Certificate_LName"]);
                if (dr["Branch_Name"
] != DBNull.Value)
                    request.Branch_Name = Convert.ToString(dr["Branch_Name"]);
                if (dr["Branch_LName"] != DBNull.Value)
                    request.Branch_LName = Convert.ToString(dr["Branch_LName"]);
                if (dr["Customer_FName"
] != DBNull.Value)
                    request.Customer_FName = Convert.ToString(dr["Customer_FName"]);
                if (dr["Customer_LName"
] != DBNull.Value)
                    request.Customer_LName = Convert.ToString(dr["Customer_LName"]);
                if (dr["Customer_LFName"
] != DBNull.Value)
                    request.Customer_LFName = Convert.ToString(dr["Customer_LFName"]);
                if (dr["Customer_LLName"
] != DBNull.Value)
                    request.Customer_LLName = Convert.ToString(dr["Customer_LLName"]);
                if (dr["Customer_NCode"
] != DBNull.Value)
                    request.Customer_NCode = Convert.ToString(dr["Customer_NCode"]);
                if (dr["CustomerBranchRel_Code"] != DBNull.Value)
                    request.CustomerBranchRel_Code = Convert.ToString(dr["CustomerBranchRel_Code"]);
            }
            dr.Close();
            myCon.Close();
            return request;

        }

        /// <summary>
        /// Runs the same procedure as SelectEdu_CertificateRequest, but hands back the raw rows in
        /// a DataTable whose columns are whatever the procedure returns. No row gives an empty
        /// table rather than an object of defaults.
        /// </summary>
        public static DataTable SelectEdu_CertificateRequestDT(long CertificateRequest_ID)
        {
            DataTable table = new DataTable("SelectEdu_CertificateRequest");
            SqlConnection myCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCom = new SqlCommand("SelectEdu_CertificateRequest", myCon);
            myCom.CommandType = CommandType.StoredProcedure;
            myCom.Parameters.AddWithValue("@CertificateRequest_ID", CertificateRequest_ID);
            SqlDataAdapter dap = new SqlDataAdapter(myCom);
            myCon.Open();
            // Fill creates the table's columns from the result set and adds one DataRow per
            // returned row.
            dap.Fill(table);
            myCon.Close();
            return table;
        }



        /// <summary>
        /// Only ID and Status are sent, so changes to any other property of the object are not
        /// saved by this call.
        /// </summary>
        public static void UpdateEdu_CertificateRequest(Edu_CertificateRequest request)
        {
            SqlConnection myCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCom = new SqlCommand("UpdateEdu_CertificateRequest", myCon);
            myCom.CommandType = CommandType.StoredProcedure;
            myCom.Parameters.AddWithValue("@CertificateRequest_ID", request.CertificateRequest_ID);
            myCom.Parameters.AddWithValue("@CertificateRequest_Status", request.CertificateRequest_Status);
            myCon.Open();
            myCom.ExecuteNonQuery();
            myCon.Close();
        }



        /// <summary>
        /// Converts the first column of the first row to bool: a returned 1 gives true and 0 gives
        /// false. It yields false when the procedure returns no row.
        /// </summary>
        public static bool ExistsCertificateRequest(long Branch_ID, long Customer_ID, long Certificate_ID)
        {
            bool result = false;
            SqlConnection myCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCom = new SqlCommand("ExistsCertificateRequest", myCon);
            myCom.CommandType = CommandType.StoredProcedure;
            myCom.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            myCom.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            myCom.Parameters.AddWithValue("@Certificate_ID", Certificate_ID);
            myCon.Open();
            SqlDataReader dr = myCom.ExecuteReader();
            if (dr.Read())
            {
                result = Convert.ToBoolean(dr[0]);
            }
            dr.Close();
            myCon.Close();
            return result;

        }




        /// <summary>
        /// Calls the scalar function dbo.fncGetRemainCertificateRequest through a plain text query
        /// instead of a stored procedure. Returns 0 when no row is read.
        /// </summary>
        public static decimal fncGetRemainCertificateRequest(long CertificateRequest_ID)

        {
            decimal result;
            result = 0;
            SqlConnection myCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // CommandType is left at its default of Text, and the ID is passed as a parameter
            // instead of being joined into the SQL string.
            SqlCommand myCom = new SqlCommand("Select dbo.fncGetRemainCertificateRequest(@CertificateRequest_ID)", myCon);
            myCom.Parameters.AddWithValue("@CertificateRequest_ID", CertificateRequest_ID);
            myCon.Open();
            SqlDataReader dr = myCom.ExecuteReader();
            if (dr.Read())
            {
                // The function's single value arrives in column 0 of the only row and is converted
                // to decimal.
                result = Convert.ToDecimal(dr[0]);
            }
            myCon.Close();
            return result;
        }
    }
}
