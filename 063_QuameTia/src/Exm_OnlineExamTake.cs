/*
 * Reads and writes exam-take records through SQL Server stored procedures, using one class both as
 * the record shape and as the home of the static data-access methods. Each method builds its own
 * connection from the DefaultConnection connection string, runs one procedure by name, and closes
 * that connection before returning, so no connection or state is shared between calls. Insert
 * writes the new ID back into the object it was given. The two select methods turn reader rows
 * into objects with a DBNull check per column, and the update methods either rewrite the editable
 * columns or set a single flag. Any SQL or connection exception propagates to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// Property bag in two groups: the first mirrors the take's own columns and is what insert and
    /// update send; the second is filled only by SelectAllExm_OnlineExamTake, from extra columns in
    /// its result set, and is never written back.
    /// </summary>
    public class Exm_OnlineExamTake
    {
        /// <summary>
        /// Key of the record; it stays zero on a fresh object until InsertExm_OnlineExamTake
        /// assigns the value the insert procedure returns, and it is also zero on the object
        /// SelectExm_OnlineExamTake returns when no row matched.
        /// </summary>
        public Int64 OnlineExamTake_ID { get; set; }
        /// <summary>
        /// Sent only by the insert; UpdateExm_OnlineExamTake does not pass it, nor the branch and
        /// customer references below, so this class offers no way to change these three after the
        /// row is created.
        /// </summary>
        public Int64 OnlineExamTake_OnlineExamHolding_Ref { get; set; }
        public Int64 OnlineExamTake_Branch_Ref { get; set; }
        public Int64 OnlineExamTake_Customer_Ref { get; set; }
        public DateTime OnlineExamTake_RegisterDate { get; set; }
        public bool OnlineExamTake_Attend { get; set; }
        public decimal OnlineExamTake_Salary { get; set; }
        public bool OnlineExamTake_Ok { get; set; }
        public bool OnlineExamTake_Canceled { get; set; }
        public String OnlineExamTake_Description { get; set; }
        /// <summary>
        /// Not sent by the insert or the full update; only UpdateExm_OnlineExamTake_Finished writes
        /// it, while both select methods read it.
        /// </summary>
        public bool OnlineExamTake_Finished { get; set; }

        /// <summary>
        /// These properties come from columns the list procedure returns beside the take's own;
        /// SelectExm_OnlineExamTake leaves all of them at null or default values, so code that
        /// displays them needs objects from the list method.
        /// </summary>
        public DateTime OnlineExamHolding_BeginDate { get; set; }
        public DateTime OnlineExamHolding_EndDate { get; set; }
        public string OnlineExam_Name { get; set; }
        public decimal OnlineExam_Price { get; set; }
        public String Customer_FName { get; set; }
        public String Customer_LName { get; set; }
        public String Customer_LFName { get; set; }
        public String Customer_LLName { get; set; }
        public String Customer_NCode { get; set; }
        public String Customer_Father { get; set; }
        public String Customer_Picture { get; set; }
        public String Branch_Name { get; set; }
        public String Branch_LName { get; set; }

        /*Online Exam Delete*/
        public static int DeleteExm_OnlineExamTake(Int64 OnlineExamTake_ID)
        {
            // The result is the affected-row count that ExecuteNonQuery reports for the
            // procedure's statements, and it is -1 when the procedure turns row counts off, so a
            // caller comparing it with 1 or 0 depends on how the procedure is written.
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeleteExm_OnlineExamTake", con);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@OnlineExamTake_ID", OnlineExamTake_ID);

            con.Open();
            int RowAffected=cmd.ExecuteNonQuery();

            con.Close();
            return RowAffected;

        }
        /*Exm_OnlineExamTake Insert*/
        public static void InsertExm_OnlineExamTake(ref Exm_OnlineExamTake take)
        {
            // Sends every own column except the ID, which the database assigns, and Finished, so a
            // new row's Finished value is whatever the procedure or table gives it.
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertExm_OnlineExamTake", con);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@OnlineExamTake_OnlineExamHolding_Ref", take.OnlineExamTake_OnlineExamHolding_Ref);
            cmd.Parameters.AddWithValue("@OnlineExamTake_Branch_Ref", take.OnlineExamTake_Branch_Ref);
            cmd.Parameters.AddWithValue("@OnlineExamTake_Customer_Ref", take.OnlineExamTake_Customer_Ref);
            cmd.Parameters.AddWithValue("@OnlineExamTake_RegisterDate", take.OnlineExamTake_RegisterDate);
            cmd.Parameters.AddWithValue("@OnlineExamTake_Attend", take.OnlineExamTake_Attend);
            cmd.Parameters.AddWithValue("@OnlineExamTake_Salary", take.OnlineExamTake_Salary);
            cmd.Parameters.AddWithValue("@OnlineExamTake_Ok", take.OnlineExamTake_Ok);
            cmd.Parameters.AddWithValue("@OnlineExamTake_Canceled", take.OnlineExamTake_Canceled);
            // A null Description is sent as DBNull.Value, because a parameter with no value is
            // treated by SQL Server as not supplied, and the procedure would then fail unless it
            // declares a default for it.
            cmd.Parameters.AddWithValue("@OnlineExamTake_Description", (object)take.OnlineExamTake_Description ?? DBNull.Value);

            // The procedure's RETURN status carries the new ID. A return-value parameter is filled
            // only after ExecuteNonQuery finishes, which is why it is read after the call; SQL
            // Server return statuses are int, and Convert.ToInt64 widens that into the Int64 key.
            SqlParameter retval = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            retval.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(retval);
            con.Open();
            cmd.ExecuteNonQuery();
            // Writing into take is how the caller learns the ID: if the procedure ended with
            // RETURN 42, take.OnlineExamTake_ID is 42 once this method returns.
            take.OnlineExamTake_ID = Convert.ToInt64(retval.Value);
            con.Close();

        }
        /*Exm_OnlineExamTake SelectAll*/
        public static List<Exm_OnlineExamTake> SelectAllExm_OnlineExamTake(Int64? OnlineExamTake_OnlineExamHolding_Ref = null, Int64? OnlineExamTake_Branch_Ref = null, Int64? OnlineExamTake_Customer_Ref = null, 
            bool? OnlineExamTake_Attend = null, bool? OnlineExamTake_Canceled = null)
        {
            // Each filter argument left null is simply not added, so the procedure treats that
            // parameter as not supplied and uses its declared default; passing only
            // OnlineExamTake_Customer_Ref = 5, for example, sends one parameter and leaves the
            // other four filters to the procedure. An empty result gives an empty list, never
            // null.
            List<Exm_OnlineExamTake> List = new List<Exm_OnlineExamTake>();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllExm_OnlineExamTake", con);
            cmd.CommandType = CommandType.StoredProcedure;

            if (OnlineExamTake_OnlineExamHolding_Ref.HasValue)
            {
                cmd.Parameters.AddWithValue("@OnlineExamTake_OnlineExamHolding_Ref", OnlineExamTake_OnlineExamHolding_Ref);
            }
            if (OnlineExamTake_Branch_Ref.HasValue)
            {
                cmd.Parameters.AddWithValue("@OnlineExamTake_Branch_Ref", OnlineExamTake_Branch_Ref);
            }
            if (OnlineExamTake_Customer_Ref.HasValue)
            {
                cmd.Parameters.AddWithValue("@OnlineExamTake_Customer_Ref", OnlineExamTake_Customer_Ref);
            }
            // Attend and Canceled are tri-state here: null means no filter, while false is sent
            // and filters like any other value.
            if (OnlineExamTake_Attend.HasValue)
            {
                cmd.Parameters.AddWithValue("@OnlineExamTake_Attend", OnlineExamTake_Attend);
            }
            
            if (OnlineExamTake_Canceled.HasValue)
            {
                cmd.Parameters.AddWithValue("@OnlineExamTake_Canceled", OnlineExamTake_Canceled);
            }

            con.Open();
            SqlDataReader odr = cmd.ExecuteReader();
            // Rows are added in the order the procedure returns them.
            while (odr.Read())
            {
                // A fresh object per row. A column that holds NULL is skipped, so its property
                // keeps the type default: 0 for keys and money, false for flags, DateTime.MinValue
                // for dates, and null for strings. Indexing a column name the result set lacks
                // throws IndexOutOfRangeException, so every name read below must appear in the
                // procedure's output.
                Exm_OnlineExamTake newExm_OnlineExamTakeList = new Exm_OnlineExamTake();
                
                if (odr["OnlineExamTake_Salary"] != DBNull.Value)
                {
                    newExm_OnlineExamTakeList.OnlineExamTake_Salary = Convert.ToDecimal(odr["OnlineExamTake_Salary"]);

                }
                if (odr["OnlineExamTake_RegisterDate"] != DBNull.Value)
                {
                    newExm_OnlineExamTakeList.OnlineExamTake_RegisterDate = Convert.ToDateTime(odr["OnlineExamTake_RegisterDate"]);

                }
                if (odr["OnlineExamTake_Attend"] != DBNull.Value)
                {
                    newExm_OnlineExamTakeList.OnlineExamTake_Attend = Convert.ToBoolean(odr["OnlineExamTake_Attend"]);

                }
                if (odr["OnlineExamTake_Finished"] != DBNull.Value)
                {
                    newExm_OnlineExamTakeList.OnlineExamTake_Finished = Convert.ToBoolean(odr["OnlineExamTake_Finished"]);

                }
                if (odr["OnlineExamTake_Ok"] != DBNull.Value)
                {
                    newExm_OnlineExamTakeList.OnlineExamTake_Ok = Convert.ToBoolean(odr["OnlineExamTake_Ok"]);

                }
                if (odr["OnlineExamTake_Canceled"] != DBNull.Value)
                {
                    newExm_OnlineExamTakeList.OnlineExamTake_Canceled = Convert.ToBoolean(odr["OnlineExamTake_Canceled"]);

                }
                if (odr["OnlineExamTake_ID"] != DBNull.Value)
                {
                    newExm_OnlineExamTakeList.OnlineExamTake_ID = Convert.ToInt64(odr["OnlineExamTake_ID"]);

                }
                if (odr["OnlineExamTake_OnlineExamHolding_Ref"] != DBNull.Value)
                {
                    newExm_OnlineExamTakeList.OnlineExamTake_OnlineExamHolding_Ref = Convert.ToInt64(odr["OnlineExamTake_OnlineExamHolding_Ref"]);

                }
                if (odr["OnlineExamTake_Branch_Ref"] != DBNull.Value)
                {
                    newExm_OnlineExamTakeList.OnlineExamTake_Branch_Ref = Convert.ToInt64(odr["OnlineExamTake_Branch_Ref"]);

                }
                if (odr["OnlineExamTake_Customer_Ref"] != DBNull.Value)
                {
                    newExm_OnlineExamTakeList.OnlineExamTake_Customer_Ref = Convert.ToInt64(odr["OnlineExamTake_Customer_Ref"]);

                }
                if (odr["OnlineExamTake_Description"] != DBNull.Value)
                {
                    newExm_OnlineExamTakeList.OnlineExamTake_Description = Convert.ToString(odr["OnlineExamTake_Description"]);

                }
                // From here on, the columns are not part of the take itself but joined data about
                // the holding, the exam, the customer and the branch.
                if (odr["OnlineExamHolding_BeginDate"] != DBNull.Value)
                {
                    newExm_OnlineExamTakeList.OnlineExamHolding_BeginDate= Convert.ToDateTime(odr["OnlineExamHolding_BeginDate"]);
                }

                if (odr["OnlineExamHolding_EndDate"] != DBNull.Value)
                {
                    newExm_OnlineExamTakeList.OnlineExamHolding_EndDate= Convert.ToDateTime(odr["OnlineExamHolding_EndDate"]);
                }
                if (odr["OnlineExam_Price"] != DBNull.Value)
                {
                    newExm_OnlineExamTakeList.OnlineExam_Price = Convert.ToDecimal(odr["OnlineExam_Price"]);

                }
                if (odr["OnlineExam_Name"] != DBNull.Value)
                {
                    newExm_OnlineExamTakeList.OnlineExam_Name = Convert.ToString(odr["OnlineExam_Name"]);

                }


                //CUSTOMER 

                if (odr["Customer_FName"] != DBNull.Value)
                {
                    newExm_OnlineExamTakeList.Customer_FName = Convert.ToString(odr["Customer_FName"]);

                }
                if (odr["Customer_LName"] != DBNull.Value)
                {
                    newExm_OnlineExamTakeList.Customer_LName = Convert.ToString(odr["Customer_LName"]);

                }
                if (odr["Customer_LFName"] != DBNull.Value)
                {
                    newExm_OnlineExamTakeList.Customer_LFName = Convert.ToString(odr["Customer_LFName"]);

                }
                if (odr["Customer_LLName"] != DBNull.Value)
                {
                    newExm_OnlineExamTakeList.Customer_LLName = Convert.ToString(odr["Customer_LLName"]);

                }
                if (odr["Customer_NCode"] != DBNull.Value)
                {
                    newExm_OnlineExamTakeList.Customer_NCode = Convert.ToString(odr["Customer_NCode"]);

                }
                if (odr["Customer_Father"] != DBNull.Value)
                {
                    newExm_OnlineExamTakeList.Customer_Father = Convert.ToString(odr["Customer_Father"]);

                }
                if (odr["Customer_Picture"] != DBNull.Value)
                {
                    newExm_OnlineExamTakeList.Customer_Picture = Convert.ToString(odr["Customer_Picture"]);

                }

//Branch

                if (odr["Branch_Name"] != DBNull.Value)
                {
                    newExm_OnlineExamTakeList.Branch_Name = Convert.ToString(odr["Branch_Name"]);

                }
                if (odr["Branch_LName"] != DBNull.Value)
                {
                    newExm_OnlineExamTakeList.Branch_LName = Convert.ToString(odr["Branch_LName"]);

                }
                List.Add(newExm_OnlineExamTakeList);
            }
            // The reader is closed before the connection; the list is already fully built in
            // memory, so the returned objects need neither.
            odr.Close();
            con.Close();
            return List;
        }
        /*Exm_OnlineExamTake SelectById*/
        public static Exm_OnlineExamTake SelectExm_OnlineExamTake(Int64 OnlineExamTake_ID)
        {
            // The object exists before the query runs, so when no row has this ID the caller gets
            // an object with ID 0 and default values rather than null; a zero OnlineExamTake_ID is
            // how a miss shows.
            Exm_OnlineExamTake Exm_OnlineExamTake = new Exm_OnlineExamTake();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectExm_OnlineExamTake", con);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@OnlineExamTake_ID", OnlineExamTake_ID);

            con.Open();
            SqlDataReader odr = cmd.ExecuteReader();
            // Only the first row is read and any further rows are ignored; only the take's own
            // columns are copied, not the holding, exam, customer or branch ones.
            if (odr.Read())
            {


                if (odr["OnlineExamTake_Salary"] != DBNull.Value)
                {
                    Exm_OnlineExamTake.OnlineExamTake_Salary = Convert.ToDecimal(odr["OnlineExamTake_Salary"]);

                }
                if (odr["OnlineExamTake_RegisterDate"] != DBNull.Value)
                {
                    Exm_OnlineExamTake.OnlineExamTake_RegisterDate = Convert.ToDateTime(odr["OnlineExamTake_RegisterDate"]);

                }
                if (odr["OnlineExamTake_Attend"] != DBNull.Value)
                {
                    Exm_OnlineExamTake.OnlineExamTake_Attend = Convert.ToBoolean(odr["OnlineExamTake_Attend"]);

                }
                if (odr["OnlineExamTake_Finished"] != DBNull.Value)
                {
                    Exm_OnlineExamTake.OnlineExamTake_Finished = Convert.ToBoolean(odr["OnlineExamTake_Finished"]);

                }
                if (odr["OnlineExamTake_Ok"] != DBNull.Value)
                {
                    Exm_OnlineExamTake.OnlineExamTake_Ok = Convert.ToBoolean(odr["OnlineExamTake_Ok"]);

                }
                if (odr["OnlineExamTake_Canceled"] != DBNull.Value)
                {
                    Exm_OnlineExamTake.OnlineExamTake_Canceled = Convert.ToBoolean(odr["OnlineExamTake_Canceled"]);

                }
                if (odr["OnlineExamTake_ID"] != DBNull.Value)
                {
                    Exm_OnlineExamTake.OnlineExamTake_ID = Convert.ToInt64(odr["OnlineExamTake_ID"]);

                }
                if (odr["OnlineExamTake_OnlineExamHolding_Ref"] != DBNull.Value)
                {
                    Exm_OnlineExamTake.OnlineExamTake_OnlineExamHolding_Ref = Convert.ToInt64(odr["OnlineExamTake_OnlineExamHolding_Ref"]);

                }
                if (odr["OnlineExamTake_Branch_Ref"] != DBNull.Value)
                {
                    Exm_OnlineExamTake.OnlineExamTake_Branch_Ref = Convert.ToInt64(odr["OnlineExamTake_Branch_Ref"]);

                }
                if (odr["OnlineExamTake_Customer_Ref"] != DBNull.Value)
                {
                    Exm_OnlineExamTake.OnlineExamTake_Customer_Ref = Convert.ToInt64(odr["OnlineExamTake_Customer_Ref"]);

                }
                if (odr["OnlineExamTake_Description"] != DBNull.Value)
                {
                    Exm_OnlineExamTake.OnlineExamTake_Description = Convert.ToString(odr["OnlineExamTake_Description"]);

                }


            }
            odr.Close();
            con.Close();
            return Exm_OnlineExamTake;
        }
        /*Exm_OnlineExamTake Update*/
        public static void UpdateExm_OnlineExamTake(Exm_OnlineExamTake take)
        {
            // Sends the ID as the key plus the editable columns; the three references and Finished
            // are left out, so this update does not change them.
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateExm_OnlineExamTake", con);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@OnlineExamTake_ID", take.OnlineExamTake_ID);
            cmd.Parameters.AddWithValue("@OnlineExamTake_RegisterDate", take.OnlineExamTake_RegisterDate);
            cmd.Parameters.AddWithValue("@OnlineExamTake_Attend", take.OnlineExamTake_Attend);
            cmd.Parameters.AddWithValue("@OnlineExamTake_Salary", take.OnlineExamTake_Salary);
            cmd.Parameters.AddWithValue("@OnlineExamTake_Ok", take.OnlineExamTake_Ok);
            cmd.Parameters.AddWithValue("@OnlineExamTake_Canceled", take.OnlineExamTake_Canceled);
            cmd.Parameters.AddWithValue("@OnlineExamTake_Description", (object)take.OnlineExamTake_Description ?? DBNull.Value);
            con.Open();
            cmd.ExecuteNonQuery();
            con.Close();
        }
        /*Exm_OnlineExamTake Update Attend*/
        public static void UpdateExm_OnlineExamTake_Attend(Int64 OnlineExamTake_ID, bool OnlineExamTake_Attend)
        {
            // Changes only the attendance flag for one ID without loading the record first; no
            // count is returned, so an unknown ID passes silently unless the procedure raises an
            // error.
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateExm_OnlineExamTake_Attend", con);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@OnlineExamTake_ID", OnlineExamTake_ID);
            cmd.Parameters.AddWithValue("@OnlineExamTake_Attend", OnlineExamTake_Attend);
           
            con.Open();
            cmd.ExecuteNonQuery();
            con.Close();
        }
        /*Exm_OnlineExamTake Update Finished*/
        public static void UpdateExm_OnlineExamTake_Finished(Int64 OnlineExamTake_ID, bool OnlineExamTake_Finished)
        {
            // The only place this class writes Finished; like the attendance update, it neither
            // reads the record first nor reports whether a row matched.
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateExm_OnlineExamTake_Finished", con);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@OnlineExamTake_ID", OnlineExamTake_ID);
            cmd.Parameters.AddWithValue("@OnlineExamTake_Finished", OnlineExamTake_Finished);
           
            con.Open();
            cmd.ExecuteNonQuery();
            con.Close();
        }
    }
}
