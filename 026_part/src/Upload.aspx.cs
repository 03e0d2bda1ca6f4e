/*
 * Accepts one posted file and saves it under Images/Attachments, answering in plain text: "1" on
 * success, or a short message when no file was posted, the "pass" parameter is empty or differs
 * from the fixed value, the target name is a server-executable type, or saving throws. Only
 * Request.Files[0] is saved; any other posted files are ignored.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


public partial class Upload : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {

        if (Request.Files.Count > 0)
        {
            if (!string.IsNullOrEmpty(Request.Params["pass"]))
            {
                if (Request.Params["pass"].ToString() != "UPLOAD_PASSWORD_PLACEHOLDER")
                {
                    Response.Write("password is fail.");
                    return;
                }
                try
                {
                    // Path.GetFileName keeps only the last segment of the name, so the file always
                    // lands directly in Images/Attachments. A non-empty "newfilename" replaces the
                    // client's name and is trimmed the same way. The executable check runs on this
                    // final name, after any rename.
                    string filePath = "Images/Attachments/" + System.IO.Path.GetFileName(Request.Files[0].FileName);
                    if (!string.IsNullOrEmpty(Request.Params["newfilename"]))
                    {
                        filePath = "Images/Attachments/" + System.IO.Path.GetFileName(Request.Params["newfilename"].ToString());
                    }
                    if (ClassAttachment.IsServerExecutable(filePath))
                    {
                        Response.Write("file type is not allowed.");
                        return;
                    }
                    string sSavePath = Server.MapPath(filePath);
                    Request.Files[0].SaveAs(sSavePath);//上传源文件
                    Response.Write("1");
                }
                catch (Exception ex)
                {
                    Response.Write("error:" + ex.Message);
                }
            }
            else
            {
                Response.Write("Pass is Empty.");
                return;
            }
        }
        else
        {
            Response.Write("No File Uploaded");
        }
    }
}
