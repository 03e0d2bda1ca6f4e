/*
 * Maps rows of a course-group table to Edu_CourseGroup objects and back. Every database step is
 * delegated to a stored procedure whose name matches the calling method. Each static method builds
 * its own SqlConnection from the "DefaultConnection" connection string, opens it just before
 * executing and closes it after reading, so no connection or state is shared between calls. Writes
 * go out through the insert, update, delete and two order procedures. Reads come back through
 * several select variants that differ only in the procedure called and the filter parameters sent.
 * All of them copy the same thirteen columns into a fresh instance per row and skip any column
 * that is NULL.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    /// <summary>
    /// Plain data carrier whose properties mirror the columns returned by the select procedures;
    /// the static methods never touch instance state except through the object a caller passes in
    /// or the objects they create and return.
    /// </summary>
    public class Edu_CourseGroup
    {
        /// <summary>
        /// Database key: filled from the insert procedure's RETURN value or from the CourseGroup_ID
        /// column on read, and it stays 0 on a new object until InsertEdu_CourseGroup runs.
        /// </summary>
        public long CourseGroup_ID { get; set; }
        /// <summary>
        /// Required on insert and sent by every list method as its fixed filter, but
        /// UpdateEdu_CourseGroup does not pass it, so an update cannot move a group to another
        /// company through its parameters.
        /// </summary>
        public long CourseGroup_Company_Ref { get; set; }
        /// <summary>
        /// The three nullable references and the three strings are the only properties that stay
        /// null when their column is NULL on read; the non-nullable longs and bools fall back to 0
        /// and false instead.
        /// </summary>
        public long? CourseGroup_Branch_Ref { get; set; }
        public long? CourseGroup_Department_Ref { get; set; }
        public long? CourseGroup_Parent_Ref { get; set; }
        public string CourseGroup_Name { get; set; }
        public string CourseGroup_LName { get; set; }
        /// <summary>
        /// Neither InsertEdu_CourseGroup nor UpdateEdu_CourseGroup sends this value; it is only
        /// read back from the select procedures, and the two order methods pass just the ID to
        /// their procedures, never this number.
        /// </summary>
        public long CourseGroup_Order { get; set; }
        /// <summary>
        /// Sent on insert and update, and also usable as an optional filter in
        /// SelectAllEdu_CourseGroup.
        /// </summary>
        public bool CourseGroup_Archive { get; set; }
        public string CourseGroup_Description { get; set; }
        /// <summary>
        /// These three flags are sent by insert and update, can each be a filter in
        /// SelectAllEdu_CourseGroup, and are read back by every select.
        /// </summary>
        public bool CourseGroup_StudentShowReg { get; set; }
        public bool CourseGroup_StudentShowWait { get; set; }
        public bool CourseGroup_ShowPortal { get; set; }

        /// <summary>
        /// Removes one group by key and returns the affected-row count that ExecuteNonQuery reports
        /// from the server. CanDeleteCourseGroup is a separate call and is not consulted here, so
        /// any check must be made by the caller beforehand.
        /// </summary>
        public static int DeleteEdu_CourseGroup(long CourseGroup_ID)
        {
            // The connection string is looked up on every call; if no "DefaultConnection" entry
            // exists the indexer returns null and reading ConnectionString throws
            // NullReferenceException before any database work starts.
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("DeleteEdu_CourseGroup", myConnection);
            // StoredProcedure makes the command text a procedure name, so each AddWithValue entry
            // is bound by name to the procedure's declared parameter rather than spliced into SQL
            // text.
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@CourseGroup_ID", CourseGroup_ID);

            myConnection.Open();
            // ExecuteNonQuery returns the row count the server reports for the procedure, which is
            // what the caller receives.
            int result = myCommand.ExecuteNonQuery();
            myConnection.Close();

            return result;
        }
        /// <summary>
        /// Only the ID is passed; whatever reordering happens is done inside the procedure, and the
        /// caller gets back the affected-row count from ExecuteNonQuery.
        /// </summary>
        public static int IncreaseEdu_CourseGroupOrder(long CourseGroup_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("IncreaseEdu_CourseGroupOrder", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@CourseGroup_ID", CourseGroup_ID);

            myConnection.Open();
            int result = myCommand.ExecuteNonQuery();
            myConnection.Close();

            return result;
        }
        /// <summary>
        /// Same shape as IncreaseEdu_CourseGroupOrder with a different procedure name: one ID
        /// parameter in, the affected-row count out.
        /// </summary>
        public static int DecreaseEdu_CourseGroupOrder(long CourseGroup_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("DecreaseEdu_CourseGroupOrder", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@CourseGroup_ID", CourseGroup_ID);

            myConnection.Open();
            int result = myCommand.ExecuteNonQuery();
            myConnection.Close();

            return result;
        }
        /// <summary>
        /// Sends every field except CourseGroup_ID and CourseGroup_Order, then writes the
        /// procedure's RETURN value into group.CourseGroup_ID. After the call, the caller's own
        /// object carries the new key and can be passed straight to UpdateEdu_CourseGroup or used
        /// with the ID-based methods.
        /// </summary>
        public static void InsertEdu_CourseGroup(ref Edu_CourseGroup group)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("InsertEdu_CourseGroup", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@CourseGroup_Company_Ref", group.CourseGroup_Company_Ref);
            myCommand.Parameters.AddWithValue("@CourseGroup_Branch_Ref", group.CourseGroup_Branch_Ref);
            myCommand.Parameters.AddWithValue("@CourseGroup_Department_Ref", group.CourseGroup_Department_Ref);
            myCommand.Parameters.AddWithValue("@CourseGroup_Parent_Ref", group.CourseGroup_Parent_Ref);
            myCommand.Parameters.AddWithValue("@CourseGroup_Name", group.CourseGroup_Name);
            myCommand.Parameters.AddWithValue("@CourseGroup_LName", group.CourseGroup_LName);
            myCommand.Parameters.AddWithValue("@CourseGroup_Archive", group.CourseGroup_Archive);
            myCommand.Parameters.AddWithValue("@CourseGroup_Description", group.CourseGroup_Description);
            myCommand.Parameters.AddWithValue("@CourseGroup_StudentShowReg", group.CourseGroup_StudentShowReg);
            myCommand.Parameters.AddWithValue("@CourseGroup_StudentShowWait", group.CourseGroup_StudentShowWait);
            myCommand.Parameters.AddWithValue("@CourseGroup_ShowPortal", group.CourseGroup_ShowPortal);


            // A ReturnValue parameter captures the integer the procedure hands back with RETURN;
            // BigInt matches the long property it is copied into.
            SqlParameter returnParameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnParameter.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(returnParameter);

            myConnection.Open();
            // The row count from ExecuteNonQuery is not used here; only the RETURN value matters
            // for an insert.
            myCommand.ExecuteNonQuery();
            // The return value is only populated once ExecuteNonQuery has finished, so this read
            // must come after the execute; a procedure ending in RETURN 42, for example, leaves
            // group.CourseGroup_ID equal to 42.
            group.CourseGroup_ID = System.Convert.ToInt64(returnParameter.Value);
            myConnection.Close();
        }
        /// <summary>
        /// Sends the key plus seven editable fields. Company, branch, department, parent and order
        /// are not passed, so this call's parameters cannot change them. Nothing is returned, so an
        /// ID that matches no row produces no signal here.
        /// </summary>
        public static void UpdateEdu_CourseGroup(Edu_CourseGroup group)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("UpdateEdu_CourseGroup", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@CourseGroup_ID", group.CourseGroup_ID);
            myCommand.Parameters.AddWithValue("@CourseGroup_Name", group.CourseGroup_Name);
            myCommand.Parameters.AddWithValue("@CourseGroup_LName", group.CourseGroup_LName);
            myCommand.Parameters.AddWithValue("@CourseGroup_Archive", group.CourseGroup_Archive);
            myCommand.Parameters.AddWithValue("@CourseGroup_Description", group.CourseGroup_Description);
            myCommand.Parameters.AddWithValue("@CourseGroup_StudentShowReg", group.CourseGroup_StudentShowReg);
            myCommand.Parameters.AddWithValue("@CourseGroup_StudentShowWait", group.CourseGroup_StudentShowWait);
            myCommand.Parameters.AddWithValue("@CourseGroup_ShowPortal", group.CourseGroup_ShowPortal);


            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
        public static List<Edu_CourseGroup> SelectAllEdu_CourseGroup(long CourseGroup_Company_Ref, long? CourseGroup_Branch_Ref = null, long? CourseGroup_Department_Ref = null, long? CourseGroup_Parent_Ref = null, bool? CourseGroup_Archive = null, bool? CourseGroup_StudentShowReg = null, bool? CourseGroup_StudentShowWait = null, bool? CourseGroup_ShowPortal = null)
        {
            List<Edu_CourseGroup> result = new List<Edu_CourseGroup>();

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("SelectAllEdu_CourseGroup", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@CourseGroup_Company_Ref", CourseGroup_Company_Ref);
            if (CourseGroup_Branch_Ref != null)
            {
                myCommand.Parameters.AddWithValue("@CourseGroup_Branch_Ref", CourseGroup_Branch_Ref);
            }
            if (CourseGroup_Department_Ref != null)
            {
                myCommand.Parameters.AddWithValue("@CourseGroup_Department_Ref", CourseGroup_Department_Ref);
            }
            if (CourseGroup_Parent_Ref != null)
            {
                myCommand.Parameters.AddWithValue("@CourseGroup_Parent_Ref", CourseGroup_Parent_Ref);
            }
            // A bool? filter is three-way: null leaves the parameter out, while true and false
            // both add it, so false is still a filter and not the same as omitting it.
            if (CourseGroup_Archive != null)
            {
                myCommand.Parameters.AddWithValue("@CourseGroup_Archive", CourseGroup_Archive);
            }
            if (CourseGroup_StudentShowReg != null)
            {
                myCommand.Parameters.AddWithValue("@CourseGroup_StudentShowReg", CourseGroup_StudentShowReg);
            }
            if (CourseGroup_StudentShowWait != null)
            {
                myCommand.Parameters.AddWithValue("@CourseGroup_StudentShowWait", CourseGroup_StudentShowWait);
            }
            if (CourseGroup_ShowPortal != null)
            {
                myCommand.Parameters.AddWithValue("@CourseGroup_ShowPortal", CourseGroup_ShowPortal);
            }

            myConnection.Open();
            // The reader is forward-only; each Read() advances one row and the loop stops when it
            // returns false, so the list keeps the order in which the procedure returns rows.
            SqlDataReader myReader = myCommand.ExecuteReader();
            while (myReader.Read())
            {
                Edu_CourseGroup temp = new Edu_CourseGroup();
                // Every column is looked up by name, so the result set must include all thirteen
                // columns or the indexer throws IndexOutOfRangeException; a NULL column just skips
                // its assignment and the property keeps its default.
                if (myReader["CourseGroup_Order"] != DBNull.Value)
                {
                    // Convert.ToInt32 requires the stored order to fit in 32 bits; the int is then
                    // widened into the long property.
                    temp.CourseGroup_Order = Convert.ToInt32(myReader["CourseGroup_Order"]);
                }
                if (myReader["CourseGroup_Archive"] != DBNull.Value)
                {
                    temp.CourseGroup_Archive = Convert.ToBoolean(myReader["CourseGroup_Archive"]);
                }
                if (myReader["CourseGroup_ShowPortal"] != DBNull.Value)
                {
                    temp.CourseGroup_ShowPortal = Convert.ToBoolean(myReader["CourseGroup_ShowPortal"]);
                }
                if (myReader["CourseGroup_StudentShowReg"] != DBNull.Value)
                {
                    temp.CourseGroup_StudentShowReg = Convert.ToBoolean(myReader["CourseGroup_StudentShowReg"]);
                }
                if (myReader["CourseGroup_StudentShowWait"] != DBNull.Value)
                {
                    temp.CourseGroup_StudentShowWait = Convert.ToBoolean(myReader["CourseGroup_StudentShowWait"]);
                }
                if (myReader["CourseGroup_ID"] != DBNull.Value)
                {
                    temp.CourseGroup_ID = Convert.ToInt64(myReader["CourseGroup_ID"]);
                }
                if (myReader["CourseGroup_Company_Ref"] != DBNull.Value)
                {
                    temp.CourseGroup_Company_Ref = Convert.ToInt64(myReader["CourseGroup_Company_Ref"]);
                }
                if (myReader["CourseGroup_Branch_Ref"] != DBNull.Value)
                {
                    temp.CourseGroup_Branch_Ref = Convert.ToInt64(myReader["CourseGroup_Branch_Ref"]);
                }
                if (myReader["CourseGroup_Department_Ref"] != DBNull.Value)
                {
                    temp.CourseGroup_Department_Ref = Convert.ToInt64(myReader["CourseGroup_Department_Ref"]);
                }
                if (myReader["CourseGroup_Parent_Ref"] != DBNull.Value)
                {
                    temp.CourseGroup_Parent_Ref = Convert.ToInt64(myReader["CourseGroup_Parent_Ref"]);
                }
                if (myReader["CourseGroup_Name"] != DBNull.Value)
                {
                    temp.CourseGroup_Name = Convert.ToString(myReader["CourseGroup_Name"]);
                }
                if (myReader["CourseGroup_LName"] != DBNull.Value)
                {
                    temp.CourseGroup_LName = Convert.ToString(myReader["CourseGroup_LName"]);
                }
                if (myReader["CourseGroup_Description"] != DBNull.Value)
                {
                    temp.CourseGroup_Description = Convert.ToString(myReader["CourseGroup_Description"]);
                }
                // The object is added even when every column was NULL, so the list always has
                // exactly one entry per row read.
                result.Add(temp);
            }
            // The list is fully built before the reader and connection close, so the returned
            // objects hold plain values and need nothing from the connection afterwards.
            myReader.Close();
            myConnection.Close();

            return result;
        }
        /// <summary>
        /// Reads at most one row. If the procedure returns nothing, the result is the
        /// default-constructed object with CourseGroup_ID 0 and null strings, not null, so a
        /// missing group shows up as ID 0.
        /// </summary>
        public static Edu_CourseGroup SelectEdu_CourseGroup(long CourseGroup_ID)
        {
            Edu_CourseGroup result = new Edu_CourseGroup();

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("SelectEdu_CourseGroup", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@CourseGroup_ID", CourseGroup_ID);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // if rather than while: only the first row is copied and any further rows are ignored.
            if (myReader.Read())
            {
                if (myReader["CourseGroup_Order"] != DBNull.Value)
                {
                    // The same 32-bit range applies here as in SelectAllEdu_CourseGroup.
                    result.CourseGroup_Order = Convert.ToInt32(myReader["CourseGroup_Order"]);
                }
                if (myReader["CourseGroup_Archive"] != DBNull.Value)
                {
                    result.CourseGroup_Archive = Convert.ToBoolean(myReader["CourseGroup_Archive"]);
                }
                if (myReader["CourseGroup_ShowPortal"] != DBNull.Value)
                {
                    result.CourseGroup_ShowPortal = Convert.ToBoolean(myReader["CourseGroup_ShowPortal"]);
                }
                if (myReader["CourseGroup_StudentShowReg"] != DBNull.Value)
                {
                    result.CourseGroup_StudentShowReg = Convert.ToBoolean(myReader["CourseGroup_StudentShowReg"]);
                }
                if (myReader["CourseGroup_StudentShowWait"] != DBNull.Value)
                {
                    result.CourseGroup_StudentShowWait = Convert.ToBoolean(myReader["CourseGroup_StudentShowWait"]);
                }
                if (myReader["CourseGroup_ID"] != DBNull.Value)
                {
                    result.CourseGroup_ID = Convert.ToInt64(myReader["CourseGroup_ID"]);
                }
                if (myReader["CourseGroup_Company_Ref"] != DBNull.Value)
                {
                    result.CourseGroup_Company_Ref = Convert.ToInt64(myReader["CourseGroup_Company_Ref"]);
                }
                if (myReader["CourseGroup_Branch_Ref"] != DBNull.Value)
                {
                    result.CourseGroup_Branch_Ref = Convert.ToInt64(myReader["CourseGroup_Branch_Ref"]);
                }
                if (myReader["CourseGroup_Department_Ref"] != DBNull.Value)
                {
                    result.CourseGroup_Department_Ref = Convert.ToInt64(myReader["CourseGroup_Department_Ref"]);
                }
                if (myReader["CourseGroup_Parent_Ref"] != DBNull.Value)
                {
                    result.CourseGroup_Parent_Ref = Convert.ToInt64(myReader["CourseGroup_Parent_Ref"]);
                }
                if (myReader["CourseGroup_Name"] != DBNull.Value)
                {
                    result.CourseGroup_Name = Convert.ToString(myReader["CourseGroup_Name"]);
                }
                if (myReader["CourseGroup_LName"] != DBNull.Value)
                {
                    result.CourseGroup_LName = Convert.ToString(myReader["CourseGroup_LName"]);
                }
                if (myReader["CourseGroup_Description"] != DBNull.Value)
                {
                    result.CourseGroup_Description = Convert.ToString(myReader["CourseGroup_Description"]);
                }
            }
            // When Read() returned false, this returns the untouched instance created at the top
            // of the method.
            myReader.Close();
            myConnection.Close();

            return result;
        }
        /// <summary>
        /// Both company and branch are always sent, with no optional filters. The row mapping
        /// copies the same columns as SelectAllEdu_CourseGroup, but converts CourseGroup_Order with
        /// Convert.ToInt64, so any value in long range is accepted.
        /// </summary>
        public static List<Edu_CourseGroup> SelectAllEdu_CourseGroupForBranch(long CourseGroup_Company_Ref, long CourseGroup_Branch_Ref)
        {
            List<Edu_CourseGroup> result = new List<Edu_CourseGroup>();

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("SelectAllEdu_CourseGroupForBranch", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@CourseGroup_Company_Ref", CourseGroup_Company_Ref);
            myCommand.Parameters.AddWithValue("@CourseGroup_Branch_Ref", CourseGroup_Branch_Ref);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            while (myReader.Read())
            {
                Edu_CourseGroup temp = new Edu_CourseGroup();
                if (myReader["CourseGroup_Archive"] != DBNull.Value)
                {
                    temp.CourseGroup_Archive = Convert.ToBoolean(myReader["CourseGroup_Archive"]);
                }
                if (myReader["CourseGroup_ShowPortal"] != DBNull.Value)
                {
                    temp.CourseGroup_ShowPortal = Convert.ToBoolean(myReader["CourseGroup_ShowPortal"]);
                }
                if (myReader["CourseGroup_StudentShowReg"] != DBNull.Value)
                {
                    temp.CourseGroup_StudentShowReg = Convert.ToBoolean(myReader["CourseGroup_StudentShowReg"]);
                }
                if (myReader["CourseGroup_StudentShowWait"] != DBNull.Value)
                {
                    temp.CourseGroup_StudentShowWait = Convert.ToBoolean(myReader["CourseGroup_StudentShowWait"]);
                }
                if (myReader["CourseGroup_ID"] != DBNull.Value)
                {
                    temp.CourseGroup_ID = Convert.ToInt64(myReader["CourseGroup_ID"]);
                }
                if (myReader["CourseGroup_Company_Ref"] != DBNull.Value)
                {
                    temp.CourseGroup_Company_Ref = Convert.ToInt64(myReader["CourseGroup_Company_Ref"]);
                }
                if (myReader["CourseGroup_Branch_Ref"] != DBNull.Value)
                {
                    temp.CourseGroup_Branch_Ref = Convert.ToInt64(myReader["CourseGroup_Branch_Ref"]);
                }
                if (myReader["CourseGroup_Department_Ref"] != DBNull.Value)
                {
                    temp.CourseGroup_Department_Ref = Convert.ToInt64(myReader["CourseGroup_Department_Ref"]);
                }
                if (myReader["CourseGroup_Parent_Ref"] != DBNull.Value)
                {
                    temp.CourseGroup_Parent_Ref = Convert.ToInt64(myReader["CourseGroup_Parent_Ref"]);
                }
                if (myReader["CourseGroup_Order"] != DBNull.Value)
                {
                    temp.CourseGroup_Order = Convert.ToInt64(myReader["CourseGroup_Order"]);
                }
                if (myReader["CourseGroup_Name"] != DBNull.Value)
                {
                    temp.CourseGroup_Name = Convert.ToString(myReader["CourseGroup_Name"]);
                }
                if (myReader["CourseGroup_LName"] != DBNull.Value)
                {
                    temp.CourseGroup_LName = Convert.ToString(myReader["CourseGroup_LName"]);
                }
                if (myReader["CourseGroup_Description"] != DBNull.Value)
                {
                    temp.CourseGroup_Description = Convert.ToString(myReader["CourseGroup_Description"]);
                }
                result.Add(temp);
            }
            myReader.Close();
            myConnection.Close();

            return result;
        }
        /// <summary>
        /// Only the company key is sent; rows are mapped as in SelectAllEdu_CourseGroupForBranch,
        /// and no rows gives an empty list.
        /// </summary>
        public static List<Edu_CourseGroup> SelectAllEdu_CourseGroupForCompany(long CourseGroup_Company_Ref)
        {
            List<Edu_CourseGroup> result = new List<Edu_CourseGroup>();

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("SelectAllEdu_CourseGroupForCompany", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@CourseGroup_Company_Ref", CourseGroup_Company_Ref);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            while (myReader.Read())
            {
                Edu_CourseGroup temp = new Edu_CourseGroup();
                if (myReader["CourseGroup_Archive"] != DBNull.Value)
                {
                    temp.CourseGroup_Archive = Convert.ToBoolean(myReader["CourseGroup_Archive"]);
                }
                if (myReader["CourseGroup_StudentShowReg"] != DBNull.Value)
                {
                    temp.CourseGroup_StudentShowReg = Convert.ToBoolean(myReader["CourseGroup_StudentShowReg"]);
                }
                if (myReader["CourseGroup_StudentShowWait"] != DBNull.Value)
                {
                    temp.CourseGroup_StudentShowWait = Convert.ToBoolean(myReader["CourseGroup_StudentShowWait"]);
                }
                if (myReader["CourseGroup_ShowPortal"] != DBNull.Value)
                {
                    temp.CourseGroup_ShowPortal = Convert.ToBoolean(myReader["CourseGroup_ShowPortal"]);
                }
                if (myReader["CourseGroup_ID"] != DBNull.Value)
                {
                    temp.CourseGroup_ID = Convert.ToInt64(myReader["CourseGroup_ID"]);
                }
                if (myReader["CourseGroup_Company_Ref"] != DBNull.Value)
                {
                    temp.CourseGroup_Company_Ref = Convert.ToInt64(myReader["CourseGroup_Company_Ref"]);
                }
                if (myReader["CourseGroup_Branch_Ref"] != DBNull.Value)
                {
                    temp.CourseGroup_Branch_Ref = Convert.ToInt64(myReader["CourseGroup_Branch_Ref"]);
                }
                if (myReader["CourseGroup_Department_Ref"] != DBNull.Value)
                {
                    temp.CourseGroup_Department_Ref = Convert.ToInt64(myReader["CourseGroup_Department_Ref"]);
                }
                if (myReader["CourseGroup_Parent_Ref"] != DBNull.Value)
                {
                    temp.CourseGroup_Parent_Ref = Convert.ToInt64(myReader["CourseGroup_Parent_Ref"]);
                }
                if (myReader["CourseGroup_Order"] != DBNull.Value)
                {
                    temp.CourseGroup_Order = Convert.ToInt64(myReader["CourseGroup_Order"]);
                }
                if (myReader["CourseGroup_Name"] != DBNull.Value)
                {
                    temp.CourseGroup_Name = Convert.ToString(myReader["CourseGroup_Name"]);
                }
                if (myReader["CourseGroup_LName"] != DBNull.Value)
                {
                    temp.CourseGroup_LName = Convert.ToString(myReader["CourseGroup_LName"]);
                }
                if (myReader["CourseGroup_Description"] != DBNull.Value)
                {
                    temp.CourseGroup_Description = Convert.ToString(myReader["CourseGroup_Description"]);
                }
                result.Add(temp);
            }
            myReader.Close();
            myConnection.Close();

            return result;
        }
        public static List<Edu_CourseGroup> SelectAllEdu_CourseGroupForStudent(long Student_ID, long CourseGroup_Company_Ref, long CourseGroup_Branch_Ref, long? CourseGroup_Department_Ref = null, bool CheckCondition = false)
        {
            List<Edu_CourseGroup> result = new List<Edu_CourseGroup>();

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("SelectAllEdu_CourseGroupForStudent", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@Student_ID", Student_ID);
            myCommand.Parameters.AddWithValue("@CourseGroup_Company_Ref", CourseGroup_Company_Ref);
            myCommand.Parameters.AddWithValue("@CourseGroup_Branch_Ref", CourseGroup_Branch_Ref);
            // Department follows the same rule as in SelectAllEdu_CourseGroup: a null value omits
            // the parameter entirely.
            if (CourseGroup_Department_Ref != null)
            {
                myCommand.Parameters.AddWithValue("@CourseGroup_Department_Ref", CourseGroup_Department_Ref);
            }
            myCommand.Parameters.AddWithValue("@CheckCondition", CheckCondition);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            while (myReader.Read())
            {
                Edu_CourseGroup temp = new Edu_CourseGroup();
                if (myReader["CourseGroup_ShowPortal"] != DBNull.Value)
                {
                    temp.CourseGroup_ShowPortal = Convert.ToBoolean(myReader["CourseGroup_ShowPortal"]);
                }
                if (myReader["CourseGroup_Archive"] != DBNull.Value)
                {
                    temp.CourseGroup_Archive = Convert.ToBoolean(myReader["CourseGroup_Archive"]);
                }
                if (myReader["CourseGroup_StudentShowReg"] != DBNull.Value)
                {
                    temp.CourseGroup_StudentShowReg = Convert.ToBoolean(myReader["CourseGroup_StudentShowReg"]);
                }
                if (myReader["CourseGroup_StudentShowWait"] != DBNull.Value)
                {
                    temp.CourseGroup_StudentShowWait = Convert.ToBoolean(myReader["CourseGroup_StudentShowWait"]);
                }
                if (myReader["CourseGroup_ID"] != DBNull.Value)
                {
                    temp.CourseGroup_ID = Convert.ToInt64(myReader["CourseGroup_ID"]);
                }
                if (myReader["CourseGroup_Company_Ref"] != DBNull.Value)
                {
                    temp.CourseGroup_Company_Ref = Convert.ToInt64(myReader["CourseGroup_Company_Ref"]);
                }
                if (myReader["CourseGroup_Branch_Ref"] != DBNull.Value)
                {
                    temp.CourseGroup_Branch_Ref = Convert.ToInt64(myReader["CourseGroup_Branch_Ref"]);
                }
                if (myReader["CourseGroup_Department_Ref"] != DBNull.Value)
                {
                    temp.CourseGroup_Department_Ref = Convert.ToInt64(myReader["CourseGroup_Department_Ref"]);
                }
                if (myReader["CourseGroup_Parent_Ref"] != DBNull.Value)
                {
                    temp.CourseGroup_Parent_Ref = Convert.ToInt64(myReader["CourseGroup_Parent_Ref"]);
                }
                if (myReader["CourseGroup_Order"] != DBNull.Value)
                {
                    temp.CourseGroup_Order = Convert.ToInt64(myReader["CourseGroup_Order"]);
                }
                if (myReader["CourseGroup_Name"] != DBNull.Value)
                {
                    temp.CourseGroup_Name = Convert.ToString(myReader["CourseGroup_Name"]);
                }
                if (myReader["CourseGroup_LName"] != DBNull.Value)
                {
                    temp.CourseGroup_LName = Convert.ToString(myReader["CourseGroup_LName"]);
                }
                if (myReader["CourseGroup_Description"] != DBNull.Value)
                {
                    temp.CourseGroup_Description = Convert.ToString(myReader["CourseGroup_Description"]);
                }
                result.Add(temp);
            }
            myReader.Close();
            myConnection.Close();

            return result;
        }
        /// <summary>
        /// Reads the first column of the first row as text. If no row comes back, the initial "" is
        /// returned unchanged, and a NULL in that column also becomes "" because Convert.ToString
        /// of DBNull.Value yields an empty string.
        /// </summary>
        public static string CanDeleteCourseGroup(long CourseGroup_ID)
        {
            string result = "";

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("CanDeleteCourseGroup", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@CourseGroup_ID", CourseGroup_ID);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                // Index 0 rather than a name, so the column may have any name as long as it comes
                // first; a non-string value is turned into text by Convert.ToString.
                result = Convert.ToString(myReader[0]);
            }
            myReader.Close();
            myConnection.Close();

            return result;
        }
    }
}
