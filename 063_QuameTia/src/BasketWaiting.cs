/*
 * Loads the rows of the Portal_SelectBasketWaiting stored procedure for one branch, optionally
 * narrowed to a customer or a guest, and turns each row into a flat BasketWaiting object whose
 * properties match the result columns by name. The static method opens a connection from the
 * DefaultConnection connection string, adds the optional filters only when they are given, and
 * reads every row. It copies each column only when it is not DBNull, so a null column leaves its
 * property at the type default: zero, false, DateTime.MinValue or null. It then closes the reader
 * and connection and returns the list.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    public class BasketWaiting
    {
        /// <summary>
        /// Nullable so that a row with no guest keeps null here instead of Guid.Empty.
        /// </summary>
        public System.Nullable<System.Guid> Basket_GuestID { get; set; }
        /// <summary>
        /// Plain int and decimal properties cannot tell a NULL column from a real zero, since both
        /// end up as 0 after mapping.
        /// </summary>
        public int Course_SessionCount { get; set; }
        public int Course_Duration { get; set; }
        public int BasketDtl_SessionCount { get; set; }
        public decimal Course_Salary { get; set; }
        public decimal Course_SalaryPerSession { get; set; }
        public decimal Course_ForceSalary { get; set; }
        public decimal BasketDtl_Salary { get; set; }
        public decimal BasketDtl_SessionSalary { get; set; }
        /// <summary>
        /// Stays DateTime.MinValue when the Basket_Date column is NULL.
        /// </summary>
        public System.DateTime Basket_Date { get; set; }
        public bool BasketDtl_Ok { get; set; }
        public long CourseGroup_ID { get; set; }
        /// <summary>
        /// Nullable long references keep NULL columns as null, unlike the plain long IDs, which
        /// fall back to 0.
        /// </summary>
        public System.Nullable<long> BasketDtl_Department_Ref { get; set; }
        public System.Nullable<long> Department_Branch_Ref { get; set; }
        public long Basket_ID { get; set; }
        public System.Nullable<long> Basket_Customer_Ref { get; set; }
        public long BasketDtl_ID { get; set; }
        public long BasketDtl_Basket_Ref { get; set; }
        public long BasketDtl_ItemID { get; set; }
        public System.Nullable<long> BasketDtl_Term_Ref { get; set; }
        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        public string Department_Name { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }
        public string Course_StandardCode { get; set; }
        public string CourseGroup_Name { get; set; }
        public string BasketDtl_TableName { get; set; }

        public static List<BasketWaiting> Portal_SelectBasketWaiting(long Branch_ID, long? Basket_Customer_Ref = null, Guid? Basket_GuestID = null)
        {
            List<BasketWaiting> values = new List<BasketWaiting>();
            SqlConnection myConnection = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("Portal_SelectBasketWaiting", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            // The customer and guest checks are independent, so both, one or neither may be sent.
            if (Basket_Customer_Ref != null)
                myCommand.Parameters.AddWithValue("@Basket_Customer_Ref", Basket_Customer_Ref);
            if (Basket_GuestID != null)
                myCommand.Parameters.AddWithValue("@Basket_GuestID", Basket_GuestID);
            myConnection.Open();
            // The reader indexer looks up columns by name. Every column read below must be present
            // in the procedure's result set, or the indexer throws IndexOutOfRangeException.
            SqlDataReader myReader = myCommand.ExecuteReader();
            while (myReader.Read())
            {
                BasketWaiting basketWaiting = new BasketWaiting();
                // The value goes through its string form, and Guid.Parse throws FormatException on
                // text that is not a GUID.
                if (myReader["Basket_GuestID"] != DBNull.Value)
                    basketWaiting.Basket_GuestID = Guid.Parse(myReader["Basket_GuestID"].ToString());
                // Each column follows the same pattern: it is copied only when not DBNull, and
                // converted with the Convert method for the property's type.
                if (myReader["Course_SessionCount"] != DBNull.Value)
                    basketWaiting.Course_SessionCount = Convert.ToInt32(myReader["Course_SessionCount"]);
                if (myReader["Course_Duration"] != DBNull.Value)
                    basketWaiting.Course_Duration = Convert.ToInt32(myReader["Course_Duration"]);
                if (myReader["BasketDtl_SessionCount"] != DBNull.Value)
                    basketWaiting.BasketDtl_SessionCount = Convert.ToInt32(myReader["BasketDtl_SessionCount"]);
                if (myReader["Course_Salary"] != DBNull.Value)
                    basketWaiting.Course_Salary = Convert.ToDecimal(myReader["Course_Salary"]);
                if (myReader["Course_SalaryPerSession"] != DBNull.Value)
                    basketWaiting.Course_SalaryPerSession = Convert.ToDecimal(myReader["Course_SalaryPerSession"]);
                if (myReader["Course_ForceSalary"] != DBNull.Value)
                    basketWaiting.Course_ForceSalary = Convert.ToDecimal(myReader["Course_ForceSalary"]);
                if (myReader["BasketDtl_Salary"] != DBNull.Value)
                    basketWaiting.BasketDtl_Salary = Convert.ToDecimal(myReader["BasketDtl_Salary"]);
                if (myReader["BasketDtl_SessionSalary"] != DBNull.Value)
                    basketWaiting.BasketDtl_SessionSalary = Convert.ToDecimal(myReader["BasketDtl_SessionSalary"]);
                if (myReader["Basket_Date"] != DBNull.Value)
                    basketWaiting.Basket_Date = Convert.ToDateTime(myReader["Basket_Date"]);
                // Convert.ToBoolean maps a bit column to true or false. A NULL value leaves the
                // property false, the same as a stored false.
                if (myReader["BasketDtl_Ok"] != DBNull.Value)
                    basketWaiting.BasketDtl_Ok = Convert.ToBoolean(myReader["BasketDtl_Ok"]);
                if (myReader["CourseGroup_ID"] != DBNull.Value)
                    basketWaiting.CourseGroup_ID = Convert.ToInt64(myReader["CourseGroup_ID"]);
                if (myReader["BasketDtl_Department_Ref"] != DBNull.Value)
                    basketWaiting.BasketDtl_Department_Ref = Convert.ToInt64(myReader["BasketDtl_Department_Ref"]);
                if (myReader["Department_Branch_Ref"] != DBNull.Value)
                    basketWaiting.Department_Branch_Ref = Convert.ToInt64(myReader["Department_Branch_Ref"]);
                if (myReader["Basket_ID"] != DBNull.Value)
                    basketWaiting.Basket_ID = Convert.ToInt64(myReader["Basket_ID"]);
                if (myReader["Basket_Customer_Ref"] != DBNull.Value)
                    basketWaiting.Basket_Customer_Ref = Convert.ToInt64(myReader["Basket_Customer_Ref"]);
                if (myReader["BasketDtl_ID"] != DBNull.Value)
                    basketWaiting.BasketDtl_ID = Convert.ToInt64(myReader["BasketDtl_ID"]);
                if (myReader["BasketDtl_Basket_Ref"] != DBNull.Value)
                    basketWaiting.BasketDtl_Basket_Ref = Convert.ToInt64(myReader["BasketDtl_Basket_Ref"]);
                if (myReader["BasketDtl_ItemID"] != DBNull.Value)
                    basketWaiting.BasketDtl_ItemID = Convert.ToInt64(myReader["BasketDtl_ItemID"]);
                if (myReader["BasketDtl_Term_Ref"] != DBNull.Value)
                    basketWaiting.BasketDtl_Term_Ref = Convert.ToInt64(myReader["BasketDtl_Term_Ref"]);
                // String properties stay null, not empty, when the column is NULL.
                if (myReader["Course_Name"] != DBNull.Value)
                    basketWaiting.Course_Name = Convert.ToString(myReader["Course_Name"]);
                if (myReader["Course_LName"] != DBNull.Value)
                    basketWaiting.Course_LName = Convert.ToString(myReader["Course_LName"]);
                if (myReader["Department_Name"] != DBNull.Value)
                    basketWaiting.Department_Name = Convert.ToString(myReader["Department_Name"]);
                if (myReader["Branch_Name"] != DBNull.Value)
                    basketWaiting.Branch_Name = Convert.ToString(myReader["Branch_Name"]);
                if (myReader["Branch_LName"] != DBNull.Value)
                    basketWaiting.Branch_LName = Convert.ToString(myReader["Branch_LName"]);
                if (myReader["Course_StandardCode"] != DBNull.Value)
                    basketWaiting.Course_StandardCode = Convert.ToString(myReader["Course_StandardCode"]);
                if (myReader["CourseGroup_Name"] != DBNull.Value)
                    basketWaiting.CourseGroup_Name = Convert.ToString(myReader["CourseGroup_Name"]);
                if (myReader["BasketDtl_TableName"] != DBNull.Value)
                    basketWaiting.BasketDtl_TableName = Convert.ToString(myReader["BasketDtl_TableName"]);
                // Each row yields one new object, added in the order the procedure returns rows.
                values.Add(basketWaiting);
            }
            // The reader is closed before its connection. Both closes run only when no earlier
            // step threw.
            myReader.Close();
            myConnection.Close();
            // The list is empty, never null, when the procedure returns no rows.
            return values;
        }
    }
}
