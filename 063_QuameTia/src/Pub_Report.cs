/*
 * Stores and retrieves report definitions through SQL Server stored procedures, and holds a fixed
 * array of report names marked for branch-level access. Each static method opens its own
 * connection from the DefaultConnection string, runs one procedure and closes the connection, so
 * the static name array is the only state the calls share. Insert copies the generated ID into the
 * caller's object from the procedure's return value. The two select methods rebuild objects field
 * by field and skip NULL columns. Listing needs a company reference and can be narrowed by branch,
 * type and the branch flag.
 */
using System;
using System.Collections.Generic;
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
    /// <summary>
    /// Each instance mirrors one report row. The branch reference is the only nullable property, so
    /// a report can exist with no branch.
    /// </summary>
    public class Pub_Report
    {

        //brach level access
        public static string[] BranchReports = { "AdviceList", "Attendance", "CallerID",
      "ClassList", "ClassRegistration", "ContactList", 
      "DocumentSalary", "FreeExamAttendance", "FreeExamDetails", "FreeExamDetailsList", 
      "FreeExamDetailsSalary", "FreeExamScore", "Invoice", "Order", "PaymentCash", 
      "PaymentCheque", "PaymentDraft", "PaymentDue", "PersonelPayment", 
      "PersonelPaymentDetails", "PersonelPaymentSalary", "RecieveCash", 
      "RecieveCheque", "RecieveDraft", "Registration", "RegistrationCanceled", 
      "RegistrationSalary", "Score", "Statement", "Student", "TeacherPaymentSalary", "TeacherWork",
      "Transcript", "WaitingList", "WaitingListList", "WaitingListSalary",        
      "AccountReportB", "AttendanceReportB", "ClassFinancialReportB", 
      "ClassListReportB", "ClassSessionReportB", "CourseFinancialReportB",
      "CourseStatisticsReportB", "DiscountReportB", "FallReportB", 
      "FinalScoreReportB", "FinancialReportB", "FinancialStatusReportB", 
      "FinancialStatusSummaryReportB", "FinancialSummaryReportB", "FreeExamReportB", 
      "HonestyReportB", "InvoiceReportB", "InvoiceDetailsReportB", "OrderReportB", 
      "OrderDetailsReportB", "PaymentDueReportB", "RegistrationClassFinancialReportB", 
      "RegistrationClassSummaryFinancialReportB", "RegistrationListReportB", 
      "ScoreReportB", "StudentListReportB", "StuffReportB", "TeacherListReportB",
      "WaitingListReportB"
                                 };
        public long Report_ID
        {
            get;
            set;
        }

        public long Report_Company_Ref
        {
            get;
            set;
        }

        /// <summary>
        /// Stays null when the branch column is NULL, because the select methods assign it only for
        /// non-NULL values. It is also the optional branch filter in SelectAllPub_Report.
        /// </summary>
        public long? Report_Branch_Ref
        {
            get;
            set;
        }

        public String Report_Name
        {
            get;
            set;
        }

        public String Report_LName
        {
            get;
            set;
        }

        public String Report_File
        {
            get;
            set;
        }

        /// <summary>
        /// A byte, so a stored value outside 0 to 255 makes Convert.ToByte throw an
        /// OverflowException when a row is read.
        /// </summary>
        public byte Report_Type
        {
            get;
            set;
        }

        public String Report_Description
        {
            get;
            set;
        }

        /// <summary>
        /// Sent by InsertPub_Report but not by UpdatePub_Report, so this class sets it only when a
        /// row is created.
        /// </summary>
        public Boolean Report_Locked
        {
            get;
            set;
        }

        public Boolean Report_ForBranch
        {
            get;
            set;
        }

        public String Report_Language
        {
            get;
            set;
        }

        /// <summary>
        /// Returns ExecuteNonQuery's affected-row count, or -1 if the procedure turns row counting
        /// off. CanDeleteReport is a separate call and is not consulted here.
        /// </summary>
        public static int DeletePub_Report(long Report_ID)
        {

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeletePub_Report", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Report_ID", Report_ID);

            myConnection.Open();
            int result = myCommand.ExecuteNonQuery();
            myConnection.Close();

            return result;
        }

        /// <summary>
        /// Sends every property except the ID, including the locked flag and branch reference that
        /// updates leave out.
        /// </summary>
        public static void InsertPub_Report(ref Pub_Report report)
        {

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertPub_Report", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Report_Company_Ref", report.Report_Company_Ref);
            myCommand.Parameters.AddWithValue("@Report_Branch_Ref", report.Report_Branch_Ref);
            myCommand.Parameters.AddWithValue("@Report_Name", report.Report_Name);
            myCommand.Parameters.AddWithValue("@Report_LName", report.Report_LName);
            myCommand.Parameters.AddWithValue("@Report_File", report.Report_File);
            myCommand.Parameters.AddWithValue("@Report_Type", report.Report_Type);
            myCommand.Parameters.AddWithValue("@Report_Description", report.Report_Description);
            myCommand.Parameters.AddWithValue("@Report_Locked", report.Report_Locked);
            myCommand.Parameters.AddWithValue("@Report_ForBranch", report.Report_ForBranch);
            myCommand.Parameters.AddWithValue("@Report_Language", report.Report_Language);

            // The procedure's RETURN value carries the new ID, and its Value is populated only
            // after ExecuteNonQuery runs.
            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnValue.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(returnValue);

            myConnection.Open();
            myCommand.ExecuteNonQuery();

            // Writes the generated ID into the caller's object, so the same object can be passed
            // to update or delete afterwards.
            report.Report_ID = Convert.ToInt64(returnValue.Value);
            myConnection.Close();
        }

        /// <summary>
        /// Sends every editable property except the company reference, the branch reference and the
        /// locked flag, so this call cannot change those three. The ID selects the row.
        /// </summary>
        public static void UpdatePub_Report(Pub_Report report)
        {

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdatePub_Report", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Report_ID", report.Report_ID);

            myCommand.Parameters.AddWithValue("@Report_Name", report.Report_Name);
            myCommand.Parameters.AddWithValue("@Report_LName", report.Report_LName);
            myCommand.Parameters.AddWithValue("@Report_File", report.Report_File);
            myCommand.Parameters.AddWithValue("@Report_Type", report.Report_Type);
            myCommand.Parameters.AddWithValue("@Report_Description", report.Report_Description);
            myCommand.Parameters.AddWithValue("@Report_ForBranch", report.Report_ForBranch);
            myCommand.Parameters.AddWithValue("@Report_Language", report.Report_Language);

            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        public static List<Pub_Report> SelectAllPub_Report(long Report_Company_Ref, long? Report_Branch_Ref = null, byte? Report_Type = null, bool? Report_ForBranch = null)
        {

            List<Pub_Report> retLst = new List<Pub_Report>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllPub_Report", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Report_Company_Ref", Report_Company_Ref);

            if (Report_Branch_Ref != null)
            { myCommand.Parameters.AddWithValue("@Report_Branch_Ref", Report_Branch_Ref); }
            if (Report_Type != null)
            { myCommand.Parameters.AddWithValue("@Report_Type", Report_Type); }
            // The nullable bool separates "no filter" (null) from an explicit false, which is sent
            // as a real parameter value.
            if (Report_ForBranch != null)
            { myCommand.Parameters.AddWithValue("@Report_ForBranch", Report_ForBranch); }


            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();

            // Each row builds a fresh object. NULL columns are skipped, so they keep their
            // defaults: 0 for the IDs and type, false for both flags, and null for the strings and
            // Report_Branch_Ref.
            while (myReader.Read())
            {
                Pub_Report report = new Pub_Report();

                if (myReader["Report_ForBranch"] != DBNull.Value)
                    report.Report_ForBranch = Convert.ToBoolean(myReader["Report_ForBranch"]);
                if (myReader["Report_Locked"] != DBNull.Value)
                    report.Report_Locked = Convert.ToBoolean(myReader["Report_Locked"]);
                if (myReader["Report_Type"] != DBNull.Value)
                    report.Report_Type = Convert.ToByte(myReader["Report_Type"]);

                if (myReader["Report_ID"] != DBNull.Value)
                    report.Report_ID = Convert.ToInt64(myReader["Report_ID"]);
                if (myReader["Report_Branch_Ref"] != DBNull.Value)
                    report.Report_Branch_Ref = Convert.ToInt64(myReader["Report_Branch_Ref"]);
                if (myReader["Report_Company_Ref"] != DBNull.Value)
                    report.Report_Company_Ref = Convert.ToInt64(myReader["Report_Company_Ref"]);

                if (myReader["Report_Name"] != DBNull.Value)
                    report.Report_Name = Convert.ToString(myReader["Report_Name"]);
                if (myReader["Report_LName"] != DBNull.Value)
                    report.Report_LName = Convert.ToString(myReader["Report_LName"]);
                if (myReader["Report_File"] != DBNull.Value)
                    report.Report_File = Convert.ToString(myReader["Report_File"]);
                if (myReader["Report_Description"] != DBNull.Value)
                    report.Report_Description = Convert.ToString(myReader["Report_Description"]);
                if (myReader["Report_Language"] != DBNull.Value)
                    report.Report_Language = Convert.ToString(myReader["Report_Language"]);
                retLst.Add(report);
            }
            myReader.Close();
            myConnection.Close();
            return retLst;
        }

        /// <summary>
        /// Always returns a non-null object. When no row matches, every property keeps its default,
        /// for example Report_ID 0 and Report_Name null. Only the first row is read if the
        /// procedure returns more than one.
        /// </summary>
        public static Pub_Report SelectPub_Report(long Report_ID)
        {

            Pub_Report report = new Pub_Report();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectPub_Report", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Report_ID", Report_ID);

            myConnection.Open();

            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                if (myReader["Report_ForBranch"] != DBNull.Value)
                    report.Report_ForBranch = Convert.ToBoolean(myReader["Report_ForBranch"]);
                if (myReader["Report_Locked"] != DBNull.Value)
                    report.Report_Locked = Convert.ToBoolean(myReader["Report_Locked"]);
                if (myReader["Report_Type"] != DBNull.Value)
                    report.Report_Type = Convert.ToByte(myReader["Report_Type"]);

                if (myReader["Report_ID"] != DBNull.Value)
                    report.Report_ID = Convert.ToInt64(myReader["Report_ID"]);
                if (myReader["Report_Branch_Ref"] != DBNull.Value)
                    report.Report_Branch_Ref = Convert.ToInt64(myReader["Report_Branch_Ref"]);
                if (myReader["Report_Company_Ref"] != DBNull.Value)
                    report.Report_Company_Ref = Convert.ToInt64(myReader["Report_Company_Ref"]);

                if (myReader["Report_Name"] != DBNull.Value)
                    report.Report_Name = Convert.ToString(myReader["Report_Name"]);
                if (myReader["Report_LName"] != DBNull.Value)
                    report.Report_LName = Convert.ToString(myReader["Report_LName"]);
                if (myReader["Report_File"] != DBNull.Value)
                    report.Report_File = Convert.ToString(myReader["Report_File"]);
                if (myReader["Report_Description"] != DBNull.Value)
                    report.Report_Description = Convert.ToString(myReader["Report_Description"]);
                if (myReader["Report_Language"] != DBNull.Value)
                    report.Report_Language = Convert.ToString(myReader["Report_Language"]);
            }
            myReader.Close();
            myConnection.Close();
            return report;
        }

        /// <summary>
        /// Returns the first column of the first row as text. If no row comes back, or that column
        /// is NULL, the result is an empty string, because Convert.ToString maps DBNull to an empty
        /// string.
        /// </summary>
        public static String CanDeleteReport(long Report_ID)
        {

            string retVal = "";

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("CanDeleteReport", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Report_ID", Report_ID);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();

            if (myReader.Read())
            {
                retVal = Convert.ToString(myReader[0]);
            }
            myReader.Close();
            myConnection.Close();

            return retVal;
        }


    }
}
