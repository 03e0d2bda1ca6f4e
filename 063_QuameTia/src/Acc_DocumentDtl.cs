/*
 * Maps detail lines of accounting documents to and from SQL Server. Every operation is a static
 * method that runs the stored procedure of the same name over its own connection. Each method
 * builds a SqlConnection from the DefaultConnection connection string, opens it only around
 * execution and closes it before returning, so calls share no connection or state. Writes go
 * through the insert, update and delete methods, plus two bulk inserts that let the database
 * derive detail lines from a cash record or a personnel payment. Reads fill Acc_DocumentDtl
 * objects column by column, skipping DBNull, and each read fills a different subset of the joined
 * display fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;

namespace QuameTia
{
	/// <summary>
	/// The static methods keep no instance state: each one either takes a caller's object or builds
	/// new ones. The only write back to a caller's object is the key set by InsertAcc_DocumentDtl.
	/// </summary>
	public class Acc_DocumentDtl
	{
		/// <summary>
		/// Key of the detail row. It is 0 on a new object until InsertAcc_DocumentDtl writes the
		/// procedure's return value here, and SelectAcc_DocumentDtl leaves it 0 when no row
		/// matches.
		/// </summary>
		public long DocumentDtl_ID { get; set; }
		public long DocumentDtl_Document_Ref { get; set; }
		public long DocumentDtl_Coding_Ref { get; set; }
		public long? DocumentDtl_Tafsily_Ref { get; set; }
		public long? DocumentDtl_Customer_Ref { get; set; }
		public long? DocumentDtl_ChargePlace_Ref { get; set; }
		public long? DocumentDtl_Class_Ref { get; set; }
		/// <summary>
		/// Every select reads this value, but neither InsertAcc_DocumentDtl nor
		/// UpdateAcc_DocumentDtl sends it, so setting it here does not store it through those
		/// calls. Null means the column was DBNull or was never read.
		/// </summary>
		public bool? DocumentDtl_Kind { get; set; }
		/// <summary>
		/// Read through Convert.ToDecimal, so amounts keep exact decimal digits, unlike
		/// DocumentDtl_Number.
		/// </summary>
		public decimal DocumentDtl_Price { get; set; }
		public string DocumentDtl_Des { get; set; }
		/// <summary>
		/// Every read passes this through Convert.ToSingle before widening it to double, so after a
		/// round trip it carries single precision: a stored 0.1 comes back as about
		/// 0.100000001490116.
		/// </summary>
		public double DocumentDtl_Number { get; set; }
		public DateTime? DocumentDtl_Date { get; set; }
		/// <summary>
		/// Non-nullable, so a DBNull column reads back as false.
		/// </summary>
		public bool DocumentDtl_CancelRegister { get; set; }
        /// <summary>
        /// Filled only by the select methods from the DocumentDtl_Row column; no write method sends
        /// it.
        /// </summary>
        public int DocumentDtl_Row { get; set; }

        /// <summary>
        /// The fields from here on are joined display values, not columns of the detail row.
        /// Branch_Name, Document_Number and Document_Date are filled only by
        /// SelectAllAcc_DocumentDtlBalance, and the Coding, Tafsily, Class and Course fields only
        /// by SelectAllAcc_DocumentDtl. Every other path leaves them at null, zero, false or
        /// DateTime.MinValue.
        /// </summary>
        public string Branch_Name { get; set; }
        public int Document_Number { get; set; }
        public DateTime Document_Date { get; set; }
        public long Coding_CodeColl { get; set; }
        public long Coding_CodeMoin { get; set; }
        public long Coding_CodeJoz1 { get; set; }
        public long Coding_CodeJoz2 { get; set; }
        public long Coding_CodeJoz3 { get; set; }
        public long Coding_CodeJoz4 { get; set; }
        public string Coding_DesColl { get; set; }
        public string Coding_DesMoin { get; set; }
        public string Coding_DesJoz1 { get; set; }
        public string Coding_DesJoz2 { get; set; }
        public string Coding_DesJoz3 { get; set; }
        public string Coding_DesJoz4 { get; set; }
        public string Coding_ShowDes { get; set; }
        public bool Coding_IsInformation { get; set; }
        public bool Coding_IsClass { get; set; }
        public long Tafsily_Code { get; set; }
        public string Tafsily_Des { get; set; }
        public long? Class_Branch_Ref { get; set; }
        public long? Class_Department_Ref { get; set; }
        public long? Class_Term_Ref { get; set; }
        public long? Class_Course_Ref { get; set; }
        public string Course_Name { get; set; }
        public long? Course_CourseGroup_Ref { get; set; }

        /// <summary>
        /// Deletes one detail by key and returns what ExecuteNonQuery reports, the number of rows
        /// affected. 0 means no row had that ID, and the value is -1 if the procedure turns off row
        /// counts.
        /// </summary>
        public static int DeleteAcc_DocumentDtl(long DocumentDtl_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
              SqlCommand myCommand = new SqlCommand("DeleteAcc_DocumentDtl", myConnection);
              myCommand.CommandType = CommandType.StoredProcedure;
              myCommand.Parameters.AddWithValue("@DocumentDtl_ID", DocumentDtl_ID);
              myConnection.Open();
              int Result = myCommand.ExecuteNonQuery();
              myConnection.Close();
              return Result;
        }
        /// <summary>
        /// Sends every stored column except DocumentDtl_Kind and DocumentDtl_Row, then copies the
        /// procedure's return value into detail.DocumentDtl_ID, so the caller's object holds its
        /// new key once the call returns. Any ID already on the object is not sent.
        /// </summary>
        public static void InsertAcc_DocumentDtl(ref Acc_DocumentDtl detail)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
              SqlCommand myCommand = new SqlCommand("InsertAcc_DocumentDtl", myConnection);
              myCommand.CommandType = CommandType.StoredProcedure;
              myCommand.Parameters.AddWithValue("@DocumentDtl_Document_Ref", detail.DocumentDtl_Document_Ref);
                myCommand.Parameters.AddWithValue("@DocumentDtl_Coding_Ref", detail.DocumentDtl_Coding_Ref);
                myCommand.Parameters.AddWithValue("@DocumentDtl_Tafsily_Ref", detail.DocumentDtl_Tafsily_Ref);
                myCommand.Parameters.AddWithValue("@DocumentDtl_Customer_Ref", detail.DocumentDtl_Customer_Ref);
                myCommand.Parameters.AddWithValue("@DocumentDtl_ChargePlace_Ref", detail.DocumentDtl_ChargePlace_Ref);
                myCommand.Parameters.AddWithValue("@DocumentDtl_Class_Ref", detail.DocumentDtl_Class_Ref);
                myCommand.Parameters.AddWithValue("@DocumentDtl_Price", detail.DocumentDtl_Price);
                myCommand.Parameters.AddWithValue("@DocumentDtl_Des", detail.DocumentDtl_Des);
                myCommand.Parameters.AddWithValue("@DocumentDtl_Number", detail.DocumentDtl_Number);
                myCommand.Parameters.AddWithValue("@DocumentDtl_Date", detail.DocumentDtl_Date);
                myCommand.Parameters.AddWithValue("@DocumentDtl_CancelRegister", detail.DocumentDtl_CancelRegister);
              // The return value parameter is read only after ExecuteNonQuery has run, because
              // ADO.NET fills return values once the command completes; before that its Value is
              // still unset.
              SqlParameter Param = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
              Param.Direction = ParameterDirection.ReturnValue;
              myCommand.Parameters.Add(Param);
              myConnection.Open();
              myCommand.ExecuteNonQuery();
              // Convert.ToInt64 widens the procedure's return code into the key, so a procedure
              // that returns 42 leaves DocumentDtl_ID at 42.
              detail.DocumentDtl_ID = Convert.ToInt64(Param.Value);
              myConnection.Close();
        }
        /// <summary>
        /// Looks up one detail by key and reads only the row's own columns, leaving every joined
        /// display field unset. When no row matches, it still returns a fresh object rather than
        /// null, and callers can tell the miss by DocumentDtl_ID still being 0.
        /// </summary>
        public static Acc_DocumentDtl SelectAcc_DocumentDtl(long DocumentDtl_ID)
        {
              Acc_DocumentDtl detail = new Acc_DocumentDtl();
              SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
              SqlCommand myCommand = new SqlCommand("SelectAcc_DocumentDtl", myConnection);
              myCommand.CommandType = CommandType.StoredProcedure;
              myCommand.Parameters.AddWithValue("@DocumentDtl_ID", DocumentDtl_ID);
              myConnection.Open();
              SqlDataReader myReader = myCommand.ExecuteReader();
              // Only the first row is read; any further rows the procedure returns are ignored.
              if (myReader.Read())
              {
                           // Each column is checked against DBNull before conversion because
                           // Convert throws for DBNull with the numeric, bool and date types. A
                           // null column leaves the property at its default: nullable longs stay
                           // null and plain longs stay 0.
                           if (myReader["DocumentDtl_Row"] != DBNull.Value)
                    {
                        detail.DocumentDtl_Row = Convert.ToInt32(myReader["DocumentDtl_Row"]);
                    }if (myReader["DocumentDtl_Price"] != DBNull.Value)
                    {
                        detail.DocumentDtl_Price = Convert.ToDecimal(myReader["DocumentDtl_Price"]);
                    }if (myReader["DocumentDtl_Date"] != DBNull.Value)
                    {
                        detail.DocumentDtl_Date = Convert.ToDateTime(myReader["DocumentDtl_Date"]);
                    }if (myReader["DocumentDtl_Number"] != DBNull.Value)
                    {
                        detail.DocumentDtl_Number = Convert.ToSingle(myReader["DocumentDtl_Number"]);
                    }if (myReader["DocumentDtl_Kind"] != DBNull.Value)
                    {
                        detail.DocumentDtl_Kind = Convert.ToBoolean(myReader["DocumentDtl_Kind"]);
                    }if (myReader["DocumentDtl_CancelRegister"] != DBNull.Value)
                    {
                        detail.DocumentDtl_CancelRegister = Convert.ToBoolean(myReader["DocumentDtl_CancelRegister"]);
                    }if (myReader["DocumentDtl_ID"] != DBNull.Value)
                    {
                        detail.DocumentDtl_ID = Convert.ToInt64(myReader["DocumentDtl_ID"]);
                    }if (myReader["DocumentDtl_Document_Ref"] != DBNull.Value)
                    {
                        detail.DocumentDtl_Document_Ref = Convert.ToInt64(myReader["DocumentDtl_Document_Ref"]);
                    }if (myReader["DocumentDtl_Coding_Ref"] != DBNull.Value)
                    {
                        detail.DocumentDtl_Coding_Ref = Convert.ToInt64(myReader["DocumentDtl_Coding_Ref"]);
                    }if (myReader["DocumentDtl_Tafsily_Ref"] != DBNull.Value)
                    {
                        detail.DocumentDtl_Tafsily_Ref = Convert.ToInt64(myReader["DocumentDtl_Tafsily_Ref"]);
                    }if (myReader["DocumentDtl_Customer_Ref"] != DBNull.Value)
                    {
                        detail.DocumentDtl_Customer_Ref = Convert.ToInt64(myReader["DocumentDtl_Customer_Ref"]);
                    }if (myReader["DocumentDtl_ChargePlace_Ref"] != DBNull.Value)
                    {
                        detail.DocumentDtl_ChargePlace_Ref = Convert.ToInt64(myReader["DocumentDtl_ChargePlace_Ref"]);
                    }if (myReader["DocumentDtl_Class_Ref"] != DBNull.Value)
                    {
                        detail.DocumentDtl_Class_Ref = Convert.ToInt64(myReader["DocumentDtl_Class_Ref"]);
                    }if (myReader["DocumentDtl_Des"] != DBNull.Value)
                    {
                        // Convert.ToString would turn DBNull into an empty string; the check keeps
                        // DocumentDtl_Des null instead.
                        detail.DocumentDtl_Des = Convert.ToString(myReader["DocumentDtl_Des"]);
                    }  }
              myReader.Close();
              myConnection.Close();
              return detail;
        }
        /// <summary>
        /// Returns one page of the details of a single document, each joined with its coding,
        /// tafsily, class and course display columns. PageNo and RowCount go straight to the
        /// procedure, which does the paging; this method neither checks nor adjusts them. A
        /// document with no rows gives an empty list, not null.
        /// </summary>
        public static List<Acc_DocumentDtl> SelectAllAcc_DocumentDtl(int PageNo , int RowCount , long DocumentDtl_Document_Ref )
        {
            List<Acc_DocumentDtl> detailCollection = new List<Acc_DocumentDtl>();
              SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
              SqlCommand myCommand = new SqlCommand("SelectAllAcc_DocumentDtl", myConnection);
              myCommand.CommandType = CommandType.StoredProcedure;
              myCommand.Parameters.AddWithValue("@DocumentDtl_Document_Ref", DocumentDtl_Document_Ref);			    myCommand.Parameters.AddWithValue("@PageNo",PageNo);
              myCommand.Parameters.AddWithValue("@RowCount",RowCount);
              myConnection.Open();
              // The while loop consumes rows in the order the procedure returns them, and that
              // order becomes the list order.
              SqlDataReader myReader = myCommand.ExecuteReader();
              while (myReader.Read())
              {
                        // Each row gets a new object so the list entries stay independent; reusing
                        // one instance would make every entry show the last row read.
                        Acc_DocumentDtl detail = new Acc_DocumentDtl();
                    // Every column named below must exist in the procedure's result set.
                    // SqlDataReader's name indexer throws IndexOutOfRangeException for an unknown
                    // column, even where the value would only have been skipped.
                    if (myReader["DocumentDtl_Row"] != DBNull.Value)
                    {
                        detail.DocumentDtl_Row = Convert.ToInt32(myReader["DocumentDtl_Row"]);
                    }if (myReader["DocumentDtl_Price"] != DBNull.Value)
                    {
                        detail.DocumentDtl_Price = Convert.ToDecimal(myReader["DocumentDtl_Price"]);
                    }if (myReader["DocumentDtl_Date"] != DBNull.Value)
                    {
                        detail.DocumentDtl_Date = Convert.ToDateTime(myReader["DocumentDtl_Date"]);
                    }if (myReader["DocumentDtl_Number"] != DBNull.Value)
                    {
                        detail.DocumentDtl_Number = Convert.ToSingle(myReader["DocumentDtl_Number"]);
                    }if (myReader["DocumentDtl_Kind"] != DBNull.Value)
                    {
                        detail.DocumentDtl_Kind = Convert.ToBoolean(myReader["DocumentDtl_Kind"]);
                    }if (myReader["DocumentDtl_CancelRegister"] != DBNull.Value)
                    {
                        detail.DocumentDtl_CancelRegister = Convert.ToBoolean(myReader["DocumentDtl_CancelRegister"]);
                    }if (myReader["DocumentDtl_ID"] != DBNull.Value)
                    {
                        detail.DocumentDtl_ID = Convert.ToInt64(myReader["DocumentDtl_ID"]);
                    }if (myReader["DocumentDtl_Document_Ref"] != DBNull.Value)
                    {
                        detail.DocumentDtl_Document_Ref = Convert.ToInt64(myReader["DocumentDtl_Document_Ref"]);
                    }if (myReader["DocumentDtl_Coding_Ref"] != DBNull.Value)
                    {
                        detail.DocumentDtl_Coding_Ref = Convert.ToInt64(myReader["DocumentDtl_Coding_Ref"]);
                    }if (myReader["DocumentDtl_Tafsily_Ref"] != DBNull.Value)
                    {
                        detail.DocumentDtl_Tafsily_Ref = Convert.ToInt64(myReader["DocumentDtl_Tafsily_Ref"]);
                    }if (myReader["DocumentDtl_Customer_Ref"] != DBNull.Value)
                    {
                        detail.DocumentDtl_Customer_Ref = Convert.ToInt64(myReader["DocumentDtl_Customer_Ref"]);
                    }if (myReader["DocumentDtl_ChargePlace_Ref"] != DBNull.Value)
                    {
                        detail.DocumentDtl_ChargePlace_Ref = Convert.ToInt64(myReader["DocumentDtl_ChargePlace_Ref"]);
                    }if (myReader["DocumentDtl_Class_Ref"] != DBNull.Value)
                    {
                        detail.DocumentDtl_Class_Ref = Convert.ToInt64(myReader["DocumentDtl_Class_Ref"]);
                    }if (myReader["DocumentDtl_Des"] != DBNull.Value)
                    {
                        detail.DocumentDtl_Des = Convert.ToString(myReader["DocumentDtl_Des"]);
                    }if (myReader["Coding_ShowDes"] != DBNull.Value)
                    {
                        detail.Coding_ShowDes = Convert.ToString(myReader["Coding_ShowDes"]);
                    }if (myReader["Coding_IsClass"] != DBNull.Value)
                    {
                        detail.Coding_IsClass = Convert.ToBoolean(myReader["Coding_IsClass"]);
                    }if (myReader["Coding_IsInformation"] != DBNull.Value)
                    {
                        detail.Coding_IsInformation = Convert.ToBoolean(myReader["Coding_IsInformation"]);
                    }if (myReader["Coding_CodeColl"] != DBNull.Value)
                    {
                        detail.Coding_CodeColl = Convert.ToInt64(myReader["Coding_CodeColl"]);
                    }if (myReader["Coding_CodeMoin"] != DBNull.Value)
                    {
                        detail.Coding_CodeMoin = Convert.ToInt64(myReader["Coding_CodeMoin"]);
                    }if (myReader["Coding_CodeJoz1"] != DBNull.Value)
                    {
                        detail.Coding_CodeJoz1 = Convert.ToInt64(myReader["Coding_CodeJoz1"]);
                    }if (myReader["Coding_CodeJoz2"] != DBNull.Value)
                    {
                        detail.Coding_CodeJoz2 = Convert.ToInt64(myReader["Coding_CodeJoz2"]);
                    }if (myReader["Coding_CodeJoz3"] != DBNull.Value)
                    {
                        detail.Coding_CodeJoz3 = Convert.ToInt64(myReader["Coding_CodeJoz3"]);
                    }if (myReader["Coding_CodeJoz4"] != DBNull.Value)
                    {
                        detail.Coding_CodeJoz4 = Convert.ToInt64(myReader["Coding_CodeJoz4"]);
                    }if (myReader["Coding_DesColl"] != DBNull.Value)
                    {
                        detail.Coding_DesColl = Convert.ToString(myReader["Coding_DesColl"]);
                    }if (myReader["Coding_DesMoin"] != DBNull.Value)
                    {
                        detail.Coding_DesMoin = Convert.ToString(myReader["Coding_DesMoin"]);
                    }if (myReader["Coding_DesJoz1"] != DBNull.Value)
                    {
                        detail.Coding_DesJoz1 = Convert.ToString(myReader["Coding_DesJoz1"]);
                    }if (myReader["Coding_DesJoz2"] != DBNull.Value)
                    {
                        detail.Coding_DesJoz2 = Convert.ToString(myReader["Coding_DesJoz2"]);
                    }if (myReader["Coding_DesJoz3"] != DBNull.Value)
                    {
                        detail.Coding_DesJoz3 = Convert.ToString(myReader["Coding_DesJoz3"]);
                    }if (myReader["Coding_DesJoz4"] != DBNull.Value)
                    {
                        detail.Coding_DesJoz4 = Convert.ToString(myReader["Coding_DesJoz4"]);
                    }if (myReader["Tafsily_Code"] != DBNull.Value)
                    {
                        detail.Tafsily_Code = Convert.ToInt64(myReader["Tafsily_Code"]);
                    }if (myReader["Tafsily_Des"] != DBNull.Value)
                    {
                        detail.Tafsily_Des = Convert.ToString(myReader["Tafsily_Des"]);
                    }if (myReader["Class_Branch_Ref"] != DBNull.Value)
                    {
                        detail.Class_Branch_Ref = Convert.ToInt64(myReader["Class_Branch_Ref"]);
                    }if (myReader["Class_Department_Ref"] != DBNull.Value)
                    {
                        detail.Class_Department_Ref = Convert.ToInt64(myReader["Class_Department_Ref"]);
                    }if (myReader["Class_Term_Ref"] != DBNull.Value)
                    {
                        detail.Class_Term_Ref = Convert.ToInt64(myReader["Class_Term_Ref"]);
                    }if (myReader["Class_Course_Ref"] != DBNull.Value)
                    {
                        detail.Class_Course_Ref = Convert.ToInt64(myReader["Class_Course_Ref"]);
                    }if (myReader["Course_CourseGroup_Ref"] != DBNull.Value)
                    {
                        detail.Course_CourseGroup_Ref = Convert.ToInt64(myReader["Course_CourseGroup_Ref"]);
                    }if (myReader["Course_Name"] != DBNull.Value)
                    {
                        detail.Course_Name = Convert.ToString(myReader["Course_Name"]);
                    }  
                    // Added only after all columns are copied, so a conversion exception leaves
                    // the half-filled row out of the list.
                    detailCollection.Add(detail);
                      }
              myReader.Close();
              myConnection.Close();
              return detailCollection;
        }
        
        /// <summary>
        /// Counts all details of one document with the same filter as SelectAllAcc_DocumentDtl but
        /// without paging, so the two can size a pager: 45 details at a RowCount of 20 make three
        /// pages. The count comes from the first column of the first row, and an empty result
        /// leaves it at 0.
        /// </summary>
        public static int SelectAllAcc_DocumentDtlCount(long DocumentDtl_Document_Ref )
        {
            int Count=0;
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
              SqlCommand myCommand = new SqlCommand("SelectAllAcc_DocumentDtlCount", myConnection);
              myCommand.CommandType = CommandType.StoredProcedure;
              myCommand.Parameters.AddWithValue("@DocumentDtl_Document_Ref", DocumentDtl_Document_Ref);			              myConnection.Open();
              SqlDataReader myReader = myCommand.ExecuteReader();
              if (myReader.Read())
              {
                    // The column is read by position, so the procedure's column name does not
                    // matter; Convert.ToInt32 throws if that value is DBNull.
                    Count = Convert.ToInt32(myReader[0]);
              }
              myReader.Close();
              myConnection.Close();
              return Count;
        }
        /// <summary>
        /// Lists the detail lines posted to one coding within one year, each with its document's
        /// date and number and its branch name. The four nullable filters are sent only when given
        /// a value, so the procedure's own parameter defaults decide what an omitted filter means.
        /// The two bool flags are always sent and default to true.
        /// </summary>
        public static List<Acc_DocumentDtl> SelectAllAcc_DocumentDtlBalance(long DocumentDtl_Coding_Ref , long Document_Year_Ref , long? DocumentDtl_Tafsily_Ref=null , long? Document_Branch_Ref=null , DateTime? Document_BeginDate=null , DateTime? Document_EndDate=null , bool Document_Finish=true , bool Document_ProfitLoss=true )
        {
            List<Acc_DocumentDtl> detailCollection = new List<Acc_DocumentDtl>();
              SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
              SqlCommand myCommand = new SqlCommand("SelectAllAcc_DocumentDtlBalance", myConnection);
              myCommand.CommandType = CommandType.StoredProcedure;
              myCommand.Parameters.AddWithValue("@DocumentDtl_Coding_Ref", DocumentDtl_Coding_Ref);			    myCommand.Parameters.AddWithValue("@Document_Year_Ref",Document_Year_Ref);
			// Leaving the parameter off, instead of sending DBNull, makes SQL Server apply the
			// default declared for @DocumentDtl_Tafsily_Ref; the same holds for the branch and
			// date filters below.
			if(DocumentDtl_Tafsily_Ref!=null)
			{
				myCommand.Parameters.AddWithValue("@DocumentDtl_Tafsily_Ref",DocumentDtl_Tafsily_Ref);
			}
			if(Document_Branch_Ref!=null)
			{
				myCommand.Parameters.AddWithValue("@Document_Branch_Ref",Document_Branch_Ref);
			}
			if(Document_BeginDate!=null)
			{
				myCommand.Parameters.AddWithValue("@Document_BeginDate",Document_BeginDate);
			}
			if(Document_EndDate!=null)
			{
				myCommand.Parameters.AddWithValue("@Document_EndDate",Document_EndDate);
			}
			// These flags are added unconditionally, so a caller that omits them filters with true
			// for both.
			myCommand.Parameters.AddWithValue("@Document_Finish",Document_Finish);
			myCommand.Parameters.AddWithValue("@Document_ProfitLoss",Document_ProfitLoss);
              myConnection.Open();
              SqlDataReader myReader = myCommand.ExecuteReader();
              while (myReader.Read())
              {
                    Acc_DocumentDtl detail = new Acc_DocumentDtl();
                    // This reader also takes Document_Date, Document_Number and Branch_Name, which
                    // no other select reads. Document_Date is a non-nullable DateTime, so a DBNull
                    // there leaves DateTime.MinValue.
                    if (myReader["Document_Date"] != DBNull.Value)
                  {
                        detail.Document_Date = Convert.ToDateTime(myReader["Document_Date"]);
                  }if (myReader["Document_Number"] != DBNull.Value)
                  {
                        detail.Document_Number = Convert.ToInt32(myReader["Document_Number"]);
                  }if (myReader["DocumentDtl_Date"] != DBNull.Value)
                  {
                        detail.DocumentDtl_Date = Convert.ToDateTime(myReader["DocumentDtl_Date"]);
                  }if (myReader["DocumentDtl_Row"] != DBNull.Value)
                  {
                        detail.DocumentDtl_Row = Convert.ToInt32(myReader["DocumentDtl_Row"]);
                  }if (myReader["DocumentDtl_Price"] != DBNull.Value)
                  {
                        detail.DocumentDtl_Price = Convert.ToDecimal(myReader["DocumentDtl_Price"]);
                  }if (myReader["DocumentDtl_Number"] != DBNull.Value)
                  {
                        detail.DocumentDtl_Number = Convert.ToSingle(myReader["DocumentDtl_Number"]);
                  }if (myReader["DocumentDtl_Kind"] != DBNull.Value)
                  {
                        detail.DocumentDtl_Kind = Convert.ToBoolean(myReader["DocumentDtl_Kind"]);
                  }if (myReader["DocumentDtl_CancelRegister"] != DBNull.Value)
                  {
                        detail.DocumentDtl_CancelRegister = Convert.ToBoolean(myReader["DocumentDtl_CancelRegister"]);
                  }if (myReader["DocumentDtl_ID"] != DBNull.Value)
                  {
                        detail.DocumentDtl_ID = Convert.ToInt64(myReader["DocumentDtl_ID"]);
                  }if (myReader["DocumentDtl_Document_Ref"] != DBNull.Value)
                  {
                        detail.DocumentDtl_Document_Ref = Convert.ToInt64(myReader["DocumentDtl_Document_Ref"]);
                  }if (myReader["DocumentDtl_Coding_Ref"] != DBNull.Value)
                  {
                        detail.DocumentDtl_Coding_Ref = Convert.ToInt64(myReader["DocumentDtl_Coding_Ref"]);
                  }if (myReader["DocumentDtl_Tafsily_Ref"] != DBNull.Value)
                  {
                        detail.DocumentDtl_Tafsily_Ref = Convert.ToInt64(myReader["DocumentDtl_Tafsily_Ref"]);
                  }if (myReader["DocumentDtl_Customer_Ref"] != DBNull.Value)
                  {
                        detail.DocumentDtl_Customer_Ref = Convert.ToInt64(myReader["DocumentDtl_Customer_Ref"]);
                  }if (myReader["DocumentDtl_ChargePlace_Ref"] != DBNull.Value)
                  {
                        detail.DocumentDtl_ChargePlace_Ref = Convert.ToInt64(myReader["DocumentDtl_ChargePlace_Ref"]);
                  }if (myReader["DocumentDtl_Class_Ref"] != DBNull.Value)
                  {
                        detail.DocumentDtl_Class_Ref = Convert.ToInt64(myReader["DocumentDtl_Class_Ref"]);
                  }if (myReader["DocumentDtl_Des"] != DBNull.Value)
                  {
                        detail.DocumentDtl_Des = Convert.ToString(myReader["DocumentDtl_Des"]);
                  }if (myReader["Branch_Name"] != DBNull.Value)
                    {
                        detail.Branch_Name = Convert.ToString(myReader["Branch_Name"]);
                    }
                    // Rows with DBNull in every column still produce an entry, so the list length
                    // always matches the procedure's row count.
                    detailCollection.Add(detail);
              }
              myReader.Close();
              myConnection.Close();
              return detailCollection;
        }
        /// <summary>
        /// Rewrites the stored columns of the row whose key is detail.DocumentDtl_ID.
        /// DocumentDtl_Document_Ref is not sent, so this call cannot move a detail to another
        /// document, and Kind and Row are not sent either. The affected row count is discarded, so
        /// the caller gets no count back.
        /// </summary>
        public static void UpdateAcc_DocumentDtl(Acc_DocumentDtl detail)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
              SqlCommand myCommand = new SqlCommand("UpdateAcc_DocumentDtl", myConnection);
              myCommand.CommandType = CommandType.StoredProcedure;
              // The key travels as an ordinary input parameter; it picks the row to change and is
              // not itself changed by this method.
              myCommand.Parameters.AddWithValue("@DocumentDtl_ID", detail.DocumentDtl_ID);
                myCommand.Parameters.AddWithValue("@DocumentDtl_Coding_Ref", detail.DocumentDtl_Coding_Ref);
                myCommand.Parameters.AddWithValue("@DocumentDtl_Tafsily_Ref", detail.DocumentDtl_Tafsily_Ref);
                myCommand.Parameters.AddWithValue("@DocumentDtl_Customer_Ref", detail.DocumentDtl_Customer_Ref);
                myCommand.Parameters.AddWithValue("@DocumentDtl_ChargePlace_Ref", detail.DocumentDtl_ChargePlace_Ref);
                myCommand.Parameters.AddWithValue("@DocumentDtl_Class_Ref", detail.DocumentDtl_Class_Ref);
                myCommand.Parameters.AddWithValue("@DocumentDtl_Price", detail.DocumentDtl_Price);
                myCommand.Parameters.AddWithValue("@DocumentDtl_Des", detail.DocumentDtl_Des);
                myCommand.Parameters.AddWithValue("@DocumentDtl_Number", detail.DocumentDtl_Number);
                myCommand.Parameters.AddWithValue("@DocumentDtl_Date", detail.DocumentDtl_Date);
                myCommand.Parameters.AddWithValue("@DocumentDtl_CancelRegister", detail.DocumentDtl_CancelRegister);
              myConnection.Open();
              myCommand.ExecuteNonQuery();
              myConnection.Close();
        }
        /// <summary>
        /// Has the database create detail lines of an existing document from one cash record. The
        /// rows are built inside the procedure and nothing is read back, so the caller gets neither
        /// the new IDs nor a count. Year_ID and Company_ID are always sent, and Branch_ID only when
        /// given. The two bool flags go to the procedure unchanged.
        /// </summary>
        public static void InsertAcc_DocumentDtlForCash(long DocumentDtl_Document_Ref , long Cash_ID , long Year_ID , long Company_ID , long? Branch_ID=null , bool CashTypeInDesc=false , bool CashForInDesc=false )
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
              SqlCommand myCommand = new SqlCommand("InsertAcc_DocumentDtlForCash", myConnection);
              myCommand.CommandType = CommandType.StoredProcedure;
              myCommand.Parameters.AddWithValue("@DocumentDtl_Document_Ref", DocumentDtl_Document_Ref);			    myCommand.Parameters.AddWithValue("@Cash_ID",Cash_ID);
			myCommand.Parameters.AddWithValue("@Year_ID",Year_ID);
			myCommand.Parameters.AddWithValue("@Company_ID",Company_ID);
			// When Branch_ID is null the parameter is omitted, so the procedure's declared default
			// for @Branch_ID applies.
			if(Branch_ID!=null)
			{
				myCommand.Parameters.AddWithValue("@Branch_ID",Branch_ID);
			}
			myCommand.Parameters.AddWithValue("@CashTypeInDesc",CashTypeInDesc);
			myCommand.Parameters.AddWithValue("@CashForInDesc",CashForInDesc);
              myConnection.Open();
              myCommand.ExecuteNonQuery();
              myConnection.Close();
        }
        /// <summary>
        /// Follows the same pattern as the cash variant, but works from one personnel payment
        /// record and has no description flags. Branch_ID is again sent only when given, and
        /// nothing comes back to the caller.
        /// </summary>
        public static void InsertAcc_DocumentDtlForPersonelPayments(long DocumentDtl_Document_Ref , long PersonelPayments_ID , long Year_ID , long Company_ID , long? Branch_ID=null )
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
              SqlCommand myCommand = new SqlCommand("InsertAcc_DocumentDtlForPersonelPayments", myConnection);
              myCommand.CommandType = CommandType.StoredProcedure;
              myCommand.Parameters.AddWithValue("@DocumentDtl_Document_Ref", DocumentDtl_Document_Ref);			    myCommand.Parameters.AddWithValue("@PersonelPayments_ID",PersonelPayments_ID);
			myCommand.Parameters.AddWithValue("@Year_ID",Year_ID);
			myCommand.Parameters.AddWithValue("@Company_ID",Company_ID);
			// A null Branch_ID leaves @Branch_ID off the command, as in the cash variant, so the
			// procedure's default decides the branch.
			if(Branch_ID!=null)
			{
				myCommand.Parameters.AddWithValue("@Branch_ID",Branch_ID);
			}
              myConnection.Open();
              myCommand.ExecuteNonQuery();
              myConnection.Close();
        }
	}
}
