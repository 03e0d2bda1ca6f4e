/*
 * Stores links between a branch and a term through stored procedures, one per static method, each
 * opening and closing its own connection from the DefaultConnection string. Insert writes a branch
 * and term reference pair, SelectAll reads a branch's pairs together with the term's two name
 * columns, and ExistsFreeExamTerm tests a single pair. The name properties are filled only by
 * SelectAll; Insert sends the two references alone.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
	public class Por_FreeExamTerm
	{
		public long FreeExamTerm_ID {get;set;}
		public long FreeExamTerm_Branch_Ref {get;set;}
		public long FreeExamTerm_Term_Ref {get;set;}
		/// <summary>
		/// Filled only from SelectAll's result set; stays null when the column is NULL or when the
		/// object is built in code.
		/// </summary>
		public string Term_Name { get; set; }
		public string Term_LName { get; set; }
	
		public Por_FreeExamTerm()
	    {
		}

	    /// <summary>
	    /// Returns the affected row count from ExecuteNonQuery, so 0 means no row matched the ID.
	    /// </summary>
	    public static int DeletePor_FreeExamTerm(long FreeExamTerm_ID){
			SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
			SqlCommand cmd = new SqlCommand("DeletePor_FreeExamTerm", con);
			cmd.CommandType=CommandType.StoredProcedure;
			cmd.Parameters.AddWithValue("@FreeExamTerm_ID",FreeExamTerm_ID);
			con.Open();
			int result =cmd.ExecuteNonQuery();
			con.Close();
			return result;
		}
		
		/// <summary>
		/// Sends only the two references, then copies the procedure's RETURN value into
		/// term.FreeExamTerm_ID after execution, as the setting insert does.
		/// </summary>
		public static void InsertPor_FreeExamTerm(ref Por_FreeExamTerm term){
			SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
			SqlCommand cmd = new SqlCommand("InsertPor_FreeExamTerm", con);
			cmd.CommandType=CommandType.StoredProcedure;
			cmd.Parameters.AddWithValue("@FreeExamTerm_Branch_Ref", term.FreeExamTerm_Branch_Ref);
			cmd.Parameters.AddWithValue("@FreeExamTerm_Term_Ref", term.FreeExamTerm_Term_Ref);

			SqlParameter returnParam = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
			returnParam.Direction = ParameterDirection.ReturnValue;
			cmd.Parameters.Add(returnParam);

			con.Open();
			cmd.ExecuteNonQuery();
			term.FreeExamTerm_ID = Convert.ToInt64(returnParam.Value);
			con.Close();
		}
		
		/// <summary>
		/// Yields an empty list rather than null when the branch has no rows.
		/// </summary>
		public static List<Por_FreeExamTerm> SelectAllPor_FreeExamTerm(long FreeExamTerm_Branch_Ref){
			List<Por_FreeExamTerm> result = new List<Por_FreeExamTerm>();
			SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
			SqlCommand cmd = new SqlCommand("SelectAllPor_FreeExamTerm", con);
			cmd.CommandType=CommandType.StoredProcedure;
			cmd.Parameters.AddWithValue("@FreeExamTerm_Branch_Ref",FreeExamTerm_Branch_Ref);
			con.Open();
			SqlDataReader reader =cmd.ExecuteReader();
			while(reader.Read()){
				Por_FreeExamTerm item = new Por_FreeExamTerm();
				if(reader["FreeExamTerm_ID"]!=DBNull.Value){
					item.FreeExamTerm_ID = Convert.ToInt64(reader["FreeExamTerm_ID"]);
				}
				if(reader["FreeExamTerm_Branch_Ref"]!=DBNull.Value){
					item.FreeExamTerm_Branch_Ref = Convert.ToInt64(reader["FreeExamTerm_Branch_Ref"]);
				}
				if (reader["FreeExamTerm_Term_Ref"] != DBNull.Value) {
					item.FreeExamTerm_Term_Ref = Convert.ToInt64(reader["FreeExamTerm_Term_Ref"]);
				}

				// Text columns that are NULL in the database leave the property null rather than
				// an empty string.
				if (reader["Term_Name"] != DBNull.Value) {
					item.Term_Name = Convert.ToString(reader["Term_Name"]);
				}
				if (reader["Term_LName"] != DBNull.Value) {
					item.Term_LName = Convert.ToString(reader["Term_LName"]);
				}

				result.Add(item);
			}
			reader.Close();
			con.Close();
			return result;
		}
		
		/// <summary>
		/// Reads the first column of the first row the procedure returns and converts it, so 1
		/// gives true and 0 gives false; with no row at all the result stays false.
		/// </summary>
		public static bool ExistsFreeExamTerm(long FreeExamTerm_Branch_Ref, long FreeExamTerm_Term_Ref){
			Boolean result=false;
			SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
			SqlCommand cmd = new SqlCommand("ExistsFreeExamTerm", con);
			cmd.CommandType=CommandType.StoredProcedure;
			cmd.Parameters.AddWithValue("@FreeExamTerm_Branch_Ref",FreeExamTerm_Branch_Ref);
			cmd.Parameters.AddWithValue("@FreeExamTerm_Term_Ref",FreeExamTerm_Term_Ref);
			con.Open();
			SqlDataReader reader =cmd.ExecuteReader();
			if(reader.Read()){
				result=Convert.ToBoolean(reader[0]);
			}
			reader.Close();
			con.Close();
			return result;
		}
    }
}
