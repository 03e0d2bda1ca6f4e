/*
 * Moves table data between a SQL Server database and per-center folders of XML files, through ASMX
 * web methods that each compare a fixed password and return -2 on mismatch. Inbound:
 * ExtractLocalXMLsZip unpacks LocalXMLs.zip, InsertXMLsIntoDatabase applies one table per call and
 * writes an acknowledgement to ResultXMLs, and CreateResultXMLZipWeb zips those acknowledgements
 * and empties LocalXMLs. Outbound: PrepareWebData exports rows at Sent=3 into WebXMLs.zip,
 * UpdateWebDatabase reads WebResultXMLs.zip to set rows to Sent=4 or rename student codes, and
 * ResetWebRecords returns Sent 4 to 3. Failures are appended to a per-center log file.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml;
using System.Web.Configuration;
using System.Web.Services;
using System.IO;
using Ionic.Zip;

namespace TalroVan
{
    /// <summary>
    /// ASMX creates a service instance per request, so the errors field below only collects
    /// messages for the current call.
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]

    public class SolmedexService : System.Web.Services.WebService
    {
        /// <summary>
        /// Tables exported by PrepareWebData and reset by ResetWebRecords, in this order. Each name
        /// is pasted into the SQL text and also becomes the XML file name, e.g. Scores maps to
        /// WebXMLs/Scores.xml.
        /// </summary>
        string[] WebTables = new string[] { "Registration", "Payments", "PaymentDueDates", "Documents", "DocumentStuffs", "PExamStudents", "WaitList", "PresentAbsent", "Scores", "Students", "StudentsFiles", "Discounts", "Teachers" };
        /// <summary>
        /// Collects status messages for one call, each preceded by &lt;/br&gt;. The methods that
        /// append to it reset it to empty first.
        /// </summary>
        string errors;

        /// <summary>
        /// Wraps an identifier in square brackets for T-SQL and doubles any closing bracket inside
        /// it, so the name cannot end the quoting early; e.g. a]b becomes [a]]b]. Used for table
        /// and column names taken from XML attributes.
        /// </summary>
        private static string QuoteName(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Ensures the center's root folder and its four working subfolders exist. The counter goes
        /// up after every check, whether or not a folder was created, so a matching password always
        /// returns 5.
        /// </summary>
        [WebMethod]
        public int CheckFolders(string password, int CenterID)
        {
            int FoldersCount = 0;
            // Plain string comparison with a fixed value. -2 is the wrong-password code shared by
            // every web method here, and it is returned before any file or database work.
            if (password != "YOUR_SERVICE_PASSWORD") return -2;

            // CenterID 7 maps to ~/SolmedexData/XMLs7. Every other method builds the same prefix
            // by concatenation.
            string path = "~/SolmedexData/XMLs" + System.Convert.ToString(CenterID);
            string folderPath = Server.MapPath(path);
            string localXMLsFolderPath = Server.MapPath(path + "/LocalXMLs");
            string resultXMLsFolderPath = Server.MapPath(path + "/ResultXMLs");
            string webResultXMLsFolderPath = Server.MapPath(path + "/WebResultXMLs");
            string webXMLsFolderPath = Server.MapPath(path + "/WebXMLs");

            // The root is created before its subfolders. CreateDirectory is only reached when the
            // folder is missing.
            if (!System.IO.Directory.Exists(folderPath)) System.IO.Directory.CreateDirectory(folderPath);
            FoldersCount++;
            if (!System.IO.Directory.Exists(localXMLsFolderPath)) System.IO.Directory.CreateDirectory(localXMLsFolderPath);
            FoldersCount++;
            if (!System.IO.Directory.Exists(resultXMLsFolderPath)) System.IO.Directory.CreateDirectory(resultXMLsFolderPath);
            FoldersCount++;
            if (!System.IO.Directory.Exists(webResultXMLsFolderPath)) System.IO.Directory.CreateDirectory(webResultXMLsFolderPath);
            FoldersCount++;
            if (!System.IO.Directory.Exists(webXMLsFolderPath)) System.IO.Directory.CreateDirectory(webXMLsFolderPath);
            FoldersCount++;
            return FoldersCount;
        }

        /// <summary>
        /// Unpacks LocalXMLs/LocalXMLs.zip in place, overwriting files with the same name. It then
        /// clears ResultXMLs so acknowledgements from an earlier batch are not zipped with the new
        /// ones. The archive must already be in place, because ZipFile.Read is given that path
        /// directly.
        /// </summary>
        [WebMethod]
        public int ExtractLocalXMLsZip(string password, int CenterID)
        {
            if (password != "YOUR_SERVICE_PASSWORD") return -2;
            int count = 0;
            errors = "";
            string path = "~/SolmedexData/XMLs" + CenterID;
            using (var zip = ZipFile.Read(Server.MapPath(path + "/LocalXMLs/LocalXMLs.zip")))
            {
                zip.ExtractAll(Server.MapPath(path + "/LocalXMLs"), Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
            }
            // Counts every file in LocalXMLs, including LocalXMLs.zip itself and anything left
            // from earlier runs; e.g. a zip of 4 XML files in an otherwise empty folder returns 5.
            foreach (var file in System.IO.Directory.GetFiles(Server.MapPath("~/SolmedexData/XMLs" + CenterID + "/LocalXMLs")))
            {
                count++;
            }
            // Removes every file in ResultXMLs, the previous ResultXMLs.zip included, not only XML
            // files.
            DeleteAllFile(path + "/ResultXMLs", false);
            return count;
        }

        /// <summary>
        /// Handles exactly one table per call: the file in LocalXMLs whose name without extension
        /// equals fileName (case-sensitive). A DeletedRecords file goes to DeleteDeletedRecords and
        /// any other name to InsertXMLsIntoDB. Returns the rows inserted, 1 or 0 for
        /// DeletedRecords, or 0 when no file matches.
        /// </summary>
        [WebMethod]
        public int InsertXMLsIntoDatabase(string fileName, string password, int CenterID)
        {
            int count = 0;
            if (password != "YOUR_SERVICE_PASSWORD") return -2;
            errors = "";
            string path = "~/SolmedexData/XMLs" + CenterID;
            string LocalXMLsZipPath = Server.MapPath(path + "/LocalXMLs/LocalXMLs.zip");

            foreach (var file in System.IO.Directory.GetFiles(Server.MapPath("~/SolmedexData/XMLs" + CenterID + "/LocalXMLs")))
            {
                string TableName = System.IO.Path.GetFileNameWithoutExtension(file);
                // Excluding LOCALXMLS keeps the uploaded archive LocalXMLs.zip from being treated
                // as a table, even when fileName is LocalXMLs.
                if ((TableName == fileName) && (TableName.ToUpper() != "LOCALXMLS"))
                {
                    if (TableName.ToUpper() != "DELETEDRECORDS")
                    {
                        // The scan stops once the single matching file is handled; other files
                        // wait for later calls with their own names.
                        count = InsertXMLsIntoDB(TableName, CenterID); break;
                    }
                    else //-----------------------------------------------------------------------Deleted Records Begin-----------
                    {
                        string result = "";
                        // The two-argument overload reads from /LocalXMLs/ and writes its
                        // acknowledgement to ResultXMLs/DeletedRecords.xml.
                        result = DeleteDeletedRecords(TableName, CenterID);
                        if (result == "OK")
                        {
                            count++;
                            errors += "</br>" + "حذف رکودهای جداول '" + TableName + "' با موفقیت انجام شد";
                        }
                        else
                            errors += "</br>" + result;
                        break;
                    }
                    //------------------------------------------------------------------------------------------Deleted Records End-----------
                }
            }
            return count;
        }

        /// <summary>
        /// Zips every XML in ResultXMLs into ResultXMLs.zip, then deletes all files in LocalXMLs.
        /// It must therefore run only after every table of the batch has gone through
        /// InsertXMLsIntoDatabase. Returns the number of XML files zipped.
        /// </summary>
        [WebMethod]
        public int CreateResultXMLZipWeb(string password, int CenterID)
        {
            if (password != "YOUR_SERVICE_PASSWORD") return -2;
            // The archive is built before LocalXMLs is emptied. ResultXMLs stays until the next
            // ExtractLocalXMLsZip clears it.
            int count = CreateResultXMLZip(CenterID);
            DeleteXmls(CenterID);
            return count;
        }

        /// <summary>
        /// For one SchoolID, exports each table in WebTables to WebXMLs/&lt;Table&gt;.xml and packs
        /// the files into WebXMLs.zip. Only rows at Sent=3 are exported (Registration also takes
        /// Sent=5), so UpdateWebDatabase and ResetWebRecords decide which rows appear in the next
        /// export. Returns 0 after a run that completes.
        /// </summary>
        [WebMethod]
        public int PrepareWebData(string password, string SchoolID, int CenterID)
        {
            int count = 0;
            if (password != "YOUR_SERVICE_PASSWORD") return -2;

            //---------------------- Create Web XMLs 
            ZipFile zip;

            zip = new ZipFile();
            string path = "~/SolmedexData/XMLs" + CenterID;
            string webXMLsFolderPath = Server.MapPath(path + "/WebXMLs");
            if (!System.IO.Directory.Exists(webXMLsFolderPath)) System.IO.Directory.CreateDirectory(webXMLsFolderPath);
            // Clears old files in WebXMLs, including the previous WebXMLs.zip, so a new archive
            // holds only this run's tables.
            DeleteAllFile(path + "/WebXMLs", false);
            // One connection serves every query. SqlDataAdapter.Fill opens a closed connection and
            // closes it again after each fill.
            SqlConnection myConnection = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            foreach (string TableName in WebTables)
            {
                XmlDocument doc = new XmlDocument();
                string sqlstr = "";
                // Students and Teachers export fixed column lists; all other tables export every
                // column. Students and Registration also need isOK=1, and Registration accepts
                // Sent=5 rows even without a WebID. Every table except Students and Teachers needs
                // a non-null WebID at Sent=3.
                if (TableName == "Students")
                    sqlstr = "SELECT StdCode,SchlCode,SchoolID,GroupID,HighGroupID,NCode,FName,LName,Phone,Mobil,EMail,Password,Sent,WebID,Picture,Address, FatherName,ShSh,BirthDay,BirthLocation,SexState,CountryCode,ReligionCode,MarriageStatusCode,JobID,MotherMobile,FatherMobile,Job_PlaceName, Job_PlaceType,Job_Unit,Job_Deanery,Job_History,Job_Tell,Job_Fax,Job_DirectTell,Job_Email,Job_Address,Diploma_Ref,Status_Education,Education_Ref,Univercity,YearDiploma,Average,Description,ShSerial,PostalCode,LFName,LLName,MarketingType_Ref,Agency_Ref  FROM " + TableName + " where (Sent=3) And (SchoolID=@SchoolID) And (isOK = 1) ";
                else if (TableName == "Teachers")
                    sqlstr = "SELECT TeacherCode,SchlCode,SchoolID,Password,Sent FROM " + TableName + " where (Sent=3) And (SchoolID=@SchoolID)";
                else if (TableName.ToUpper() == "REGISTRATION")
                    sqlstr = "SELECT * FROM " + TableName + " where (((Sent=3) and (WebID is not null)) OR (Sent=5)) And (SchoolID=@SchoolID) And (isOK=1)";
                else
                {
                    sqlstr = "SELECT * FROM " + TableName + " where (Sent=3) and (WebID is not null) And (SchoolID=@SchoolID)";
                    // These five tables add the isOK=1 filter to the generic query.
                    if ((TableName.ToUpper() == "DOCUMENTS") || (TableName.ToUpper() == "DOCUMENTSTUFFS") || (TableName.ToUpper() == "WAITLIST") || (TableName.ToUpper() == "DISCOUNTS") || (TableName.ToUpper() == "PEXAMSTUDENTS"))
                        sqlstr += " And (isOK=1)";
                }
                SqlCommand myCommand = new SqlCommand(sqlstr, myConnection);
                // SchoolID goes in as a parameter; only the table name, taken from WebTables, is
                // concatenated into the text.
                myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
                SqlDataAdapter sqlda = new SqlDataAdapter(myCommand);
                DataSet ds = new DataSet();
                sqlda.Fill(ds);

                //write out to file
                DataColumn dc;
                XmlNode RootNode = doc.CreateElement("Root");
                doc.AppendChild(RootNode);
                // Each result row becomes a <Row> element with one attribute per column.
                // Convert.ToString turns a database NULL into an empty string, which the inbound
                // methods map back to NULL for date columns.
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    XmlNode rowNode = doc.CreateElement("Row");
                    for (int col = 0; col <= ds.Tables[0].Columns.Count - 1; col++)
                    {
                        dc = ds.Tables[0].Columns[col];
                        System.Xml.XmlAttribute attr = doc.CreateAttribute(dc.ColumnName);
                        attr.Value = System.Convert.ToString(dr[col]);
                        rowNode.Attributes.Append(attr);
                        // AppendChild on a node that is already in the tree first removes it, so
                        // repeating this for each column still leaves each row once under Root.
                        RootNode.AppendChild(rowNode);
                    }
                }

                // A table with no matching rows still produces a file holding an empty Root
                // element.
                string fileToWrite = Server.MapPath(path + "/WebXMLs/") + TableName + ".xml";
                doc.Save(fileToWrite);

            }

            // Zipping starts only after every table file is saved; the archive is written inside
            // WebXMLs next to the XML files.
            CreateWebXMLZip(CenterID);

            return count;
        }

        /// <summary>
        /// Applies the acknowledgements in WebResultXMLs/WebResultXMLs.zip. Each table file sets
        /// its rows to Sent=4, Students rows may also change StdCode, and a DeletedRecords file
        /// deletes rows. Returns 0 when the archive is absent or the folder is empty. Otherwise it
        /// returns the number of files in the folder, which includes the archive itself; e.g. 3
        /// tables plus the zip gives 4.
        /// </summary>
        [WebMethod]
        public int UpdateWebDatabase(string password, int CenterID)
        {
            int count = 0;
            if (password != "YOUR_SERVICE_PASSWORD") return -2;
            int ResultXMLFilesCount = 0;
            errors = "";

            string path = "~/SolmedexData/XMLs" + CenterID;
            string ResultXMLZipPath = Server.MapPath(path + "/WebResultXMLs/WebResultXMLs.zip");
            // No archive means no acknowledgements, so 0 is returned before anything is deleted.
            if (!File.Exists(ResultXMLZipPath)) return count;
            // Only XML files are cleared here, so the archive just checked survives to be
            // extracted below.
            DeleteAllFile(path + "/WebResultXMLs", true);
            using (var zip = ZipFile.Read(ResultXMLZipPath))
            {
                zip.ExtractAll(Server.MapPath(path + "/WebResultXMLs"), Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
                zip.Dispose();
            }

            var ResultXMLFiles = System.IO.Directory.GetFiles(Server.MapPath("~/SolmedexData/XMLs" + CenterID + "/WebResultXMLs"));
            foreach (var file in ResultXMLFiles)
            {
                ResultXMLFilesCount++;
            }
            if (ResultXMLFilesCount == 0) return 0;

            foreach (var file in ResultXMLFiles)
                {
                    string tableName = System.IO.Path.GetFileNameWithoutExtension(file);
                    
                    // Students and StudentsFiles have their own handlers because their StdCode can
                    // change. Every other table goes through the generic attribute-matching
                    // update.
                    if (tableName.ToUpper() != "DELETEDRECORDS") //===============================================================Update Database From XMLs
                    {
                        string result = "";
                        if (tableName.ToUpper() == "STUDENTS")
                            UpdateStudents_FromXML(tableName, CenterID);
                        else
                            if (tableName.ToUpper() == "STUDENTSFILES")
                                UpdateStudentsFiles_FromXML(tableName, CenterID);
                            else
                                result = UpdateWebDB_FromXML(tableName, CenterID);
                        if (result == "OK")
                        {
                            count++;
                            errors += "</br>" + "داده های جدول '" + tableName + "' با موفقیت دریافت شد";
                        }
                        else
                            errors += "</br>" + result;
                    }
                    else
                    {                                                                       //=====================================================Deleted Records Begin-----------
                        string result = "";
                        // The three-argument overload reads DeletedRecords.xml from WebResultXMLs,
                        // but still writes its acknowledgement to ResultXMLs.
                        result = DeleteDeletedRecords(tableName, CenterID, "/WebResultXMLs/");
                        if (result == "OK")
                            errors += "</br>" + "حذف رکودهای جداول '" + tableName + "' با موفقیت انجام شد";
                        else
                            errors += "</br>" + result;
                    }                                                                       //---------------------------------------------Deleted Records End-----------
                }
                return ResultXMLFilesCount;

        }

        private string UpdateStudentsFiles_FromXML(string TableName, int CenterID)
        {
            string result = "";
            string path = "~/SolmedexData/XMLs" + CenterID;
            string fileToWrite = Server.MapPath(path + "/WebResultXMLs/") + TableName + ".xml";

            if (!File.Exists(fileToWrite))
                return TableName + "Does Not Exists";
            XmlDocument doc = new XmlDocument();
            doc.Load(fileToWrite);
            XmlNodeList nodes = doc.FirstChild.ChildNodes;
            string whereKeys = "";

            // One connection stays open for all rows and is closed after the loop.
            SqlConnection myConnection = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            myConnection.Open();
            foreach (XmlNode node in nodes)
            {
                whereKeys = "";
                for (int i = 0; i < node.Attributes.Count; i++)
                {
                    if (node.Attributes[i].Name != "StdCode")
                    {
                        if (whereKeys == "")
                            whereKeys = "(" + QuoteName(node.Attributes[i].Name) + "=@p" + i + ")";
                        else
                            whereKeys += " And (" + QuoteName(node.Attributes[i].Name) + "=@p" + i + ")";
                    }
                }

                SqlCommand myCommand = new SqlCommand("Update " + QuoteName(TableName) + " Set Sent=4,StdCode=@StdCode Where " + whereKeys, myConnection);
                myCommand.CommandType = CommandType.Text;
                myCommand.Parameters.Clear();
                for (int i = 0; i < node.Attributes.Count; i++)
                {
                    string paramName = (node.Attributes[i].Name == "StdCode") ? "@StdCode" : "@p" + i;
                    string NodeValue = node.Attributes[i].Value;
                    // Booleans serialized as False/True are sent as 0/1 so they match bit columns.
                    if (NodeValue == "False") NodeValue = "0";
                    if (NodeValue == "True") NodeValue = "1";
                    // A name that contains DATE after its first character, e.g. BirthDate, is sent
                    // as NULL when its value is empty. A name starting with Date gives IndexOf 0,
                    // so its empty value is sent as an empty string.
                    if ((node.Attributes[i].Name.ToUpper().IndexOf("DATE") > 0) && (node.Attributes[i].Value == ""))
                        myCommand.Parameters.AddWithValue(paramName, System.DBNull.Value);
                    else
                        myCommand.Parameters.AddWithValue(paramName, NodeValue);
                }
                // A failing row is logged and the loop goes on. result is overwritten for each
                // row, so only the last row decides the return value.
                try
                {
                    myCommand.ExecuteNonQuery();
                    result = "OK";
                }
                catch (System.Exception excep)
                {
                    ErrorLog(excep.Message, CenterID);
                    result = "Error!";
                }

            }
            myConnection.Close();
            return result;
        }
        
        /// <summary>
        /// Sets rows back from Sent=4 to Sent=3 for one SchoolID in every WebTables table, so
        /// PrepareWebData exports them again. Students rows need no WebID; other tables change only
        /// rows with a WebID. Returns the total rows changed; a table whose statement fails adds
        /// nothing.
        /// </summary>
        [WebMethod]
        public int ResetWebRecords(string password, string SchoolID)
        {
            int count = 0;
            if (password != "YOUR_SERVICE_PASSWORD") return -2;
            SqlConnection myConnection = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            foreach (string TableName in WebTables)
            {
                string sqlstr;
                if (TableName == "Students")
                    sqlstr = "Update " + TableName + " set Sent=3 where (Sent=4) And (SchoolID=@SchoolID)";
                else
                    sqlstr = "Update  " + TableName + " set Sent=3 where (Sent=4) and (WebID is not null) And (SchoolID=@SchoolID)"; ;

                SqlCommand myCommand = new SqlCommand(sqlstr, myConnection);
                myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
                // The shared connection is opened and closed around each table's statement.
                myConnection.Open();
                try
                {
                    count += myCommand.ExecuteNonQuery();
                }
                catch (System.Exception excep)
                {
                }
                myConnection.Close();

            }
            return count;
        }

        /// <summary>
        /// Appends one line to SolmedexData/ServiceLog_&lt;CenterID&gt;.txt, prefixed with the
        /// local short date, long time and ' ==&gt; '. The writer is opened in append mode, which
        /// creates the file if needed, and is closed after the single write.
        /// </summary>
        public void ErrorLog(string sErrMsg, int CenterID)
        {
            string sPathName;
            StreamWriter sw;

            string msg = System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToLongTimeString() + " ==> ";
            sPathName = Server.MapPath("~/SolmedexData/ServiceLog_" + CenterID + ".txt");
            sw = new StreamWriter(sPathName, true);
            sw.WriteLine(msg + sErrMsg);
            sw.Close();
        }

        /// <summary>
        /// Inserts every row of LocalXMLs/&lt;TableName&gt;.xml into the table of that name. It
        /// then writes ResultXMLs/&lt;TableName&gt;.xml listing the keys of each row now present,
        /// both inserted rows and rows rejected as duplicate keys. Rows with Sent=2 first delete
        /// their existing copy, and Scores rows always replace any score with the same keys.
        /// Returns the rows inserted, or 0 without writing a result file when the source is
        /// missing.
        /// </summary>
        public int InsertXMLsIntoDB(string TableName, int CenterID)
        {
            int count = 0;
            string path = "~/SolmedexData/XMLs" + CenterID;
            string fileToRead = Server.MapPath(path + "/LocalXMLs/") + TableName + ".xml";

            if (!File.Exists(fileToRead))
                return count;
            XmlDocument doc = new XmlDocument();
            XmlDocument result = new XmlDocument();
            doc.Load(fileToRead);
            // Rows are the children of the document's first node, so the Root element must be that
            // first node.
            XmlNodeList nodes = doc.FirstChild.ChildNodes;
            XmlNode RootNode = result.CreateElement("Root");
            result.AppendChild(RootNode);
            string Fields = "";
            string Values = "";
            bool delRecord;
            string Keys1 = "";
            string KeysVal1 = "";
            string Keys2 = "";
            string KeysVal2 = "";
            string Keys3 = "";
            string KeysVal3 = "";
            string webID = "";
            SqlConnection myConnection = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            foreach (XmlNode node in nodes)
            {
                delRecord = false;
                KeysVal1 = "";
                KeysVal2 = "";
                KeysVal3 = "";
                Keys1 = "";
                Keys2 = "";
                Keys3 = "";
                Fields = ""; Values = "";
                webID = "";
                // Column and value lists follow attribute order; e.g. attributes ID, Name become
                // ([ID],[Name]) and Values(@p0,@p1).
                for (int i = 0; i < node.Attributes.Count; i++)
                {
                    if (Fields == "")
                    {
                        Fields = QuoteName(node.Attributes[i].Name);
                        Values = "@p" + i;
                    }
                    else
                    {
                        Fields += "," + QuoteName(node.Attributes[i].Name);
                        Values += ",@p" + i;
                    }
                }
                // Only bracket-quoted names are concatenated; every value travels as a parameter.
                SqlCommand myCommand = new SqlCommand("insert into " + QuoteName(TableName) + " (" + Fields + ")" + "Values(" + Values + ")", myConnection);
                myCommand.CommandType = CommandType.Text;
                myCommand.Parameters.Clear();
                for (int i = 0; i < node.Attributes.Count; i++)
                {
                    string NodeValue = node.Attributes[i].Value;
                    if (NodeValue == "False") NodeValue = "0";
                    if (NodeValue == "True") NodeValue = "1";
                    // An empty date goes in as NULL, except the two StudentDiscounts date columns,
                    // which receive an empty string.
                    if ((node.Attributes[i].Name.ToUpper().IndexOf("DATE") > 0) && (node.Attributes[i].Value == ""))
                    {
                        if ((node.Attributes[i].Name.ToUpper() == "STUDENTDISCOUNTS_FROMDATE") || (node.Attributes[i].Name.ToUpper() == "STUDENTDISCOUNTS_TODATE"))
                            myCommand.Parameters.AddWithValue("@p" + i, "");
                        else
                            myCommand.Parameters.AddWithValue("@p" + i, System.DBNull.Value);
                    }
                    else if (node.Attributes[i].Name.ToUpper() == "WEBID")
                    {
                        if (node.Attributes[i].Value == "")
                            myCommand.Parameters.AddWithValue("@p" + i, System.DBNull.Value);
                        else
                        {
                            myCommand.Parameters.AddWithValue("@p" + i, NodeValue);
                            webID = NodeValue;               
                        }
                    }
                    else if (node.Attributes[i].Name.ToUpper() == "REGISTERCODE")
                    {
                        // An empty RegisterCode is stored as NULL, not as an empty string.
                        if (node.Attributes[i].Value == "")
                            myCommand.Parameters.AddWithValue("@p" + i, System.DBNull.Value);
                        else
                        {
                            myCommand.Parameters.AddWithValue("@p" + i, NodeValue);
                        }
                    }
                    else
                        myCommand.Parameters.AddWithValue("@p" + i, NodeValue);
                    // Key 1 is the first attribute, key 2 is GroupID for Students, and key 3 is
                    // SchoolID. These are set again with the same values on every attribute pass.
                    // The named lookups read .Value without a null check, so every row must carry
                    // SchoolID, and Students rows must also carry GroupID and WebStdCode.
                    Keys1 = node.Attributes[0].Name;
                    KeysVal1 = node.Attributes[0].Value;
                    if (TableName.ToUpper() == "STUDENTS")
                    {
                        Keys2 = "GroupID";
                        KeysVal2 = node.Attributes["GroupID"].Value;
                        string webStdCode = node.Attributes["WebStdCode"].Value;
                    }

                    Keys3 = "SchoolID";
                    KeysVal3 = node.Attributes["SchoolID"].Value;

                    // A Sent value of 2 marks the row's existing copy for deletion before the
                    // insert.
                    if (node.Attributes[i].Name.ToUpper() == "SENT")
                    {
                        if (node.Attributes[i].Value == "2")
                            delRecord = true;
                    }
                }
                // Scores rows are keyed by RegisterCode, ExamCode and ScoreTypeCode within their
                // SchoolID. Any existing score with those keys is deleted first, so the insert
                // acts as a replace. The Scores acknowledgement lists these three keys in place of
                // SchoolID.
                if (TableName.ToUpper() == "SCORES")
                {
                    string mySchoolID = node.Attributes["SchoolID"].Value;
                    Keys1 = "RegisterCode";
                    KeysVal1 = node.Attributes["RegisterCode"].Value;
                    Keys2 = "ExamCode";
                    KeysVal2 = node.Attributes["ExamCode"].Value;
                    Keys3 = "ScoreTypeCode";
                    KeysVal3 = node.Attributes["ScoreTypeCode"].Value;

                    DelRecordScores(Keys1, Keys2, Keys3, KeysVal1, KeysVal2, KeysVal3, CenterID, mySchoolID);
                }
                // Runs before the insert, so the new row takes the place of the deleted one. Key 2
                // and WebID join the match only when non-empty.
                if (delRecord) DelRecord(TableName, Keys1, Keys2, Keys3, KeysVal1, KeysVal2, KeysVal3, webID, CenterID);

                try
                {
                    myConnection.Open();
                    // Only a statement that reports an affected row is acknowledged. The Row
                    // echoes key 1, key 2 when set, and key 3.
                    if (myCommand.ExecuteNonQuery() > 0)
                    {
                        count++;

                        {
										XmlNode RowNode = result.CreateElement("Row");
										{
											XmlAttribute attr = result.CreateAttribute(Keys1);
											attr.Value = KeysVal1;
											RowNode.Attributes.Append(attr);
										}
										if (Keys2 != "")
										{
											XmlAttribute attr = result.CreateAttribute(Keys2);
											attr.Value = KeysVal2;
											RowNode.Attributes.Append(attr);
										}

										XmlAttribute attr3 = result.CreateAttribute(Keys3);
										attr3.Value = KeysVal3;
										RowNode.Attributes.Append(attr3);
										RootNode.AppendChild(RowNode);

                        }
                    }
                }
                catch (System.Exception excep)
                {
                    // SQL Server's duplicate-key message means the row is already stored, so it is
                    // acknowledged like a fresh insert and not logged. Any other error is logged,
                    // and the row is left out of the result.
                    if (excep.Message.Contains("Cannot insert duplicate key in object"))
                    {
						XmlNode RowNode = result.CreateElement("Row");
						XmlAttribute attr = result.CreateAttribute(Keys1);
						attr.Value = KeysVal1;
						RowNode.Attributes.Append(attr);
						if (Keys2 != "")
						{
							XmlAttribute attr2 = result.CreateAttribute(Keys2);
							attr2.Value = KeysVal2;
							RowNode.Attributes.Append(attr2);
						}

						XmlAttribute attr3 = result.CreateAttribute(Keys3);
						attr3.Value = KeysVal3;
						RowNode.Attributes.Append(attr3);
						RootNode.AppendChild(RowNode);            
                    }
                    else
                        ErrorLog(TableName + ": " + excep.Message, CenterID);
                }
                finally
                {
                    // The connection is opened and closed for every row.
                    myConnection.Close();
                }
            }
            // The result file is saved even when nothing was acknowledged, giving an empty Root.
            string fileToWrite = Server.MapPath(path + "/ResultXMLs/") + TableName + ".xml";
            result.Save(fileToWrite);
            return count;
        }

        /// <summary>
        /// After a student's code changes, moves
        /// StudentsPic/&lt;school&gt;/&lt;GroupID&gt;_&lt;old&gt;.jpg to
        /// &lt;GroupID&gt;_&lt;new&gt;.jpg and the folder
        /// StudentsFiles/&lt;school&gt;/&lt;old&gt;_&lt;GroupID&gt; to &lt;new&gt;_&lt;GroupID&gt;.
        /// The webStdCode parameter receives the old code. Picture and folder are handled in
        /// separate try blocks, so a failure in one is logged and the other still runs.
        /// </summary>
        private void RenameStudentFolders(string GroupID, string webStdCode, string SchoolID, string StdCode, int CenterID)
        {
            string myFolderName;
            // Braces are stripped only for file-system paths, e.g. {X} becomes X. The database
            // update below matches SchoolID exactly as passed.
            string mySchoolID = SchoolID.Replace("{", "").Replace("}", "");
            myFolderName = GroupID + "_" + StdCode + ".jpg";
            string image1path = Server.MapPath("~/StudentsPic/" + mySchoolID + "/" + GroupID + "_" + webStdCode + ".jpg");

            string Files1path = Server.MapPath("~/StudentsFiles/" + mySchoolID + "/" + webStdCode + "_" + GroupID);
            string image2path = Server.MapPath("~/StudentsPic/" + mySchoolID + "/" + GroupID + "_" + StdCode + ".jpg");
            string Files2path = Server.MapPath("~/StudentsFiles/" + mySchoolID + "/" + StdCode + "_" + GroupID);

            // Both existence checks happen before any change, so both moves depend on the state at
            // entry.
            bool image1Exists = File.Exists(image1path);
            bool Files1Exists = System.IO.Directory.Exists(Files1path);

            try
            {
                // When the old picture exists, Students.Picture is set to the new file name first.
                // A failed update is logged and the move is still tried. File.Move throws if the
                // target already exists, and the outer catch logs that.
                if (image1Exists) //---------SavePicturePath------
                {
                    SqlConnection myConnection = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
                    SqlCommand myCommand = new SqlCommand("Update Students Set Picture=@Picture " +
                        " Where (StdCode=@StdCode) And (GroupID=@GroupID) And (SchoolID=@SchoolID) ", myConnection);
                    myCommand.CommandType = CommandType.Text;
                    myCommand.Parameters.AddWithValue("@Picture", myFolderName);
                    myCommand.Parameters.AddWithValue("@GroupID", GroupID);
                    myCommand.Parameters.AddWithValue("@StdCode", StdCode);
                    myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
                    try
                    {
                        myConnection.Open();
                        myCommand.ExecuteNonQuery();
                    }
                    catch (Exception excep)
                    {
                        ErrorLog(excep.Message, CenterID);
                    }
                    finally
                    {
                        myConnection.Close();
                    }
                    File.Move(image1path, image2path);
                }
            }
            catch (Exception excep)
            {
                ErrorLog(excep.Message, CenterID);
            }

            try
            {
                // A folder move failure, e.g. the target folder already exists, is logged without
                // affecting the picture handling above.
                if (Files1Exists) System.IO.Directory.Move(Files1path, Files2path);
            }
            catch (Exception excep)
            {
                ErrorLog(excep.Message, CenterID);
            }
        }

        /// <summary>
        /// Generic acknowledgement handler. For each row, every attribute except OldStdCode must
        /// equal the stored column, and matching rows get Sent=4. Values are converted as in
        /// UpdateStudentsFiles_FromXML: False/True become 0/1 and an empty date becomes NULL.
        /// Returns the last row's outcome, an empty string for no rows, or a not-found message.
        /// </summary>
        public string UpdateWebDB_FromXML(string TableName, int CenterID)
        {
            string result = "";
            string path = "~/SolmedexData/XMLs" + CenterID;
            string fileToWrite = Server.MapPath(path + "/WebResultXMLs/") + TableName + ".xml";

            if (!File.Exists(fileToWrite))
                return TableName + "Does Not Exists";
            XmlDocument doc = new XmlDocument();
            doc.Load(fileToWrite);
            XmlNodeList nodes = doc.FirstChild.ChildNodes;
            string whereKeys = "";

            SqlConnection myConnection = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            myConnection.Open();
            foreach (XmlNode node in nodes)
            {
                whereKeys = "";
                for (int i = 0; i < node.Attributes.Count; i++)
                {
                    // Parameter names keep attribute positions, so skipping OldStdCode leaves a
                    // gap; e.g. ID, OldStdCode, SchoolID give ([ID]=@p0) And ([SchoolID]=@p2). @p1
                    // is still added below.
                    if (node.Attributes[i].Name != "OldStdCode")
                    {
                        if (whereKeys == "")
                            whereKeys = "(" + QuoteName(node.Attributes[i].Name) + "=@p" + i + ")";
                        else
                            whereKeys += " And (" + QuoteName(node.Attributes[i].Name) + "=@p" + i + ")";
                    }
                }

                SqlCommand myCommand = new SqlCommand("Update " + QuoteName(TableName) + " Set Sent=4 Where " + whereKeys, myConnection);
                myCommand.CommandType = CommandType.Text;
                myCommand.Parameters.Clear();
                for (int i = 0; i < node.Attributes.Count; i++)
                {
                    string NodeValue = node.Attributes[i].Value;
                    if (NodeValue == "False") NodeValue = "0";
                    if (NodeValue == "True") NodeValue = "1";
                    if ((node.Attributes[i].Name.ToUpper().IndexOf("DATE") > 0) && (node.Attributes[i].Value == ""))
                        myCommand.Parameters.AddWithValue("@p" + i, System.DBNull.Value);
                    else
                        myCommand.Parameters.AddWithValue("@p" + i, NodeValue);
                }
                try
                {
                    myCommand.ExecuteNonQuery();
                    result = "OK";
                }
                catch (System.Exception excep)
                {
                    ErrorLog(excep.Message, CenterID);
                    result = "Error!";
                }
            }
            myConnection.Close();
            return result;
        }

        public int DelRecordScores(string key1, string key2, string key3, string KeyVal1, string KeyVal2, string KeyVal3, int CenterID, string SchoolID)
        {
            int count = 0;
            SqlConnection myConnection = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            string sqlstr = "(" + key1 + "=@" + key1 + ")";
            sqlstr += " And (" + key2 + "=@" + key2 + ")";
            sqlstr += " And (" + key3 + "=@" + key3 + ") And (SchoolID=@SchoolID) ";

            sqlstr = "Delete From Scores where " + sqlstr;
            SqlCommand myCommand = new SqlCommand(sqlstr, myConnection);

            myCommand.CommandType = CommandType.Text;
            myCommand.Parameters.AddWithValue("@" + key1, KeyVal1);
            myCommand.Parameters.AddWithValue("@" + key2, KeyVal2);
            myCommand.Parameters.AddWithValue("@" + key3, KeyVal3);
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            try
            {
                myConnection.Open();
                count = myCommand.ExecuteNonQuery();
            }
            catch (Exception excep)
            {
                ErrorLog("DelRecordScores: Scores ---" + excep.Message + "--------" + sqlstr, CenterID);
            }
            finally
            {
                myConnection.Close();
            }
            return count;
        }

        public int DelRecord(string TblName, string key1, string key2, string key3, string KeyVal1, string KeyVal2, string KeyVal3, string WebID, int CenterID)
        {
            int count = 0;
            SqlConnection myConnection = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            string sqlstr;
            if (WebID.Trim() != "")
                sqlstr = "(" + QuoteName(key1) + "=@Key1)" + " And (" + QuoteName(key3) + "=@Key3) And (WebID=@WebID) ";
            else
                sqlstr = "(" + QuoteName(key1) + "=@Key1)" + " And (" + QuoteName(key3) + "=@Key3)";
            if (key2.Trim() != "")
                sqlstr += " And (" + QuoteName(key2) + "=@Key2)";
            sqlstr = "Delete From " + QuoteName(TblName) + " where " + sqlstr;

            SqlCommand myCommand = new SqlCommand(sqlstr, myConnection);

            myCommand.CommandType = CommandType.Text;
            myCommand.Parameters.AddWithValue("@Key1", KeyVal1);
            myCommand.Parameters.AddWithValue("@Key3", KeyVal3);
            if (WebID.Trim() != "")
            {
                // WebID is sent as a Guid, so it must be a GUID string. The Guid constructor
                // throws otherwise, outside the try below, so that exception reaches the caller.
                System.Guid wID = new System.Guid(WebID);
                myCommand.Parameters.AddWithValue("@WebID", wID);
            }
            if (key2.Trim() != "")
                myCommand.Parameters.AddWithValue("@Key2", KeyVal2);

            try
            {
                myConnection.Open();
                count = myCommand.ExecuteNonQuery();
            }
            catch (Exception excep)
            {
                ErrorLog("DelRecord:" + TblName + "---" + excep.Message + "--------" + sqlstr, CenterID);
            }
            finally
            {
                myConnection.Close();
            }
            return count;
        }

        /// <summary>
        /// Empties LocalXMLs, including LocalXMLs.zip. A file that cannot be deleted is logged and
        /// the rest are still removed.
        /// </summary>
        protected void DeleteXmls(int CenterID)
        {
            foreach (var file in System.IO.Directory.GetFiles(Server.MapPath("~/SolmedexData/XMLs" + CenterID + "/LocalXMLs")))
            {
                try
                {
                    File.Delete(file);
                }
                catch (System.Exception excep)
                {
                    ErrorLog("Delete File: Can not Delete File :" + file + " ---" + excep.Message, CenterID);
                }
            }

        }

        /// <summary>
        /// Deletes files directly inside the mapped folder but not in subfolders; with justXMLs
        /// only .xml files of any case go. Unlike DeleteXmls, a failure here is thrown to the
        /// caller.
        /// </summary>
        protected void DeleteAllFile(string path, bool justXMLs)
        {
            foreach (var file in System.IO.Directory.GetFiles(Server.MapPath(path)))
                if (justXMLs)
                {
                    if (System.IO.Path.GetExtension(file).ToUpper() == ".XML")
                        File.Delete(file);
                }
                else
                    File.Delete(file);
        }

        /// <summary>
        /// Entry point for the LocalXMLs flow, used by InsertXMLsIntoDatabase.
        /// </summary>
        public string DeleteDeletedRecords(string TableName, int CenterID)
        {
            return DeleteDeletedRecords(TableName, CenterID, "/LocalXMLs/");
        }

        /// <summary>
        /// Deletes the rows listed in &lt;folder&gt;&lt;TableName&gt;.xml. Each entry gives a table
        /// (TblName), ID, WebID, SchoolID and a semicolon-separated KeyFields string. Key column
        /// names come from the getpk stored procedure, and DelRecord performs the delete. Each
        /// processed entry gets an ID/SchoolID line in ResultXMLs/&lt;TableName&gt;.xml. Returns OK
        /// once the file is processed, or a not-found message.
        /// </summary>
        private string DeleteDeletedRecords(string TableName, int CenterID, string folder)
        {
            string path = "~/SolmedexData/XMLs" + CenterID;
            string fileToRead = Server.MapPath(path + folder) + TableName + ".xml";
            if (!File.Exists(fileToRead))
                return TableName + "Does Not Exists";
            XmlDocument doc = new XmlDocument();
            XmlDocument result = new XmlDocument();
            doc.Load(fileToRead);
            XmlNodeList nodes = doc.FirstChild.ChildNodes;
            XmlNode RootNode = result.CreateElement("Root");
            result.AppendChild(RootNode);
            string TblName = "";
            string Keys1 = "";
            string KeysVal1 = "";
            string Keys2 = "";
            string KeysVal2 = "";
            string Keys3 = "";
            string KeysVal3 = "";

            SqlConnection myConnection = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            foreach (XmlNode node in nodes)
            {
                Keys1 = "";
                Keys3 = "";
                Keys2 = "";
                KeysVal1 = "";
                KeysVal2 = "";
                KeysVal3 = "";

                // ID, WebID, SchoolID, TblName and KeyFields must be present on every entry, since
                // .Value is read without a null check.
                string strID = node.Attributes["ID"].Value;
                string strWebID = node.Attributes["WebID"].Value;
                string strSchoolID = node.Attributes["SchoolID"].Value;
                TblName = node.Attributes["TblName"].Value;
                // SchoolID is appended as the last key value; e.g. KeyFields 15 with SchoolID S1
                // gives 15;S1.
                string KeyFields = node.Attributes["KeyFields"].Value + ";" + strSchoolID;
                SqlCommand myCommand = new SqlCommand("getpk", myConnection);

                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.AddWithValue("@TblName", TblName);

                // The connection is opened for each entry's getpk call and closed in the finally
                // below.
                myConnection.Open();

                SqlDataReader reader = myCommand.ExecuteReader();
                int counter = 1;
                // Column 3 of each getpk row is read as a key column name. The first row fills key
                // 1, the second key 3 and the third key 2; later rows are ignored.
                while (reader.Read())
                {
                    switch (counter)
                    {
                        case 1:
                            Keys1 = reader.GetValue(3).ToString();
                            break;
                        case 2:
                            Keys3 = reader.GetValue(3).ToString();
                            break;
                        case 3:
                            Keys2 = reader.GetValue(3).ToString();
                            break;
                    }
                    counter++;
                }
                reader.Close();

                // Values fill the same slot order as the names above, so the nth value pairs with
                // the nth getpk row. E.g. 15;S1 gives key value 1 = 15 and key value 3 = S1,
                // leaving key 2 empty so DelRecord leaves it out.
                string[] keyFields = KeyFields.Split(';');
                counter = 1;
                foreach (var Key in keyFields)
                {
                    switch (counter)
                    {
                        case 1:
                            KeysVal1 = Key;
                            break;
                        case 2:
                            KeysVal3 = Key;
                            break;
                        case 3:
                            KeysVal2 = Key;
                            break;
                    }
                    counter++;
                }
                try
                {
                    // DelRecord logs its own SQL failures and returns, so the entry is
                    // acknowledged whether or not anything was deleted. Only an exception escaping
                    // DelRecord, such as one from a non-GUID WebID, skips the acknowledgement.
                    DelRecord(TblName, Keys1, Keys2, Keys3, KeysVal1, KeysVal2, KeysVal3, strWebID, CenterID);
                    XmlNode rowNode = result.CreateElement("Row");
                    {
                        XmlAttribute attr = result.CreateAttribute("ID");
                        attr.Value = strID;
                        rowNode.Attributes.Append(attr);
                    }
                    {
                        XmlAttribute attr = result.CreateAttribute("SchoolID");
                        attr.Value = strSchoolID;
                        rowNode.Attributes.Append(attr);
                    }
                    RootNode.AppendChild(rowNode);
                }
                catch (Exception excep)
                {
                    ErrorLog(excep.Message, CenterID);
                }
                finally
                {
                    myConnection.Close();
                }
            }
            // The acknowledgement always goes to ResultXMLs, whichever folder the input came from.
            string fileToWrite = Server.MapPath(path + "/ResultXMLs/") + TableName + ".xml";
            result.Save(fileToWrite);
            return "OK";
        }

        /// <summary>
        /// Adds each .xml file in ResultXMLs at the root of a new archive; the empty directory
        /// argument drops folder paths. The archive is saved as ResultXMLs.zip in the same folder,
        /// and the extension check keeps any earlier zip out of it. Returns the number of files
        /// added.
        /// </summary>
        protected int CreateResultXMLZip(int CenterID)
        {
            int count = 0;
            ZipFile zip = new ZipFile();
            string zipName = Server.MapPath("~/SolmedexData/XMLs" + CenterID + "/ResultXMLs/ResultXMLs.zip");
            foreach (var file in System.IO.Directory.GetFiles(Server.MapPath("~/SolmedexData/XMLs" + CenterID + "/ResultXMLs")))
            {
                if (System.IO.Path.GetExtension(file).ToUpper() == ".XML")
                {
                    zip.AddFile(file, "");
                    count++;
                }
            }
            zip.Save(zipName);
            return count;
        }

        /// <summary>
        /// Packs WebXMLs the same way CreateResultXMLZip packs ResultXMLs, producing WebXMLs.zip
        /// without returning a count.
        /// </summary>
        protected void CreateWebXMLZip(int CenterID)
        {
            ZipFile Webzip = new ZipFile();
            string zipName = Server.MapPath("~/SolmedexData/XMLs" + CenterID + "/WebXMLs/WebXMLs.zip");
            foreach (var file in System.IO.Directory.GetFiles(Server.MapPath("~/SolmedexData/XMLs" + CenterID + "/WebXMLs")))
                if (System.IO.Path.GetExtension(file).ToUpper() == ".XML")
                    Webzip.AddFile(file, "");
            Webzip.Save(zipName);
        }
    
        /// <summary>
        /// Acknowledges Students rows. When StdCode equals OldStdCode, the row matching code,
        /// SchoolID and GroupID is simply set to Sent=4. Otherwise the row matching the old code,
        /// SchoolID, WebID and GroupID gets the new StdCode, Customer_ref and Sent=4. When that
        /// changes a row, the new code is carried into five related tables and the student's
        /// picture and files are renamed. Returns the last row's outcome.
        /// </summary>
        public string UpdateStudents_FromXML(string TableName, int CenterID)
        {
            string result = "";
            string path = "~/SolmedexData/XMLs" + CenterID;
            string fileToWrite = Server.MapPath(path + "/WebResultXMLs/") + TableName + ".xml";

            if (!File.Exists(fileToWrite))
                return TableName + "Does Not Exists";
            XmlDocument doc = new XmlDocument();
            doc.Load(fileToWrite);
            XmlNodeList nodes = doc.FirstChild.ChildNodes;
            string whereKeys = "";
            string stdCode;
            string oldstdCode;
            string groupID;
            string schoolID;
            string webID;
            // customerRef lives outside the loop, so a row without Customer_Ref reuses the
            // previous row's value, or 0 for the first row.
            string customerRef = "0";
            string webStdCode;

            SqlConnection myConnection = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            myConnection.Open();
            foreach (XmlNode node in nodes)
            {
                whereKeys = "";
                // StdCode, OldStdCode, GroupID, SchoolID and WebID must exist on every row;
                // Customer_Ref and WebStdCode are optional.
                stdCode = node.Attributes["StdCode"].Value;
                oldstdCode = node.Attributes["OldStdCode"].Value;
                groupID = node.Attributes["GroupID"].Value;
                schoolID = node.Attributes["SchoolID"].Value;
                webID = node.Attributes["WebID"].Value;
                if (node.Attributes["Customer_Ref"] != null)
                    customerRef = node.Attributes["Customer_Ref"].Value;
                if (node.Attributes["WebStdCode"] != null)
                    webStdCode = node.Attributes["WebStdCode"].Value;

                if (stdCode == oldstdCode)
                {
                    whereKeys = "(StdCode=@StdCode)";
                    whereKeys += " And (SchoolID=@SchoolID)";
                    whereKeys += " And (GroupID=@GroupID)";
                    SqlCommand myCommand = new SqlCommand("Update " + QuoteName(TableName) + " Set Sent=4 Where " + whereKeys, myConnection);
                    myCommand.CommandType = CommandType.Text;
                    myCommand.Parameters.Clear();
                    myCommand.Parameters.AddWithValue("@StdCode", stdCode);
                    myCommand.Parameters.AddWithValue("@GroupID", groupID);
                    myCommand.Parameters.AddWithValue("@SchoolID", schoolID);
                    try
                    {
                        myCommand.ExecuteNonQuery();
                        result = "OK";
                    }
                    catch (System.Exception excep)
                    {
                        ErrorLog(excep.Message, CenterID);
                        result = "Error!";
                    }
                }
                else
                {
                    stdCode = node.Attributes["StdCode"].Value;
                    whereKeys = "(StdCode=@OldStdCode)";
                    whereKeys += " And (SchoolID=@SchoolID)";
                    whereKeys += " And (WebID=@WebID)";
                    whereKeys += " And (GroupID=@GroupID)";

                    SqlCommand myCommand = new SqlCommand("Update " + QuoteName(TableName) + " Set Sent=4 ,StdCode = @NewStdCode," +
                       "Customer_ref=@Customer_ref " +
                       " Where " + whereKeys, myConnection);
                    myCommand.CommandType = CommandType.Text;
                    myCommand.Parameters.Clear();
                    myCommand.Parameters.AddWithValue("@OldStdCode", oldstdCode);
                    myCommand.Parameters.AddWithValue("@NewStdCode", stdCode);
                    myCommand.Parameters.AddWithValue("@GroupID", groupID);
                    myCommand.Parameters.AddWithValue("@SchoolID", schoolID);
                    myCommand.Parameters.AddWithValue("@Customer_ref", customerRef);
                    myCommand.Parameters.AddWithValue("@WebID", webID);

                    try
                    {
                        // The cascade runs only when the Students update changed a row, so a row
                        // whose old code or WebID matches nothing leaves related tables and files
                        // alone. GroupID is converted to int here; a non-numeric value throws
                        // after the Students update has already run, and is logged as an error.
                        if (myCommand.ExecuteNonQuery() > 0)
                        {
                            // Each cascade call opens its own connection and logs its own
                            // failures, so one table failing does not stop the rest.
                            UpdateStudentsRegistration(oldstdCode, stdCode, System.Convert.ToInt32(groupID), schoolID, CenterID);
                            UpdateStudentsPayments(oldstdCode, stdCode, System.Convert.ToInt32(groupID), schoolID, CenterID);
                            UpdateStudentsWaits(oldstdCode, stdCode, System.Convert.ToInt32(groupID), schoolID, CenterID);
                            UpdateStudentsDocuments(oldstdCode, stdCode, System.Convert.ToInt32(groupID), schoolID, CenterID);
                            UpdateStudentsDiscounts(oldstdCode, stdCode, System.Convert.ToInt32(groupID), schoolID, CenterID);
                            RenameStudentFolders(groupID, oldstdCode, schoolID, stdCode, CenterID);
                        }
                        result = "OK";
                    }
                    catch (System.Exception excep)
                    {
                        ErrorLog(excep.Message, CenterID);
                        result = "Error!";
                    }
                }

            }
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Moves a student's Registration rows from the old StdCode to the new one within the same
        /// SchoolID and GroupID. Errors are logged and not thrown, and the connection is closed in
        /// finally.
        /// </summary>
        public void UpdateStudentsRegistration(string StdCode, string newStdCode, int GroupID, string SchoolID, int CenterID)
        {
            SqlConnection myConnection;
            SqlCommand myCommand;
            myConnection = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            myCommand = new SqlCommand("Update Registration Set StdCode=@NewStdCode " +
                " Where StdCode=@StdCode And  SchoolID=@SchoolID And GroupID=@GroupID", myConnection);
            myCommand.CommandType = CommandType.Text;
            myCommand.Parameters.Clear();
            myCommand.Parameters.AddWithValue("@StdCode", StdCode);
            myCommand.Parameters.AddWithValue("@GroupID", GroupID);
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myCommand.Parameters.AddWithValue("@NewStdCode", newStdCode);
            try
            {
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
            catch (System.Exception excep)
            {
                ErrorLog(excep.Message, CenterID);
            }
            finally
            {
                myConnection.Close();
            }
        }

        /// <summary>
        /// Applies the same old-to-new StdCode change to Discounts, matched on SchoolID and
        /// GroupID, logging any failure.
        /// </summary>
        public void UpdateStudentsDiscounts(string StdCode, string newStdCode, int GroupID, string SchoolID, int CenterID)
        {
            SqlConnection myConnection;
            SqlCommand myCommand;
            myConnection = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            myCommand = new SqlCommand("Update Discounts Set StdCode=@NewStdCode " +
                " Where StdCode=@StdCode And  SchoolID=@SchoolID And GroupID=@GroupID", myConnection);
            myCommand.CommandType = CommandType.Text;
            myCommand.Parameters.Clear();
            myCommand.Parameters.AddWithValue("@StdCode", StdCode);
            myCommand.Parameters.AddWithValue("@GroupID", GroupID);
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myCommand.Parameters.AddWithValue("@NewStdCode", newStdCode);
            try
            {
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
            catch (System.Exception excep)
            {
                ErrorLog(excep.Message, CenterID);
            }
            finally
            {
                myConnection.Close();
            }
        }

        /// <summary>
        /// Applies the same StdCode change to Documents; a failure goes to the center's log and
        /// processing continues in the caller.
        /// </summary>
        public void UpdateStudentsDocuments(string StdCode, string newStdCode, int GroupID, string SchoolID, int CenterID)
        {
            SqlConnection myConnection;
            SqlCommand myCommand;
            myConnection = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            myCommand = new SqlCommand("Update Documents Set StdCode=@NewStdCode " +
                " Where StdCode=@StdCode And  SchoolID=@SchoolID And GroupID=@GroupID", myConnection);
            myCommand.CommandType = CommandType.Text;
            myCommand.Parameters.Clear();
            myCommand.Parameters.AddWithValue("@StdCode", StdCode);
            myCommand.Parameters.AddWithValue("@GroupID", GroupID);
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myCommand.Parameters.AddWithValue("@NewStdCode", newStdCode);
            try
            {
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
            catch (System.Exception excep)
            {
                ErrorLog(excep.Message, CenterID);
            }
            finally
            {
                myConnection.Close();
            }
        }

        /// <summary>
        /// Applies the same StdCode change to Payments within the given SchoolID and GroupID,
        /// logging any failure.
        /// </summary>
        public void UpdateStudentsPayments(string StdCode, string newStdCode, int GroupID, string SchoolID, int CenterID)
        {
            SqlConnection myConnection;
            SqlCommand myCommand;
            myConnection = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            myCommand = new SqlCommand("Update Payments Set StdCode=@NewStdCode " +
                " Where StdCode=@StdCode And  SchoolID=@SchoolID And GroupID=@GroupID", myConnection);
            myCommand.CommandType = CommandType.Text;
            myCommand.Parameters.Clear();
            myCommand.Parameters.AddWithValue("@StdCode", StdCode);
            myCommand.Parameters.AddWithValue("@GroupID", GroupID);
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myCommand.Parameters.AddWithValue("@NewStdCode", newStdCode);
            try
            {
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
            catch (System.Exception excep)
            {
                ErrorLog(excep.Message, CenterID);
            }
            finally
            {
                myConnection.Close();
            }
        }

        /// <summary>
        /// Applies the same StdCode change to WaitList, the last table in the cascade; failures are
        /// logged, not thrown.
        /// </summary>
        public void UpdateStudentsWaits(string StdCode, string newStdCode, int GroupID, string SchoolID, int CenterID)
        {
            SqlConnection myConnection;
            SqlCommand myCommand;
            myConnection = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            myCommand = new SqlCommand("Update WaitList Set StdCode=@NewStdCode " +
                " Where StdCode=@StdCode And  SchoolID=@SchoolID And GroupID=@GroupID", myConnection);
            myCommand.CommandType = CommandType.Text;
            myCommand.Parameters.Clear();
            myCommand.Parameters.AddWithValue("@StdCode", StdCode);
            myCommand.Parameters.AddWithValue("@GroupID", GroupID);
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myCommand.Parameters.AddWithValue("@NewStdCode", newStdCode);
            try
            {
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
            catch (System.Exception excep)
            {
                ErrorLog(excep.Message, CenterID);
            }
            finally
            {
                myConnection.Close();
            }
        } 
    }
}
