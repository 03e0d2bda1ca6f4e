/*
 * Unpacks XMLs.zip into ExtractFiles and loads each extracted XML file into the SolmedexConnection
 * database. The file name is the table name, and each child of the root element becomes one insert
 * whose columns are its attributes. A file named DeletedRecords instead lists rows to delete, with
 * key columns found through the getpk procedure. Per-file results collect as HTML lines in errors
 * and are shown in lblMessage. Every extracted file is then deleted. Extraction keeps existing
 * files, so a file already in ExtractFiles is processed instead of the zip's copy.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Profile;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using Ionic.Zip;

public class LoadXMLs : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    
    protected System.Web.UI.WebControls.Label lblMessage;

    protected System.Web.Profile.DefaultProfile Profile {
        get {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }

    protected ASP.global_asax ApplicationInstance {
        get {
            return ((ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        errors = "";
        string zipToUnpack = Server.MapPath("~/XMLs/XMLs.zip");
        using (ZipFile zip = ZipFile.Read(zipToUnpack))
        {
            // DoNotOverwrite leaves an existing file of the same name untouched instead of
            // replacing it.
            zip.ExtractAll(Server.MapPath("~/XMLs/ExtractFiles"), ExtractExistingFileAction.DoNotOverwrite);
            lblMessage.Text = "Files Extracted Successfully.";
        }

        string directory = Server.MapPath("~\\XMLs\\ExtractFiles");
        // The counting loop only yields txtList.Length. An empty folder shows a red message and
        // returns before anything is loaded or deleted.
        string[] txtList = System.IO.Directory.GetFiles(directory);
        int i = 0;

        foreach (string f in txtList)
        {
            i = i + 1;
        }
        if (i == 0)
        {
            lblMessage.ForeColor = System.Drawing.Color.Red;
            lblMessage.Text = "فایلی وجود ندارد";
            return;
        }
        foreach (string f in txtList)
        {
            string TableName;
            string Result;
            string Res;
            TableName = System.IO.Path.GetFileNameWithoutExtension(f);
            // The comparison ignores case, so "deletedrecords.xml" also takes the delete path.
            // Files run in GetFiles order, which is not guaranteed to be sorted, so deletions may
            // run before or after the inserts.
            if (TableName.ToUpper() != "DELETEDRECORDS")
            {
                Result = "";
                // Each result line starts with "</br>" and the table name is HTML-encoded, because
                // lblMessage renders this text as HTML.
                Result += InsertXMLsIntoDB(TableName);
                if (Result == "OK")
                    errors += "</br>داده های جدول '" + HttpUtility.HtmlEncode(TableName) + "' با موفقیت دریافت شد";
                else
                    errors += "</br>" + Result;
            }
            else
            {
                Res = "";
                Res = DeleteDeletedRecords(TableName);
                if (Res == "OK")
                    errors += "</br>حذف رکودهای جداول '" + HttpUtility.HtmlEncode(TableName) + "' با موفقیت انجام شد";
                else
                    errors += "</br>" + Res;
            }
        }
        // Runs even when a table reported an error, so every extracted file is removed either way.
        // Only the zip still holds the failed data.
        DeleteXmls();
        lblMessage.Text = errors;
    }
    protected void InsertData()
    {
        string directory = Server.MapPath("~\\XMLs\\ExtractFiles");
        string[] txtList = System.IO.Directory.GetFiles(directory);
        foreach (string f in txtList)
        {
            string filename = System.IO.Path.GetFileName(f);
        }
    }
    /// <summary>
    /// Returns "OK" after every row is inserted, or an HTML message for a missing file or the first
    /// SQL error.
    /// </summary>
    public string InsertXMLsIntoDB(string TableName)
    {
        string mypath = Server.MapPath("~/XMLs/ExtractFiles/") + TableName + ".xml";        
        if (!System.IO.File.Exists(mypath))
        {
            return HttpUtility.HtmlEncode(TableName) + "Does Not Exists";
        }
        else
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            System.Xml.XmlNode Node;
            System.Xml.XmlNodeList NodeList;
            // With no resolver, the loader never fetches external DTDs or entities that the file
            // refers to.
            doc.XmlResolver = null;
            doc.Load(mypath);                     
            Node = doc.FirstChild;
            NodeList = Node.ChildNodes;            
            string fieldsName="" ;
            string fieldsValue="";
            bool sent = false;
            string keyFN1="";
            string keyFN2="";
            string keyFN3 ="";
            string keyFV1="";
            string keyFV2="";
            string keyFV3="";
        string connstr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connstr);            
            foreach (System.Xml.XmlNode Nd in NodeList)
            {
                sent = false;
                keyFN1 = "";
                keyFN2 = "";
                keyFN3 = "";
                keyFV1 = "";
                keyFV2 = "";
                keyFV3 = "";
                fieldsName ="" ;
                fieldsValue ="";
                // Builds the column list and the parameter list in attribute order. Attributes
                // ID="5" Name="A" in T.xml give "insert into [T] ([ID],[Name])Values(@ID,@Name)".
                // Column names are bracket-quoted; parameter names use the raw attribute name.
                for(int i=0; i<Nd.Attributes.Count; i++)
                {
                    if (fieldsName == "")
                    {
                    fieldsName = QuoteName(Nd.Attributes[i].Name);
                    fieldsValue = "@" + Nd.Attributes[i].Name;
                    }
                else
                    {
                    fieldsName = fieldsName + "," + QuoteName(Nd.Attributes[i].Name);
                    fieldsValue = fieldsValue+ ",@" + Nd.Attributes[i].Name;                         
                    }
                    
                }
                string comm = "insert into " + QuoteName(TableName) + " ("+ fieldsName +")" + "Values(" + fieldsValue + ")";
                SqlCommand cmd = new SqlCommand(comm, conn);
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Clear();
                for (int j = 0; j < Nd.Attributes.Count; j++)
                {
                    string value;
                    value = Nd.Attributes[j].Value;
                    // The text "False" and "True" become "0" and "1" so bit columns accept them.
                    // The value is still passed as a string.
                    if (value == "False")
                    {
                        value = "0";
                    }
                    if (value == "True")
                    {
                        value = "1";
                    }
                    // An empty attribute whose name contains "DATE" in any case is sent as NULL.
                    // Any other empty attribute is sent as an empty string.
                    if(Nd.Attributes[j].Name .ToUpper().IndexOf("DATE")>=0 && Nd.Attributes[j].Value == "")                    
                        cmd.Parameters.AddWithValue("@" + Nd.Attributes[j].Name, DBNull.Value);
                    
                    else
                        cmd.Parameters.AddWithValue("@" + Nd.Attributes[j].Name, value);
                    // SENT="2" marks a row that already exists. The first attribute, SchoolID, and
                    // GroupID for the Students table become the delete key, so the old row is
                    // removed before this insert replaces it.
                    if (Nd.Attributes[j].Name.ToUpper() == "SENT" && Nd.Attributes[j].Value == "2")
                    {
                        sent = true;
                        keyFN1 = Nd.Attributes[0].Name;
                        keyFV1 = Nd.Attributes[0].Value;
                        if (TableName.ToUpper() == "STUDENTS")
                        {
                            keyFN2 = "GroupID";
                            keyFV2 = Nd.Attributes["GroupID"].Value;
                        }
                        keyFN3 = "SchoolID";
                        keyFV3 = Nd.Attributes["SchoolID"].Value;
                    }                    
                }
                try
                {
                    if (sent == true)
                    {
                        // DelRecord uses its own connection and rethrows. A SqlException there is
                        // therefore caught below and ends the file just as an insert failure
                        // would.
                        DelRecord(TableName, keyFN1, keyFN2, keyFN3, keyFV1, keyFV2, keyFV3);
                    }
                    conn.Open();
                    cmd.ExecuteNonQuery();
                    lblMessage.ForeColor = System.Drawing.Color.Green;
                }
                catch (SqlException er)
                {
                    // The first failing row stops the file. Later rows are not tried, and rows
                    // already inserted stay in the table.
                    return "داده های جدول " + HttpUtility.HtmlEncode(TableName) + " دارای خطا می باشد: </br>" + HttpUtility.HtmlEncode(er.Message);
                }
                finally
                {
                    // The same connection object is opened and closed once for each row.
                    conn.Close();
                }
            }
        }
       
        return "OK";
    }
    public void DelRecord(string TblName, string key1, string key2, string key3, string KeyVal1, string KeyVal2, string KeyVal3)
    {
        string connStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connStr);         
        string comm;
        string filter;
        filter = "(" + QuoteName(key1) + "=@" + key1 + ") And (" + QuoteName(key3) + "=@" + key3 + ")" ;
        if (key2 != "")
            filter = filter + " And (" + QuoteName(key2) + "=@" + key2 + ")";
        comm = "Delete From " + QuoteName(TblName) + " where " + filter;
        try
        {
            SqlCommand cmd = new SqlCommand(comm, conn);
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.AddWithValue("@" + key1, KeyVal1);
            cmd.Parameters.AddWithValue("@" + key3, KeyVal3);
            if (key2 != "")
                cmd.Parameters.AddWithValue("@" + key2, KeyVal2);
            conn.Open();
            cmd.ExecuteNonQuery();
        }
        catch
        {
            // The exception is rethrown unchanged; the finally block still closes the connection.
            throw;
        }
        finally
        {
            conn.Close();
        }
    }
    /// <summary>
    /// Deletes every file in ExtractFiles, not only the ones that were processed. Subfolders are
    /// left alone.
    /// </summary>
    protected void DeleteXmls()
    {
        string directory = Server.MapPath("~\\XMLs\\ExtractFiles");
        string[] myfiles = System.IO.Directory.GetFiles(directory);

        foreach (string f in myfiles)
        {
            System.IO.File.Delete(f);

        }
    }
    /// <summary>
    /// Each row names a table (TblName), its key values (KeyFields, separated by semicolons) and a
    /// SchoolID. Every row becomes one DelRecord call.
    /// </summary>
    public string DeleteDeletedRecords(string TableName)
    {
        string keyFN1;
        string keyFN2;
        string keyFN3;
        string keyFV1;
        string keyFV2;
        string keyFV3;
        string mypath = Server.MapPath("~/XMLs/ExtractFiles/") + TableName + ".xml";
        if (!System.IO.File.Exists(mypath))
        {
            return HttpUtility.HtmlEncode(TableName) + "Does Not Exists";
        }
        else
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            System.Xml.XmlNode Node;
            System.Xml.XmlNodeList NodeList;
            doc.XmlResolver = null;
            doc.Load(mypath);                     
            Node = doc.FirstChild;            
            NodeList = Node.ChildNodes;            
            keyFN1 = "";
            keyFN2 = "";
            keyFN3 = "";
            keyFV1 = "";
            keyFV2 = "";
            keyFV3 = "";
            string connstr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection conn = new SqlConnection(connstr);
            foreach (System.Xml.XmlNode Nd in NodeList)
            {
                keyFN1 = "";
                keyFN2 = "";
                keyFN3 = "";
                keyFV1 = "";
                keyFV2 = "";
                keyFV3 = "";
                string SchID;
                string tbl;
                string keyValues;
                SchID = Nd.Attributes["SchoolID"].Value;
                tbl = Nd.Attributes["TblName"].Value;
                // SchoolID is appended as the last value, so it pairs by position with the last
                // key column that getpk returns.
                keyValues = Nd.Attributes["KeyFields"].Value + ";" + SchID;
                SqlCommand cmd = new SqlCommand("getpk", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@TblName", tbl);
                conn.Open();
                // getpk's rows come back in order, and column 3 gives a key column name: the 1st
                // row goes to keyFN1, the 2nd to keyFN3, the 3rd to keyFN2, and any further rows
                // are ignored. The values below are mapped in the same order. With KeyFields
                // "12;7" and SchoolID "3", the three key columns get 12, 7 and 3. With KeyFields
                // "12" and SchoolID "3", only two conditions are built.
                SqlDataReader rdr = cmd.ExecuteReader();
                int Count;
                
                Count = 1;
                while (rdr.Read())
                {
                    switch (Count)
                    {
                        case 1:
                            keyFN1 = rdr.GetValue(3).ToString();
                            break;
                        case 2:
                            keyFN3 = rdr.GetValue(3).ToString();
                            break;
                        case 3:
                            keyFN2 = rdr.GetValue(3).ToString();
                            break;
                    }
                    Count = Count + 1;
                }
                rdr.Close();
                string[] values = keyValues.Split(';');
                Count = 1;
                foreach (var value in values)
                {
                    switch (Count)
                    {
                        case 1:
                           keyFV1 = value;
                            break;
                        case 2:
                            keyFV3 = value;
                            break;
                        case 3:
                            keyFV2 = value;
                            break;
                    }
                    Count = Count + 1;
                }       
                // DelRecord opens its own connection; conn here served only getpk and is closed in
                // finally. A SqlException returns at once, so the remaining deletions are not run.
                try{
                    DelRecord(tbl, keyFN1, keyFN2, keyFN3, keyFV1, keyFV2, keyFV3);
                }
                catch (SqlException er)
                {
                    return "داده های جدول " + HttpUtility.HtmlEncode(TableName) + " دارای خطا می باشد: </br>" + HttpUtility.HtmlEncode(er.Message);
                }
                finally
                {
                    conn.Close();
                }
            }
        }
        return "OK";
    }
    /// <summary>
    /// Wraps a name in brackets and doubles any closing bracket, so "a]b" becomes "[a]]b]" and is
    /// read as a single identifier.
    /// </summary>
    private static string QuoteName(string name)
    {
        return "[" + name.Replace("]", "]]") + "]";
    }
    /// <summary>
    /// Collects the HTML result lines across one Page_Load run; it is reset at the start of each
    /// load.
    /// </summary>
    private string errors = "";
}
