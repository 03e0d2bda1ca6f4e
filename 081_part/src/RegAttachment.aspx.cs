public partial class Teachers_RegAttachment : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    
    /// <summary>
    /// Holds the message shown to the user when an upload fails or a file type is refused; it stays
    /// empty otherwise.
    /// </summary>
    protected string msg = "";
    
    /// <summary>
    /// Runs only when both the id and action query values are present. The action "reg" saves the
    /// posted file and inserts or updates its record, while any other action deletes the stored
    /// file and its record. Both paths then redirect to DataAttachment.aspx for the same class and
    /// school.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
    {
        {
            ClassAttachment classAttachment;
            System.Web.HttpPostedFile file;
            string dirPath;
            string schoolId;
            string fileName;
            if (!(string.IsNullOrEmpty(this.Request.QueryString["id"]) 
                        || string.IsNullOrEmpty(this.Request.QueryString["action"]))) {
                if ((this.Request.QueryString["action"] == "reg")) {
                    try {
                        classAttachment = new ClassAttachment();
                        file = this.Request.Files["fileUpload"];
                        if (file != null && file.ContentLength != 0) {
                            // The type check runs before any folder or file is written; returning
                            // here leaves msg set and skips the redirect.
                            if (ClassAttachment.IsServerExecutable(file.FileName)) {
                                this.msg = "نوع فایل مجاز نیست";
                                return;
                            }
                            schoolId = this.Request.Form["sid"];
                            // Guid.Parse and int.Parse throw on a missing or malformed sid or cid,
                            // and the catch below turns that into the error message.
                            System.Guid schoolGuid = System.Guid.Parse(schoolId);
                            int classCode = int.Parse(this.Request.Form["cid"]);
                            // For example, cid 7 gives /ClassAttachments/<guid>/cls7, where
                            // Guid.ToString writes the lowercase hyphenated form however sid was
                            // typed.
                            System.String[] dirPathParts = new System.String[] {        
                                "/ClassAttachments/",  
                                schoolGuid.ToString(),
                                "/cls",
                                classCode.ToString()};
                            dirPath = System.String.Concat(dirPathParts);
                            if (!System.IO.Directory.Exists(this.Server.MapPath(dirPath))) {
                                // CreateDirectory also creates any missing parent folders, such as
                                // the school folder on its first upload.
                                System.IO.Directory.CreateDirectory(this.Server.MapPath(dirPath));
                            }
                            // The stored name comes from the time of day plus the original
                            // extension: 09:05:03 and 342 ms with ".pdf" give file_090503342.pdf,
                            // and 42 ms gives "42".
                            System.String[] fileNameParts = new System.String[] {        
                                "file_",  
                                System.DateTime.Now.Hour.ToString("00"),
                                System.DateTime.Now.Minute.ToString("00"),
                                System.DateTime.Now.Second.ToString("00"),
                                System.DateTime.Now.Millisecond.ToString("00"),
                                System.IO.Path.GetExtension(file.FileName)};
                            fileName = System.String.Concat(fileNameParts);
                            file.SaveAs(this.Server.MapPath(System.String.Concat(dirPath, "/", fileName)));
                            // The stored path is relative to the school folder; the delete branch
                            // rebuilds the full URL by prefixing /ClassAttachments/<sid>/.
                            classAttachment.ClassAttachment_Path = System.String.Concat("cls", classCode.ToString(), "/", fileName);
                            classAttachment.ClassAttachment_ID = long.Parse(this.Request.Form["id"]);
                            classAttachment.ClassAttachment_ClassCode = classCode;
                            classAttachment.ClassAttachment_SchoolID = schoolGuid;
                            classAttachment.ClassAttachment_Title = this.Request.Form["title"];
                            classAttachment.ClassAttachment_Description = this.Request.Form["desc"];
                            classAttachment.ClassAttachment_Active = (this.Request.Form["active"] == "true");
                            classAttachment.ClassAttachment_CanDownload = (this.Request.Form["canDownload"] == "true");
                            // The MIME type is looked up from the saved file's extension, which is
                            // the uploaded file's extension.
                            classAttachment.ClassAttachment_MimeType = MimeTypeMap.GetMimeType(System.IO.Path.GetExtension(this.Server.MapPath(System.String.Concat(dirPath, "/", fileName))));
                            // An id of 0 marks a new record; the insert takes the object by ref,
                            // so it can change classAttachment before the redirect reads it.
                            if ((classAttachment.ClassAttachment_ID == 0)) {
                                ClassAttachment.InsertClassAttachment(ref classAttachment);
                            }
                            else {
                                ClassAttachment.UpdateClassAttachment(classAttachment);
                            }
                        }
                        this.Response.Redirect(System.String.Concat("DataAttachment.aspx?cid=", classAttachment.ClassAttachment_ClassCode.ToString(), "&sid=", classAttachment.ClassAttachment_SchoolID.ToString()), true);
                    }
                    catch (System.Exception) {
                        // Any exception from parsing, saving or the data calls lands here and only
                        // sets msg.
                        this.msg = "خطا در ارسال فایل";
                    }
                }
                else {
                    // Any action other than "reg" means delete; id is already known to be
                    // non-empty here.
                    if (!(string.IsNullOrEmpty(this.Request.QueryString["id"]) == true)) {
                        try {
                            ClassAttachment classAttach;
                            // The record is loaded first so its stored path and its class and
                            // school are known for the file removal and the redirect.
                            classAttach = ClassAttachment.SelectClassAttachment(long.Parse(this.Request.Form["id"]));
                            string fileUrl;
                            fileUrl = (System.String.Concat("/ClassAttachments/", System.Guid.Parse(this.Request.Form["sid"]).ToString(), "/", classAttach.ClassAttachment_Path));
                            // The file is removed only if it exists, and then the record is
                            // deleted. Exceptions are swallowed, leaving no redirect and an empty
                            // msg.
                            if (System.IO.File.Exists(this.Server.MapPath(fileUrl))) {
                                System.IO.File.Delete(this.Server.MapPath(fileUrl));
                            }
                            ClassAttachment.DeleteClassAttachment(long.Parse(this.Request.QueryString["id"]));
                            this.Response.Redirect(System.String.Concat("DataAttachment.aspx?cid=", classAttach.ClassAttachment_ClassCode.ToString(), "&sid=", classAttach.ClassAttachment_SchoolID.ToString()));
                        }
                        catch (System.Exception) {
                        }
                    }
                }
            }
        }
    }
}
