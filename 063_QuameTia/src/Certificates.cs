/*
 * Loads the data printed on one customer's certificate at one branch by running the
 * SelectCertificate stored procedure and copying the first returned row into a Certificates
 * object. The only method opens a connection from the DefaultConnection string and sends the
 * required IDs plus whichever optional IDs were supplied. It reads at most one row, then closes
 * the reader and the connection before returning the object. TotalPayment only holds a count and
 * two price totals, and nothing here fills it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
namespace QuameTia
{
    public class TotalPayment
    {
        public int TotalCount { get; set; }
        public decimal TotalKind0Price { get; set; }
        public decimal TotalKind1Price { get; set; } 
    }
    /// <summary>
    /// Flat record of one certificate row, with each property named after its result column. A
    /// column that comes back NULL leaves its property at the default: 0 for the int and double
    /// fields, null for the strings and nullable fields.
    /// </summary>
    public class Certificates
    {
     public int Course_Duration { get; set; }
     public int Class_Duration { get; set; }
     public int? ClassSessionHeldHours { get; set; }
     public DateTime? Customer_BirthDay { get; set; }
     public double Final_Score { get; set; }
     public string Customer_FName { get; set; }
     public string Customer_LName { get; set; }
     public string Customer_LFName { get; set; }
     public string Customer_LLName { get; set; }
     public string Customer_NCode { get; set; }
     public string Customer_Father { get; set; }
     public string Course_LName { get; set; }
     public string Exam_Name { get; set; }
     public string Exam_LName { get; set; }
     public string FreeExam_Name { get; set; }
     public string Customer_Shsh  { get; set; }
     public string Customer_Picture { get; set; }
     public string Customer_ExportFrom { get; set; }
     public string Customer_BirthLocation { get; set; }
     public string CustomerBranchRel_Code { get; set; }
     public string Course_Name { get; set; }
        /// <summary>
        /// Registration_ID and FreeExamDtl_ID are optional, and only the ones given become
        /// procedure parameters. The method never returns null: when the procedure yields no row,
        /// the caller gets a new Certificates with every property at its default.
        /// </summary>
        public static Certificates SelectCertificate(long Branch_ID, long Customer_ID,  long? Registration_ID = null,long? FreeExamDtl_ID = null)
        {
            Certificates i = new Certificates();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectCertificate", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);            
            cmd.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            // Example: SelectCertificate(3, 42, 7) sends @Branch_ID=3, @Customer_ID=42 and
            // @Registration_ID=7. No @FreeExamDtl_ID parameter is added at all, rather than one
            // holding DBNull.
            if (Registration_ID != null)
            {
              cmd.Parameters.AddWithValue("@Registration_ID", Registration_ID);
            }
            if (FreeExamDtl_ID != null)
            {
              cmd.Parameters.AddWithValue("@FreeExamDtl_ID", FreeExamDtl_ID);
            }


            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // Only the first row is read, and any further rows are ignored. Every column below is
            // looked up by name, so the result set must contain each of them, or the reader's
            // indexer throws IndexOutOfRangeException even when the value would be NULL.
            if (dr.Read())
            {
                   if (dr["Course_Duration"] != DBNull.Value)
                {
                    i.Course_Duration = Convert.ToInt32(dr["Course_Duration"]);
                }   if (dr["Class_Duration"] != DBNull.Value)
                {
                    i.Class_Duration = Convert.ToInt32(dr["Class_Duration"]);
                }   if (dr["ClassSessionHeldHours"] != DBNull.Value)
                {
                    // Unlike the two duration fields above, which stay 0, this one stays null when
                    // the column is NULL, so callers can tell "no hours recorded" apart from zero.
                    i.ClassSessionHeldHours = Convert.ToInt32(dr["ClassSessionHeldHours"]);
                }   if (dr["Customer_BirthDay"] != DBNull.Value)
                {
                    i.Customer_BirthDay = Convert.ToDateTime(dr["Customer_BirthDay"]);
                }   if (dr["Final_Score"] != DBNull.Value)
                {
                    i.Final_Score = Convert.ToSingle(dr["Final_Score"]);
                }   if (dr["Customer_FName"] != DBNull.Value)
                {
                    i.Customer_FName = Convert.ToString(dr["Customer_FName"]);
                }   if (dr["Customer_LName"] != DBNull.Value)
                {
                    i.Customer_LName = Convert.ToString(dr["Customer_LName"]);
                }   if (dr["Customer_LFName"] != DBNull.Value)
                {
                    i.Customer_LFName = Convert.ToString(dr["Customer_LFName"]);
                }   if (dr["Customer_LLName"] != DBNull.Value)
                {
                    i.Customer_LLName = Convert.ToString(dr["Customer_LLName"]);
                }   if (dr["Customer_NCode"] != DBNull.Value)
                {
                    i.Customer_NCode = Convert.ToString(dr["Customer_NCode"]);
                }   if (dr["Customer_Father"] != DBNull.Value)
                {
                    i.Customer_Father = Convert.ToString(dr["Customer_Father"]);
                }   if (dr["Course_LName"] != DBNull.Value)
                {
                    i.Course_LName = Convert.ToString(dr["Course_LName"]);
                }   if (dr["Exam_Name"] != DBNull.Value)
                {
                    i.Exam_Name = Convert.ToString(dr["Exam_Name"]);
                }   if (dr["Exam_LName"] != DBNull.Value)
                {
                    i.Exam_LName = Convert.ToString(dr["Exam_LName"]);
                }   if (dr["FreeExam_Name"] != DBNull.Value)
                {
                    i.FreeExam_Name = Convert.ToString(dr["FreeExam_Name"]);
                }   if (dr["Customer_Shsh"] != DBNull.Value)
                {
                    i.Customer_Shsh = Convert.ToString(dr["Customer_Shsh"]);
                }   if (dr["Customer_Picture"] != DBNull.Value)
                {
                    i.Customer_Picture = Convert.ToString(dr["Customer_Picture"]);
                }   if (dr["Customer_ExportFrom"] != DBNull.Value)
                {
                    i.Customer_ExportFrom = Convert.ToString(dr["Customer_ExportFrom"]);
                }   if (dr["Customer_BirthLocation"] != DBNull.Value)
                {
                    i.Customer_BirthLocation = Convert.ToString(dr["Customer_BirthLocation"]);
                }   if (dr["CustomerBranchRel_Code"] != DBNull.Value)
                {
                    i.CustomerBranchRel_Code = Convert.ToString(dr["CustomerBranchRel_Code"]);
                }   if (dr["Course_Name"] != DBNull.Value)
                {
                    i.Course_Name = Convert.ToString(dr["Course_Name"]);
                }
            }  
              // The reader is closed before the connection once the single row has been copied
              // into i, so the returned object no longer depends on either.
              dr.Close();
            conn.Close();
            return i;
        }
    }
}
