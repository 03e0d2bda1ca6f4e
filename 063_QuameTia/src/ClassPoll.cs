/*
 * Loads poll rows for a student's classes from the Portal_SelectStudentClassPolls stored procedure
 * and turns each row into a ClassPoll object that carries registration, class, course, teacher,
 * term and poll fields. The static method builds the command with required customer, branch and
 * answered filters plus up to three optional ones. It opens a connection from the
 * DefaultConnection string and reads the result set row by row, copying each non-NULL column into
 * the property of the same name. Nothing is cached or shared between calls: each call opens its
 * own connection and returns a new list.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
public class ClassPoll
{

	/// <summary>
	/// Each property is set from the column whose name matches it exactly. When that column is NULL
	/// the setter is skipped, so value-type properties keep their defaults (DateTime.MinValue, 0,
	/// false) and strings stay null, and callers cannot tell these apart from a stored zero or
	/// false.
	/// </summary>
	public DateTime Registration_RegDate { get; set; }
	/// <summary>
	/// Nullable, so a NULL cancel date stays null; Registration_RegDate above is not nullable and
	/// becomes DateTime.MinValue instead.
	/// </summary>
	public DateTime? Registration_CancelDate { get; set; }
	public int Registration_SessionCount { get; set; }
	public int Registration_Tax { get; set; }
	public int Registration_ForceTax { get; set; }
	public decimal Registration_Salary { get; set; }
	public decimal Registration_SessionSalary { get; set; }
	public decimal Registration_CancelWage { get; set; }
	public decimal Registration_OrgSalary { get; set; }
	/// <summary>
	/// The four class dates are nullable, so a missing date reads as null rather than
	/// DateTime.MinValue.
	/// </summary>
	public DateTime? Class_BeginDate { get; set; }
	public DateTime? Class_MidTermDate { get; set; }
	public DateTime? Class_EndDate { get; set; }
	public DateTime? Class_ExamDate { get; set; }
	public double Registration_Score { get; set; }
	public double Registration_Unit { get; set; }
	public bool Registration_Canceled { get; set; }
	public bool Registration_Suspended { get; set; }
	public bool Registration_IsCompany { get; set; }
	public bool Registration_Ok { get; set; }
	public bool ClassPollRel_Transcript { get; set; }
	public bool ClassPollRel_Registration { get; set; }
	public bool Poll_ForAdvice { get; set; }
	public long Registration_ID { get; set; }
	public long Registration_Class_Ref { get; set; }
	public long Registration_Student_Ref { get; set; }
	/// <summary>
	/// These nullable references stay null when their column is NULL, while non-nullable ids such
	/// as Registration_ID or Class_ID fall back to 0.
	/// </summary>
	public long? Registration_User_Ref { get; set; }
	public long? Registration_Exam_Ref { get; set; }
	public long ClassPollRel_ID { get; set; }
	public long ClassPollRel_Poll_Ref { get; set; }
	public long Class_Branch_Ref { get; set; }
	public long? Teacher_ID { get; set; }
	public long? Registration_ExamScore_Ref { get; set; }
	public long Class_ID { get; set; }
	public long Class_Term_Ref { get; set; }
	public long Class_Course_Ref { get; set; }
	public long Class_ClassType_Ref { get; set; }
	public long CourseGroup_ID { get; set; }
	public string Registration_CancelDesc { get; set; }
	public string Registration_Description { get; set; }
	public string ClassType_Name { get; set; }
	public string CourseGroup_Name { get; set; }
	public string Class_Title { get; set; }
	public string Class_Property { get; set; }
	public string Course_Name { get; set; }
	public string Course_LName { get; set; }
	public string Teacher_NCode { get; set; }
	public string Teacher_FName { get; set; }
	public string Teacher_LName { get; set; }
	public string Teacher_LFName { get; set; }
	public string Teacher_LLName { get; set; }
	public string Term_Name { get; set; }
	public string Term_LName { get; set; }
	public string Department_Name { get; set; }
	public string Poll_Title { get; set; }
	public string Poll_Description { get; set; }
	public string Teacher_Code { get; set; }


	/// <summary>
	/// Returns one ClassPoll per row in the order the procedure yields them, and an empty list,
	/// never null, when there are no rows. Customer_ID, Branch_ID and IsAnwsered are always sent.
	/// Class_ID, ForceRegister and ForceReportCard are sent only when they have a value, so leaving
	/// one null omits the parameter altogether rather than sending NULL.
	/// </summary>
	public static List<ClassPoll> Portal_SelectStudentClassPolls(long Customer_ID, long Branch_ID, bool IsAnwsered, long? Class_ID = null, bool? ForceRegister = null, bool? ForceReportCard = null)
	{
		List<ClassPoll> returnValue = new List<ClassPoll>();
		// The connection string is read from the DefaultConnection configuration entry on every
		// call; if that entry is absent the indexer returns null and reading ConnectionString
		// throws.
		SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
		SqlCommand myCommand = new SqlCommand("Portal_SelectStudentClassPolls", myConnection);
		myCommand.CommandType = CommandType.StoredProcedure;

		myCommand.Parameters.AddWithValue("@Customer_ID", Customer_ID);
		myCommand.Parameters.AddWithValue("@Branch_ID", Branch_ID);

		// HasValue decides whether the parameter exists at all: for example, Class_ID = 42 adds
		// @Class_ID = 42, while Class_ID = null leaves it out.
		if (Class_ID.HasValue)
			myCommand.Parameters.AddWithValue("@Class_ID", Class_ID);
		if (ForceRegister.HasValue)
			myCommand.Parameters.AddWithValue("@ForceRegister", ForceRegister);
		if (ForceReportCard.HasValue)
			myCommand.Parameters.AddWithValue("@ForceReportCard", ForceReportCard);
		// The parameter keeps the spelling @IsAnwsered, because stored procedure parameters are
		// bound by name and this one must match the procedure's declaration exactly.
		myCommand.Parameters.AddWithValue("@IsAnwsered", IsAnwsered);

		// ExecuteReader needs an open connection, and the reader keeps using it until it is closed
		// after the loop.
		myConnection.Open();
		SqlDataReader myReader = myCommand.ExecuteReader();
		while (myReader.Read())
		{
			// A fresh object per row, so a NULL column leaves that property at its default instead
			// of carrying over the previous row's value.
			ClassPoll returnItem = new ClassPoll();

			// Every column named here must exist in the result set, because the string indexer
			// throws IndexOutOfRangeException for an unknown name; the DBNull test guards only
			// NULL values, not missing columns.
			if (myReader["Registration_RegDate"] != DBNull.Value)
				returnItem.Registration_RegDate = Convert.ToDateTime(myReader["Registration_RegDate"]);
			if (myReader["Registration_CancelDate"] != DBNull.Value)
				returnItem.Registration_CancelDate = Convert.ToDateTime(myReader["Registration_CancelDate"]);
			if (myReader["Registration_SessionCount"] != DBNull.Value)
				returnItem.Registration_SessionCount = Convert.ToInt32(myReader["Registration_SessionCount"]);
			if (myReader["Registration_Tax"] != DBNull.Value)
				returnItem.Registration_Tax = Convert.ToInt32(myReader["Registration_Tax"]);
			if (myReader["Registration_ForceTax"] != DBNull.Value)
				returnItem.Registration_ForceTax = Convert.ToInt32(myReader["Registration_ForceTax"]);
			if (myReader["Registration_Salary"] != DBNull.Value)
				returnItem.Registration_Salary = Convert.ToDecimal(myReader["Registration_Salary"]);
			if (myReader["Registration_SessionSalary"] != DBNull.Value)
				returnItem.Registration_SessionSalary = Convert.ToDecimal(myReader["Registration_SessionSalary"]);
			if (myReader["Registration_CancelWage"] != DBNull.Value)
				returnItem.Registration_CancelWage = Convert.ToDecimal(myReader["Registration_CancelWage"]);
			if (myReader["Registration_OrgSalary"] != DBNull.Value)
				returnItem.Registration_OrgSalary = Convert.ToDecimal(myReader["Registration_OrgSalary"]);
			if (myReader["Class_BeginDate"] != DBNull.Value)
				returnItem.Class_BeginDate = Convert.ToDateTime(myReader["Class_BeginDate"]);
			if (myReader["Class_MidTermDate"] != DBNull.Value)
				returnItem.Class_MidTermDate = Convert.ToDateTime(myReader["Class_MidTermDate"]);
			if (myReader["Class_EndDate"] != DBNull.Value)
				returnItem.Class_EndDate = Convert.ToDateTime(myReader["Class_EndDate"]);
			if (myReader["Class_ExamDate"] != DBNull.Value)
				returnItem.Class_ExamDate = Convert.ToDateTime(myReader["Class_ExamDate"]);
			if (myReader["Registration_Score"] != DBNull.Value)
				returnItem.Registration_Score = Convert.ToSingle(myReader["Registration_Score"]);
			if (myReader["Registration_Unit"] != DBNull.Value)
				returnItem.Registration_Unit = Convert.ToSingle(myReader["Registration_Unit"]);
			if (myReader["Registration_Canceled"] != DBNull.Value)
				returnItem.Registration_Canceled = Convert.ToBoolean(myReader["Registration_Canceled"]);
			if (myReader["Registration_Suspended"] != DBNull.Value)
				returnItem.Registration_Suspended = Convert.ToBoolean(myReader["Registration_Suspended"]);
			if (myReader["Registration_IsCompany"] != DBNull.Value)
				returnItem.Registration_IsCompany = Convert.ToBoolean(myReader["Registration_IsCompany"]);
			if (myReader["Registration_Ok"] != DBNull.Value)
				returnItem.Registration_Ok = Convert.ToBoolean(myReader["Registration_Ok"]);
			if (myReader["ClassPollRel_Transcript"] != DBNull.Value)
				returnItem.ClassPollRel_Transcript = Convert.ToBoolean(myReader["ClassPollRel_Transcript"]);
			if (myReader["ClassPollRel_Registration"] != DBNull.Value)
				returnItem.ClassPollRel_Registration = Convert.ToBoolean(myReader["ClassPollRel_Registration"]);
			if (myReader["Poll_ForAdvice"] != DBNull.Value)
				returnItem.Poll_ForAdvice = Convert.ToBoolean(myReader["Poll_ForAdvice"]);
			if (myReader["Registration_ID"] != DBNull.Value)
				returnItem.Registration_ID = Convert.ToInt64(myReader["Registration_ID"]);
			if (myReader["Registration_Class_Ref"] != DBNull.Value)
				returnItem.Registration_Class_Ref = Convert.ToInt64(myReader["Registration_Class_Ref"]);
			if (myReader["Registration_Student_Ref"] != DBNull.Value)
				returnItem.Registration_Student_Ref = Convert.ToInt64(myReader["Registration_Student_Ref"]);
			if (myReader["Registration_User_Ref"] != DBNull.Value)
				returnItem.Registration_User_Ref = Convert.ToInt64(myReader["Registration_User_Ref"]);
			if (myReader["Registration_Exam_Ref"] != DBNull.Value)
				returnItem.Registration_Exam_Ref = Convert.ToInt64(myReader["Registration_Exam_Ref"]);
			if (myReader["ClassPollRel_ID"] != DBNull.Value)
				returnItem.ClassPollRel_ID = Convert.ToInt64(myReader["ClassPollRel_ID"]);
			if (myReader["ClassPollRel_Poll_Ref"] != DBNull.Value)
				returnItem.ClassPollRel_Poll_Ref = Convert.ToInt64(myReader["ClassPollRel_Poll_Ref"]);
			if (myReader["Class_Branch_Ref"] != DBNull.Value)
				returnItem.Class_Branch_Ref = Convert.ToInt64(myReader["Class_Branch_Ref"]);
			if (myReader["Teacher_ID"] != DBNull.Value)
				returnItem.Teacher_ID = Convert.ToInt64(myReader["Teacher_ID"]);
			if (myReader["Registration_ExamScore_Ref"] != DBNull.Value)
				returnItem.Registration_ExamScore_Ref = Convert.ToInt64(myReader["Registration_ExamScore_Ref"]);
			if (myReader["Class_ID"] != DBNull.Value)
				returnItem.Class_ID = Convert.ToInt64(myReader["Class_ID"]);
			if (myReader["Class_Term_Ref"] != DBNull.Value)
				returnItem.Class_Term_Ref = Convert.ToInt64(myReader["Class_Term_Ref"]);
			if (myReader["Class_Course_Ref"] != DBNull.Value)
				returnItem.Class_Course_Ref = Convert.ToInt64(myReader["Class_Course_Ref"]);
			if (myReader["Class_ClassType_Ref"] != DBNull.Value)
				returnItem.Class_ClassType_Ref = Convert.ToInt64(myReader["Class_ClassType_Ref"]);
			if (myReader["CourseGroup_ID"] != DBNull.Value)
				returnItem.CourseGroup_ID = Convert.ToInt64(myReader["CourseGroup_ID"]);


			// Text columns are converted only when not DBNull, so these string properties are null
			// exactly when the column was NULL, never an empty string produced from NULL.
			if (myReader["Registration_CancelDesc"] != DBNull.Value)
				returnItem.Registration_CancelDesc = Convert.ToString(myReader["Registration_CancelDesc"]);
			if (myReader["Registration_Description"] != DBNull.Value)
				returnItem.Registration_Description = Convert.ToString(myReader["Registration_Description"]);
			if (myReader["CourseGroup_Name"] != DBNull.Value)
				returnItem.CourseGroup_Name = Convert.ToString(myReader["CourseGroup_Name"]);
			if (myReader["ClassType_Name"] != DBNull.Value)
				returnItem.ClassType_Name = Convert.ToString(myReader["ClassType_Name"]);
			if (myReader["Class_Title"] != DBNull.Value)
				returnItem.Class_Title = Convert.ToString(myReader["Class_Title"]);
			if (myReader["Class_Property"] != DBNull.Value)
				returnItem.Class_Property = Convert.ToString(myReader["Class_Property"]);
			if (myReader["Course_Name"] != DBNull.Value)
				returnItem.Course_Name = Convert.ToString(myReader["Course_Name"]);
			if (myReader["Course_LName"] != DBNull.Value)
				returnItem.Course_LName = Convert.ToString(myReader["Course_LName"]);
			if (myReader["Teacher_NCode"] != DBNull.Value)
				returnItem.Teacher_NCode = Convert.ToString(myReader["Teacher_NCode"]);
			if (myReader["Teacher_FName"] != DBNull.Value)
				returnItem.Teacher_FName = Convert.ToString(myReader["Teacher_FName"]);
			if (myReader["Teacher_LName"] != DBNull.Value)
				returnItem.Teacher_LName = Convert.ToString(myReader["Teacher_LName"]);
			if (myReader["Teacher_LFName"] != DBNull.Value)
				returnItem.Teacher_LFName = Convert.ToString(myReader["Teacher_LFName"]);
			if (myReader["Teacher_LLName"] != DBNull.Value)
				returnItem.Teacher_LLName = Convert.ToString(myReader["Teacher_LLName"]);
			if (myReader["Term_Name"] != DBNull.Value)
				returnItem.Term_Name = Convert.ToString(myReader["Term_Name"]);
			if (myReader["Term_LName"] != DBNull.Value)
				returnItem.Term_LName = Convert.ToString(myReader["Term_LName"]);
			if (myReader["Department_Name"] != DBNull.Value)
				returnItem.Department_Name = Convert.ToString(myReader["Department_Name"]);
			if (myReader["Poll_Title"] != DBNull.Value)
				returnItem.Poll_Title = Convert.ToString(myReader["Poll_Title"]);
			if (myReader["Poll_Description"] != DBNull.Value)
				returnItem.Poll_Description = Convert.ToString(myReader["Poll_Description"]);
			if (myReader["Teacher_Code"] != DBNull.Value)
				returnItem.Teacher_Code = Convert.ToString(myReader["Teacher_Code"]);

			// The item is added only after all columns are copied, so a conversion exception on
			// any column ends the call and no partial list reaches the caller.
			returnValue.Add(returnItem);
		}
		// The reader is closed before the connection, so the connection is free to close.
		myReader.Close();
		myConnection.Close();


		// The list belongs to the caller, and its items are plain objects with no link back to the
		// database.
		return returnValue;
	}


}
}
