/*
 * Code-behind for an admin page that shows and edits the site's appSettings in web.config: centre
 * details, logo image, report-card flags, guest access and mail-server values. Page_Load checks
 * the session and the page access level, then fills the form from configuration only on the first
 * GET. Later postbacks keep the control values and the logo path held in ViewState. The save
 * button reads the form, optionally stores an uploaded logo, and writes every key back through one
 * Configuration object before calling Save.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;

public partial class Admin_Settings : System.Web.UI.Page
{
    /// <summary>
    /// Helper whose UserAccessPage decides whether the session's level may open this page; one
    /// instance is created per page request.
    /// </summary>
    users usr = new users();
    protected void Page_Load(object sender, EventArgs e)
    {
        // Anonymous visitors go to the login page, which receives the admin home page as its
        // return target.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
        }
        else
        {
            // Assumes login also stored a numeric LevelID in the session; it is parsed here from
            // its string form.
            int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
            // When the access check returns false, the user is redirected and nothing is loaded.
            if (!usr.UserAccessPage(LevelID, 11))
            {
                Response.Redirect("~/Admin/AccessDenied.aspx");
                return;
            }
            // Loading only on the first request keeps postback values, such as edited text or
            // checkbox states, from being overwritten before btnReg_Click reads them.
            if (!this.IsPostBack)
            {
                getSettings();
            }
        }
    }

    /// <summary>
    /// Reads each known key from the site-root web.config and copies it into its control. A key
    /// that is missing leaves its control at its markup default, except GuestPass, which falls back
    /// to "1".
    /// </summary>
    protected void getSettings()
    {
        // Starts as an empty string so SaveSettings can always call ToString on it, even when no
        // CenterLogo key exists and no file is uploaded.
        ViewState["ImagePath"] = "";
        // Opens the root web.config as an editable Configuration object rather than the cached
        // read-only AppSettings, so this read matches what SaveSettings writes.
        System.Configuration.Configuration oConfig = System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration("~");
        System.Configuration.KeyValueConfigurationElement CenterNameSetting = oConfig.AppSettings.Settings["CenterName"];
        System.Configuration.KeyValueConfigurationElement CenterAddressSetting = oConfig.AppSettings.Settings["CenterAddress"];
        System.Configuration.KeyValueConfigurationElement CenterPhonesSetting = oConfig.AppSettings.Settings["CenterPhones"];
        System.Configuration.KeyValueConfigurationElement WebSiteSetting = oConfig.AppSettings.Settings["WebSite"];
        System.Configuration.KeyValueConfigurationElement StudentNameSetting = oConfig.AppSettings.Settings["StudentName"];
        System.Configuration.KeyValueConfigurationElement CenterLogoSetting = oConfig.AppSettings.Settings["CenterLogo"];
        System.Configuration.KeyValueConfigurationElement RepCardFaSetting = oConfig.AppSettings.Settings["RepCardFa"];
        System.Configuration.KeyValueConfigurationElement RepCardEnSetting = oConfig.AppSettings.Settings["RepCardEn"];
        System.Configuration.KeyValueConfigurationElement FromEmailSetting = oConfig.AppSettings.Settings["FromEmail"];
        System.Configuration.KeyValueConfigurationElement PasswordSetting = oConfig.AppSettings.Settings["Password"];
        System.Configuration.KeyValueConfigurationElement HostSetting = oConfig.AppSettings.Settings["Host"];
        System.Configuration.KeyValueConfigurationElement EmailNameSetting = oConfig.AppSettings.Settings["EmailName"];
        System.Configuration.KeyValueConfigurationElement EmailPortSetting = oConfig.AppSettings.Settings["EmailPort"];
        System.Configuration.KeyValueConfigurationElement GuestActiveSetting = oConfig.AppSettings.Settings["GuestActive"];
        System.Configuration.KeyValueConfigurationElement GuestPassSetting = oConfig.AppSettings.Settings["GuestPass"];
        System.Configuration.KeyValueConfigurationElement NeedConfirmMessagesSetting = oConfig.AppSettings.Settings["NeedConfirmMessages"];

        // Settings[key] returns null for an absent key, so each control is touched only when its
        // key exists.
        if (CenterNameSetting != null)
            txtCenterName.Text = CenterNameSetting.Value;
        if (CenterAddressSetting != null)
            txtCenterAddress.Text = CenterAddressSetting.Value;
        if (CenterPhonesSetting != null)
            txtCenterPhones.Text = CenterPhonesSetting.Value;
        if (WebSiteSetting != null)
            txtWebSite.Text = WebSiteSetting.Value;
        if (StudentNameSetting != null)
            txtStudentName.Text = StudentNameSetting.Value;
        // The stored logo value is a path relative to the site root, for example
        // "Images/logo.png", which becomes the URL "~/Images/logo.png". The same path is
        // remembered in ViewState so a later save without a new upload writes it back unchanged.
        if (CenterLogoSetting != null)
        {
            Image1.ImageUrl = "~/" + CenterLogoSetting.Value;
            ViewState["ImagePath"] = CenterLogoSetting.Value;
            // An empty stored path hides the image instead of showing a broken link to "~/".
            if (CenterLogoSetting.Value == "")
                Image1.Visible = false;
            else
                Image1.Visible = true;
        }
        // Flags are stored as "1" or "0". Any other value, including empty, unchecks the box.
        if (RepCardFaSetting != null)
        {
            if (RepCardFaSetting.Value == "1")
                chkRepCardFa.Checked = true;
            else
                chkRepCardFa.Checked = false;
        }
        if (RepCardEnSetting != null)
        {
            if (RepCardEnSetting.Value == "1")
                chkRepCardEn.Checked = true;
            else
                chkRepCardEn.Checked = false;
        }
        if (GuestActiveSetting != null)
        {
            if (GuestActiveSetting.Value == "1")
                chkGuestActive.Checked = true;
            else
                chkGuestActive.Checked = false;
        }
        // The stored value must match one of the list's item values for the selection to succeed.
        if (GuestPassSetting != null)
        {
            ddlGuestPass.SelectedValue = GuestPassSetting.Value;
        }
        else
        {
            ddlGuestPass.SelectedValue = "1";
        }
        if (FromEmailSetting != null)
            txtFromEmail.Text = FromEmailSetting.Value;
        if (PasswordSetting != null)
            txtPassword.Text = PasswordSetting.Value;
        if (HostSetting != null)
            txtHost.Text = HostSetting.Value;
        if (EmailNameSetting != null)
            txtEmailName.Text = EmailNameSetting.Value;
        if (EmailPortSetting != null)
            txtEmailPort.Text = EmailPortSetting.Value;
        if (NeedConfirmMessagesSetting != null)
        {
            if (NeedConfirmMessagesSetting.Value == "1")
                chkNeedConfirmMessages.Checked = true;
            else
                chkNeedConfirmMessages.Checked = false;
        }
    }

    /// <summary>
    /// Everything runs inside one try block. A failure at any step, including a rejected upload,
    /// skips oConfig.Save, so web.config is left as it was and the error text is shown.
    /// </summary>
    protected void SaveSettings()
    {
        string fileName = "";
        string ImagePath = "";
        try
        {
            // With no file chosen, ViewState keeps the path loaded earlier and CenterLogo is
            // rewritten with that same value.
            if (FileUpload1.HasFile)
            {
                // GetFileName drops any client-side folder part, so only the bare name, such as
                // "logo.png", is used.
                fileName = System.IO.Path.GetFileName(FileUpload1.FileName);
                // Rejection throws before anything is saved and is reported by the catch block
                // below.
                if (!IsImageFileName(fileName))
                    throw new ArgumentException("فرمت فایل تصویر معتبر نیست");
                // The relative path is put in ViewState first so the CenterLogo write further down
                // picks up the new file.
                ImagePath = "Images/" + fileName;
                ViewState["ImagePath"] = ImagePath;
                // The "../" prefix maps the path one folder above the page's own folder, which
                // matches the "~/" URL used for Image1 when the page sits one level below the site
                // root. An existing file with the same name is replaced.
                FileUpload1.SaveAs(Server.MapPath("../" + ImagePath));
                Image1.ImageUrl = "~/" + ImagePath;
                Image1.Visible = true;
            }

            //insert
            System.Configuration.Configuration oConfig = System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration("~");
            // Every key is looked up again on the freshly opened configuration to choose between
            // updating and adding.
            System.Configuration.KeyValueConfigurationElement CenterNameSetting = oConfig.AppSettings.Settings["CenterName"];
            System.Configuration.KeyValueConfigurationElement CenterAddressSetting = oConfig.AppSettings.Settings["CenterAddress"];
            System.Configuration.KeyValueConfigurationElement CenterPhonesSetting = oConfig.AppSettings.Settings["CenterPhones"];
            System.Configuration.KeyValueConfigurationElement WebSiteSetting = oConfig.AppSettings.Settings["WebSite"];
            System.Configuration.KeyValueConfigurationElement StudentNameSetting = oConfig.AppSettings.Settings["StudentName"];
            System.Configuration.KeyValueConfigurationElement CenterLogoSetting = oConfig.AppSettings.Settings["CenterLogo"];
            System.Configuration.KeyValueConfigurationElement RepCardFaSetting = oConfig.AppSettings.Settings["RepCardFa"];
            System.Configuration.KeyValueConfigurationElement RepCardEnSetting = oConfig.AppSettings.Settings["RepCardEn"];
            System.Configuration.KeyValueConfigurationElement FromEmailSetting = oConfig.AppSettings.Settings["FromEmail"];
            System.Configuration.KeyValueConfigurationElement PasswordSetting = oConfig.AppSettings.Settings["Password"];
            System.Configuration.KeyValueConfigurationElement HostSetting = oConfig.AppSettings.Settings["Host"];
            System.Configuration.KeyValueConfigurationElement EmailNameSetting = oConfig.AppSettings.Settings["EmailName"];
            System.Configuration.KeyValueConfigurationElement EmailPortSetting = oConfig.AppSettings.Settings["EmailPort"];
            System.Configuration.KeyValueConfigurationElement GuestActiveSetting = oConfig.AppSettings.Settings["GuestActive"];
            System.Configuration.KeyValueConfigurationElement GuestPassSetting = oConfig.AppSettings.Settings["GuestPass"];
            System.Configuration.KeyValueConfigurationElement NeedConfirmMessagesSetting = oConfig.AppSettings.Settings["NeedConfirmMessages"];

            // Each key is either updated in place or added when absent, so after a successful save
            // all sixteen keys exist in web.config.
            if (CenterNameSetting != null)
                oConfig.AppSettings.Settings["CenterName"].Value = txtCenterName.Text;
            else
                oConfig.AppSettings.Settings.Add("CenterName", txtCenterName.Text);
            if (CenterAddressSetting != null)
                oConfig.AppSettings.Settings["CenterAddress"].Value = txtCenterAddress.Text;
            else
                oConfig.AppSettings.Settings.Add("CenterAddress", txtCenterAddress.Text);
            if (CenterPhonesSetting != null)
                oConfig.AppSettings.Settings["CenterPhones"].Value = txtCenterPhones.Text;
            else
                oConfig.AppSettings.Settings.Add("CenterPhones", txtCenterPhones.Text);
            if (WebSiteSetting != null)
                oConfig.AppSettings.Settings["WebSite"].Value = txtWebSite.Text;
            else
                oConfig.AppSettings.Settings.Add("WebSite", txtWebSite.Text);
            if (StudentNameSetting != null)
                oConfig.AppSettings.Settings["StudentName"].Value = txtStudentName.Text;
            else
                oConfig.AppSettings.Settings.Add("StudentName", txtStudentName.Text);
            // Stores the current upload's path or the one carried over from the first page load.
            // An empty value later hides the logo.
            if (CenterLogoSetting != null)
                oConfig.AppSettings.Settings["CenterLogo"].Value = ViewState["ImagePath"].ToString();
            else
                oConfig.AppSettings.Settings.Add("CenterLogo", ViewState["ImagePath"].ToString());
            // Checkbox states are written as "1" or "0", the same encoding getSettings checks for.
            if (RepCardFaSetting != null)
                oConfig.AppSettings.Settings["RepCardFa"].Value = (chkRepCardFa.Checked) ? "1" : "0";
            else
                oConfig.AppSettings.Settings.Add("RepCardFa", (chkRepCardFa.Checked) ? "1" : "0");
            if (RepCardEnSetting != null)
                oConfig.AppSettings.Settings["RepCardEn"].Value = (chkRepCardEn.Checked) ? "1" : "0";
            else
                oConfig.AppSettings.Settings.Add("RepCardEn", (chkRepCardEn.Checked) ? "1" : "0");
            if (GuestActiveSetting != null)
                oConfig.AppSettings.Settings["GuestActive"].Value = (chkGuestActive.Checked) ? "1" : "0";
            else
                oConfig.AppSettings.Settings.Add("GuestActive", (chkGuestActive.Checked) ? "1" : "0");
            // Saves whichever guest option value is currently selected in the list.
            if (GuestPassSetting != null)
                oConfig.AppSettings.Settings["GuestPass"].Value = ddlGuestPass.SelectedValue;
            else
                oConfig.AppSettings.Settings.Add("GuestPass", ddlGuestPass.SelectedValue);
            if (NeedConfirmMessagesSetting != null)
                oConfig.AppSettings.Settings["NeedConfirmMessages"].Value = (chkNeedConfirmMessages.Checked) ? "1" : "0";
            else
                oConfig.AppSettings.Settings.Add("NeedConfirmMessages", (chkNeedConfirmMessages.Checked) ? "1" : "0");
            if (FromEmailSetting != null)
                oConfig.AppSettings.Settings["FromEmail"].Value = txtFromEmail.Text;
            else
                oConfig.AppSettings.Settings.Add("FromEmail", txtFromEmail.Text);
            if (PasswordSetting != null)
                oConfig.AppSettings.Settings["Password"].Value = txtPassword.Text;
            else
                oConfig.AppSettings.Settings.Add("Password", txtPassword.Text);
            if (HostSetting != null)
                oConfig.AppSettings.Settings["Host"].Value = txtHost.Text;
            else
                oConfig.AppSettings.Settings.Add("Host", txtHost.Text);
            if (EmailNameSetting != null)
                oConfig.AppSettings.Settings["EmailName"].Value = txtEmailName.Text;
            else
                oConfig.AppSettings.Settings.Add("EmailName", txtEmailName.Text);
            if (EmailPortSetting != null)
                oConfig.AppSettings.Settings["EmailPort"].Value = txtEmailPort.Text;
            else
                oConfig.AppSettings.Settings.Add("EmailPort", txtEmailPort.Text);

            // Writes all changes to web.config in one step. ASP.NET normally restarts the
            // application when that file changes.
            oConfig.Save();

            // Reached only after Save returns, so the green success message means the file was
            // written.
            lblMessage.ForeColor = Color.Green;
            lblMessage.Text = "تنظیمات با موفقیت ذخیره شد";
            lblMessage.Visible = true;
        }

        catch (Exception ex)
        {
            // The exception message and stack trace are joined and each newline is turned into <br
            // /> so the label shows them on separate lines.
            lblMessage.Text = ("خطای زیر رخ داده است:<br />" + ex.Message + ("<br />" + ex.StackTrace)).Replace("\n", "<br />");
            lblMessage.Visible = true;
        }
    }

    /// <summary>
    /// Accepts a name whose extension appears in some installed GDI+ decoder's extension list. For
    /// example, JPEG lists "*.JPG;*.JPEG;*.JPE;*.JFIF". Splitting on ';', trimming, and dropping
    /// '*' gives ".JPG", which matches "logo.jpg" because GetExtension yields ".jpg" and the
    /// comparison ignores case.
    /// </summary>
    private static bool IsImageFileName(string fileName)
    {
        // GetExtension returns the part from the last dot, so "a.b.png" gives ".png". A name with
        // no dot gives an empty string and is rejected.
        string ext = System.IO.Path.GetExtension(fileName);
        if (string.IsNullOrEmpty(ext))
            return false;
        foreach (System.Drawing.Imaging.ImageCodecInfo codec in System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders())
        {
            // A decoder without an extension list cannot match and is skipped.
            if (codec.FilenameExtension == null)
                continue;
            foreach (string pattern in codec.FilenameExtension.Split(';'))
            {
                if (string.Equals(pattern.Trim().TrimStart('*'), ext, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
        }
        // False when no decoder lists the extension; for example, ".txt" matches none of them.
        return false;
    }

    /// <summary>
    /// Every click of the save button runs the full validate, upload and write sequence.
    /// </summary>
    protected void btnReg_Click(object sender, EventArgs e)
    {
        SaveSettings();

    }
}
