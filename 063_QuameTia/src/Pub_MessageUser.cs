/*
 * Stores and reads the per-user copies of messages, where each row ties a message to one user with
 * that user's own folder, read flag and trash flag, and also carries the message's subject, date,
 * body and the sender and recipient names for display. Every method is static, builds its own
 * connection from the DefaultConnection setting, runs one stored procedure and closes the
 * connection, so the methods share no state and can be called in any order. The paged list and its
 * count take the same filter arguments, so a caller can pair them to show one page and the total.
 * The two Update methods and the two Set methods run the same procedures, one taking an object and
 * one taking plain values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
namespace QuameTia
{
  public class Pub_MessageUser
  {
    public long MessageUser_ID { get; set; }
    public long MessageUser_Company_Ref { get; set; }
    /// <summary>
    /// Nullable, like the user ID and reply-to reference below; the select methods leave it null
    /// when the column holds DBNull, while non-nullable properties fall back to 0, false,
    /// Guid.Empty or DateTime.MinValue.
    /// </summary>
    public long? MessageUser_Branch_Ref { get; set; }
    public long MessageUser_Message_Ref { get; set; }
    public Guid? MessageUser_UserID { get; set; }
    public long? MessageUser_ReplyTo { get; set; }
    public byte MessageUser_Folder { get; set; }
    public bool MessageUser_IsRead { get; set; }
    public bool MessageUser_Trash { get; set; }
    /// <summary>
    /// Properties from here down are filled only by the select methods; insert and the updates
    /// ignore them. Message_Company_Ref and Message_Body are read only by SelectPub_MessageUser,
    /// while Message_FileCount and the four recipient names are read only by the paged list.
    /// </summary>
    public long Message_Company_Ref { get; set; }
    public Guid Message_UserID { get; set; }
    public string Message_Subject { get; set; }
    public DateTime Message_Date { get; set; }
    public string Message_Body { get; set; }
    public int Message_FileCount { get; set; }
    public string SenderUser_FName { get; set; }
    public string SenderUser_LName { get; set; }
    public string SenderCustomer_FName { get; set; }
    public string SenderCustomer_LName { get; set; }
    public string RecipientUser_FName { get; set; }
    public string RecipientUser_LName { get; set; }
    public string RecipientCustomer_FName { get; set; }
    public string RecipientCustomer_LName { get; set; }
    /// <summary>
    /// Returns what ExecuteNonQuery reports for the procedure, normally the number of rows deleted,
    /// so 0 means no row had that ID; if the procedure turns off row counts the value is -1.
    /// </summary>
    public static int DeletePub_MessageUser(long MessageUser_ID)
    {
    //Get an instance of the database Object
    SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand c = new SqlCommand("DeletePub_MessageUser", con);
    c.CommandType = CommandType.StoredProcedure;
    //Add the parameters
    c.Parameters.AddWithValue("@MessageUser_ID", MessageUser_ID);
    //Execute the Delete & get back the deleted rows count
    con.Open();
    int result = c.ExecuteNonQuery();
    //Close the connection
    con.Close();
    return result;
    }
    /// <summary>
    /// Sends every MessageUser_ field except the ID, then writes the ID the procedure returns back
    /// into the passed object, so after the call message.MessageUser_ID identifies the new row.
    /// </summary>
    public static void InsertPub_MessageUser(ref Pub_MessageUser message)
    {
    //Get an instance of the database Object
    SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand c = new SqlCommand("InsertPub_MessageUser", con);
    c.CommandType = CommandType.StoredProcedure;
    //Add the parameters
    c.Parameters.AddWithValue("@MessageUser_Company_Ref", message.MessageUser_Company_Ref);
    c.Parameters.AddWithValue("@MessageUser_Branch_Ref", message.MessageUser_Branch_Ref);
    c.Parameters.AddWithValue("@MessageUser_Message_Ref", message.MessageUser_Message_Ref);
    c.Parameters.AddWithValue("@MessageUser_UserID", message.MessageUser_UserID);
    c.Parameters.AddWithValue("@MessageUser_ReplyTo", message.MessageUser_ReplyTo);
    c.Parameters.AddWithValue("@MessageUser_Folder", message.MessageUser_Folder);
    c.Parameters.AddWithValue("@MessageUser_IsRead", message.MessageUser_IsRead);
    c.Parameters.AddWithValue("@MessageUser_Trash", message.MessageUser_Trash);
    // The new ID arrives as the procedure's return value rather than as a result set; the
    // parameter is filled only once ExecuteNonQuery has finished, which is why the ID is read
    // after that call.
    SqlParameter otuput = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
    otuput.Direction = ParameterDirection.ReturnValue;
    c.Parameters.Add(otuput);
    //Execute the insert & get back the new ID
    con.Open();
    c.ExecuteNonQuery();
    message.MessageUser_ID = Convert.ToInt64(otuput.Value);
    con.Close();
    }
    /// <summary>
    /// Returns one page of a user's messages in one folder of one company; PageNo and RowCount are
    /// passed through unchanged, so the procedure decides how they map to rows. Branch and
    /// read-state filters are optional.
    /// </summary>
    public static List<Pub_MessageUser> SelectAllPub_MessageUser(int PageNo, int RowCount, Guid MessageUser_UserID, byte MessageUser_Folder, long MessageUser_Company_Ref, long? MessageUser_Branch_Ref = null, bool? MessageUser_IsRead = null)
    {
    //Get an instance of the database Object
    List<Pub_MessageUser> dt = new List<Pub_MessageUser>();
    SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand c = new SqlCommand("SelectAllPub_MessageUser", con);
    c.CommandType = CommandType.StoredProcedure;
    //Add the parameters
    c.Parameters.AddWithValue("@MessageUser_UserID", MessageUser_UserID);
    c.Parameters.AddWithValue("@MessageUser_Folder", MessageUser_Folder);
    c.Parameters.AddWithValue("@MessageUser_Company_Ref", MessageUser_Company_Ref);
    // `is long` on a long? is true only when it has a value, so a null filter leaves the parameter
    // out of the call entirely instead of sending NULL; for example MessageUser_IsRead = false
    // adds @MessageUser_IsRead = false, while null adds nothing.
    if (MessageUser_Branch_Ref is long) { c.Parameters.AddWithValue("@MessageUser_Branch_Ref", MessageUser_Branch_Ref); }
    if (MessageUser_IsRead is bool) { c.Parameters.AddWithValue("@MessageUser_IsRead", MessageUser_IsRead); }
    c.Parameters.AddWithValue("@PageNo", PageNo);
    c.Parameters.AddWithValue("@RowCount", RowCount);
    con.Open();
    SqlDataReader dr = c.ExecuteReader();
    //Parse the result
    while (dr.Read())
    {
      Pub_MessageUser a = new Pub_MessageUser();
      // The recipient's user ID is nullable and stays null on DBNull, while the sender's
      // Message_UserID falls back to Guid.Empty; both are parsed from the value's text form.
      if (dr["MessageUser_UserID"] != DBNull.Value) { a.MessageUser_UserID = Guid.Parse(dr["MessageUser_UserID"].ToString()); }
      if (dr["Message_UserID"] != DBNull.Value) { a.Message_UserID = Guid.Parse(dr["Message_UserID"].ToString()); }
      // Convert.ToByte throws OverflowException for values outside 0 to 255, so the folder column
      // has to stay within a byte's range.
      if (dr["MessageUser_Folder"] != DBNull.Value) { a.MessageUser_Folder = Convert.ToByte(dr["MessageUser_Folder"]); }
      if (dr["Message_Date"] != DBNull.Value) { a.Message_Date = Convert.ToDateTime(dr["Message_Date"]); }
      if (dr["MessageUser_IsRead"] != DBNull.Value) { a.MessageUser_IsRead = Convert.ToBoolean(dr["MessageUser_IsRead"]); }
      if (dr["MessageUser_Trash"] != DBNull.Value) { a.MessageUser_Trash = Convert.ToBoolean(dr["MessageUser_Trash"]); }
      // Read only here; SelectPub_MessageUser does not read Message_FileCount and leaves it 0.
      if (dr["Message_FileCount"] != DBNull.Value) { a.Message_FileCount = Convert.ToInt32(dr["Message_FileCount"]); }
      if (dr["MessageUser_ID"] != DBNull.Value) { a.MessageUser_ID = Convert.ToInt64(dr["MessageUser_ID"]); }
      if (dr["MessageUser_Company_Ref"] != DBNull.Value) { a.MessageUser_Company_Ref = Convert.ToInt64(dr["MessageUser_Company_Ref"]); }
      if (dr["MessageUser_Branch_Ref"] != DBNull.Value) { a.MessageUser_Branch_Ref = Convert.ToInt64(dr["MessageUser_Branch_Ref"]); }
      if (dr["MessageUser_Message_Ref"] != DBNull.Value) { a.MessageUser_Message_Ref = Convert.ToInt64(dr["MessageUser_Message_Ref"]); }
      if (dr["MessageUser_ReplyTo"] != DBNull.Value) { a.MessageUser_ReplyTo = Convert.ToInt64(dr["MessageUser_ReplyTo"]); }
      if (dr["Message_Subject"] != DBNull.Value) { a.Message_Subject = Convert.ToString(dr["Message_Subject"]); }
      if (dr["SenderUser_FName"] != DBNull.Value) { a.SenderUser_FName = Convert.ToString(dr["SenderUser_FName"]); }
      if (dr["SenderUser_LName"] != DBNull.Value) { a.SenderUser_LName = Convert.ToString(dr["SenderUser_LName"]); }
      if (dr["SenderCustomer_FName"] != DBNull.Value) { a.SenderCustomer_FName = Convert.ToString(dr["SenderCustomer_FName"]); }
      if (dr["SenderCustomer_LName"] != DBNull.Value) { a.SenderCustomer_LName = Convert.ToString(dr["SenderCustomer_LName"]); }
      if (dr["RecipientUser_FName"] != DBNull.Value) { a.RecipientUser_FName = Convert.ToString(dr["RecipientUser_FName"]); }
      if (dr["RecipientUser_LName"] != DBNull.Value) { a.RecipientUser_LName = Convert.ToString(dr["RecipientUser_LName"]); }
      if (dr["RecipientCustomer_FName"] != DBNull.Value) { a.RecipientCustomer_FName = Convert.ToString(dr["RecipientCustomer_FName"]); }
      if (dr["RecipientCustomer_LName"] != DBNull.Value) { a.RecipientCustomer_LName = Convert.ToString(dr["RecipientCustomer_LName"]); }
      dt.Add(a);
    }
    //Close the connection
    dr.Close();
    con.Close();
    return dt;
    }
    /// <summary>
    /// Counts rows for the same user, folder, company and optional branch and read filters as the
    /// paged list, without PageNo and RowCount, so a caller can pass both methods identical filters
    /// to get a page and its total.
    /// </summary>
    public static int SelectAllPub_MessageUserCount(Guid MessageUser_UserID, byte MessageUser_Folder, long MessageUser_Company_Ref, long? MessageUser_Branch_Ref = null, bool? MessageUser_IsRead = null)
    {
    //Get an instance of the database Object
    int count = 0;
    SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand c = new SqlCommand("SelectAllPub_MessageUserCount", con);
    c.CommandType = CommandType.StoredProcedure;
    //Add the parameters
    c.Parameters.AddWithValue("@MessageUser_UserID", MessageUser_UserID);
    c.Parameters.AddWithValue("@MessageUser_Folder", MessageUser_Folder);
    c.Parameters.AddWithValue("@MessageUser_Company_Ref", MessageUser_Company_Ref);
    if (MessageUser_Branch_Ref is long) { c.Parameters.AddWithValue("@MessageUser_Branch_Ref", MessageUser_Branch_Ref); }
    if (MessageUser_IsRead is bool) { c.Parameters.AddWithValue("@MessageUser_IsRead", MessageUser_IsRead); }
    con.Open();
    SqlDataReader dr = c.ExecuteReader();
    //Parse the result
    if (dr.Read())
    {
      // Takes the first column of the first row as the count; when no row comes back this line is
      // skipped and 0 is returned.
      count = Convert.ToInt32(dr[0]);
    }
    //Close the connection
    dr.Close();
    con.Close();
    return count;
    }
    /// <summary>
    /// Never returns null: when no row has that ID the fresh object comes back with all defaults,
    /// so MessageUser_ID is 0 and callers can test for that. Only the first row is read.
    /// </summary>
    public static Pub_MessageUser SelectPub_MessageUser(long MessageUser_ID)
    {
    //Get an instance of the database Object
    Pub_MessageUser a = new Pub_MessageUser();
    SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand c = new SqlCommand("SelectPub_MessageUser", con);
    c.CommandType = CommandType.StoredProcedure;
    //Add the parameters
    c.Parameters.AddWithValue("@MessageUser_ID", MessageUser_ID);
    con.Open();
    SqlDataReader dr = c.ExecuteReader();
    //Parse the result
    if (dr.Read())
    {
      if (dr["MessageUser_UserID"] != DBNull.Value) { a.MessageUser_UserID = Guid.Parse(dr["MessageUser_UserID"].ToString()); }
      if (dr["Message_UserID"] != DBNull.Value) { a.Message_UserID = Guid.Parse(dr["Message_UserID"].ToString()); }
      if (dr["MessageUser_Folder"] != DBNull.Value) { a.MessageUser_Folder = Convert.ToByte(dr["MessageUser_Folder"]); }
      if (dr["Message_Date"] != DBNull.Value) { a.Message_Date = Convert.ToDateTime(dr["Message_Date"]); }
      if (dr["MessageUser_IsRead"] != DBNull.Value) { a.MessageUser_IsRead = Convert.ToBoolean(dr["MessageUser_IsRead"]); }
      if (dr["MessageUser_Trash"] != DBNull.Value) { a.MessageUser_Trash = Convert.ToBoolean(dr["MessageUser_Trash"]); }
      if (dr["MessageUser_ID"] != DBNull.Value) { a.MessageUser_ID = Convert.ToInt64(dr["MessageUser_ID"]); }
      if (dr["MessageUser_Company_Ref"] != DBNull.Value) { a.MessageUser_Company_Ref = Convert.ToInt64(dr["MessageUser_Company_Ref"]); }
      if (dr["MessageUser_Branch_Ref"] != DBNull.Value) { a.MessageUser_Branch_Ref = Convert.ToInt64(dr["MessageUser_Branch_Ref"]); }
      if (dr["MessageUser_Message_Ref"] != DBNull.Value) { a.MessageUser_Message_Ref = Convert.ToInt64(dr["MessageUser_Message_Ref"]); }
      if (dr["MessageUser_ReplyTo"] != DBNull.Value) { a.MessageUser_ReplyTo = Convert.ToInt64(dr["MessageUser_ReplyTo"]); }
      // This and Message_Body are read only here, not by the paged list; the recipient names and
      // file count are not read here and stay null and 0.
      if (dr["Message_Company_Ref"] != DBNull.Value) { a.Message_Company_Ref = Convert.ToInt64(dr["Message_Company_Ref"]); }
      if (dr["Message_Subject"] != DBNull.Value) { a.Message_Subject = Convert.ToString(dr["Message_Subject"]); }
      if (dr["Message_Body"] != DBNull.Value) { a.Message_Body = Convert.ToString(dr["Message_Body"]); }
      if (dr["SenderUser_FName"] != DBNull.Value) { a.SenderUser_FName = Convert.ToString(dr["SenderUser_FName"]); }
      if (dr["SenderUser_LName"] != DBNull.Value) { a.SenderUser_LName = Convert.ToString(dr["SenderUser_LName"]); }
      if (dr["SenderCustomer_FName"] != DBNull.Value) { a.SenderCustomer_FName = Convert.ToString(dr["SenderCustomer_FName"]); }
      if (dr["SenderCustomer_LName"] != DBNull.Value) { a.SenderCustomer_LName = Convert.ToString(dr["SenderCustomer_LName"]); }
    }
    //Close the connection
    dr.Close();
    con.Close();
    return a;
    }
    /// <summary>
    /// Only MessageUser_ID and MessageUser_Folder are taken from the object; every other property
    /// is ignored, so a partly filled object is enough.
    /// </summary>
    public static void UpdatePub_MessageUser_Folder(Pub_MessageUser message)
    {
    //Get an instance of the database Object
    SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand c = new SqlCommand("UpdatePub_MessageUser_Folder", con);
    c.CommandType = CommandType.StoredProcedure;
    //Add the parameters
    c.Parameters.AddWithValue("@MessageUser_ID", message.MessageUser_ID);
    c.Parameters.AddWithValue("@MessageUser_Folder", message.MessageUser_Folder);
    con.Open();
    c.ExecuteNonQuery();
    con.Close();
    }
    /// <summary>
    /// Works like the folder update but sends MessageUser_IsRead; the object's other properties are
    /// not used.
    /// </summary>
    public static void UpdatePub_MessageUser_IsRead(Pub_MessageUser message)
    {
    //Get an instance of the database Object
    SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand c = new SqlCommand("UpdatePub_MessageUser_IsRead", con);
    c.CommandType = CommandType.StoredProcedure;
    //Add the parameters
    c.Parameters.AddWithValue("@MessageUser_ID", message.MessageUser_ID);
    c.Parameters.AddWithValue("@MessageUser_IsRead", message.MessageUser_IsRead);
    con.Open();
    c.ExecuteNonQuery();
    con.Close();
    }
    /// <summary>
    /// Runs the same UpdatePub_MessageUser_Folder procedure as the method of that name, taking the
    /// row ID and folder as plain values so no Pub_MessageUser has to be built.
    /// </summary>
    public static void SetMessageFolder(long messageUserId, byte folder)
    {
    SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand c = new SqlCommand("UpdatePub_MessageUser_Folder", con);
    c.CommandType = CommandType.StoredProcedure;
    c.Parameters.AddWithValue("@MessageUser_ID", messageUserId);
    c.Parameters.AddWithValue("@MessageUser_Folder", folder);
    con.Open();
    c.ExecuteNonQuery();
    con.Close();
    }
    /// <summary>
    /// Plain-value counterpart of UpdatePub_MessageUser_IsRead, running the same procedure with the
    /// row ID and the new read flag.
    /// </summary>
    public static void SetMessageRead(long messageUserId, bool isRead)
    {
    SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand c = new SqlCommand("UpdatePub_MessageUser_IsRead", con);
    c.CommandType = CommandType.StoredProcedure;
    c.Parameters.AddWithValue("@MessageUser_ID", messageUserId);
    c.Parameters.AddWithValue("@MessageUser_IsRead", isRead);
    con.Open();
    c.ExecuteNonQuery();
    con.Close();
    }
  }
}
