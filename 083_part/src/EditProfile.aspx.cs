/*
 * Shows and saves the profile of a signed-in student whose national code and school come from the
 * StdCookie cookie. Page_Load checks the cookie and copies both values into ViewState on every
 * request. On the first request it also checks page access, fills the lookup drop-downs through
 * fillData, and then loads one StudentsProfile row into the form. btnSave_Click sends the form
 * back through the UpdateStudent stored procedure, keyed by the ViewState values. Errors from
 * either database step are shown in lblMessage and are not rethrown.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

public partial class Students_EditProfile : System.Web.UI.Page
{
    MyDate mydate = new MyDate();
    /// <summary>
    /// Supplies the page-access check and every lookup list bound in fillData, each queried per
    /// school.
    /// </summary>
    Students std = new Students();

  
    protected void Page_Load(object sender, EventArgs e)
    {


        //بررسی فعال بودن کوکی ها
        if (Request.Cookies["StdCookie"] ==null)
        {
            // Redirect ends the request by default, so the return after it is only reached if that
            // behaviour is turned off.
            Response.Redirect("~/Students/Login.aspx");
            return;
        }

        // Reading a sub-key that the cookie lacks returns null, so a cookie without either value
        // is sent to login like a missing cookie.
        if (Request.Cookies["StdCookie"]["NCode"] == null || Request.Cookies["StdCookie"]["SchoolID"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }


        if (Request.Cookies["StdCookie"]["NCode"].ToString() == "" || Request.Cookies["StdCookie"]["SchoolID"].ToString() == "")
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }


        //برداشت اطلاعات از کوکی
        ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
        // Both values are copied on every request, postbacks included, so btnSave_Click always
        // uses the cookie's current NCode and SchoolID.
        ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();


        if (ViewState["NCode"] == null ||  ViewState["SchoolID"] == null)
        {

            return;
        }




        //پرکردن اطلاعات اولیه صفحه جهت اولین بارگذاری صفحه

        if (this.IsPostBack ==false )
        {
            // A SchoolID that is not in GUID form throws here, outside the try block below, so
            // lblMessage never reports it.
            Guid SchoolID = new Guid( ViewState["SchoolID"].ToString ());

            //بررسی امکان دسترسی به این صفحه
            if (std.StudentAccessPage(SchoolID, 27) == false)
            {
                Response.Redirect("~/Students/AccessDenied.aspx");
                return;
            }

            lblMessage.Visible = false;
            // fillData has to run before the reader sets SelectedValue on the bound lists, because
            // a value can only be selected once its item exists.
            fillData();

            //ایجاد رشته اتصال با پایگاه داده

            string ConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

            SqlConnection SqlCon = new SqlConnection(ConnectionString);



            try
            {

                //بدست اوردن اطلاعات از جدول مشخصات دانش اموز و پرکردن ان داخل تکست باکس ها

                SqlCommand SqlCmd = new SqlCommand("Select * From StudentsProfile where (NCode=@NCode) And (SchoolID=@SchoolID)", SqlCon);

                SqlCmd.CommandType = CommandType.Text;
                // A timeout of zero lets the query run with no time limit.
                SqlCmd.CommandTimeout = 0;

                SqlCmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
                SqlCmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"].ToString());

                //باز کردن اتصال به پایگاه داده

                SqlCon.Open();


                //ایجاد داده خوان

                SqlDataReader reader = SqlCmd.ExecuteReader();


                // Only the first matching row is read. If no row matches, the text boxes stay
                // empty and no message is shown.
                if (reader.Read())
                {
                    txtStdCode.Text = reader["StdCode"].ToString();
                    txtNCode.Text = reader["NCode"].ToString();
                    txtFName.Text = reader["FName"].ToString();
                    txtLName.Text = reader["LName"].ToString();
                    txtFatherName.Text = reader["FatherName"].ToString();
                    txtShSh.Text = reader["ShSh"].ToString();
                    txtShSerial.Text = reader["ShSerial"].ToString();

                    // A NULL BirthDay makes Convert.ToDateTime throw InvalidCastException. The
                    // general catch then reports it, and every field assigned after this line
                    // stays unfilled.
                    DateTime BirthDate = Convert.ToDateTime (reader["BirthDay"]);
                    pdBDate.DateValue = BirthDate;
                    
                    txtBirthLocation.Text = reader["BirthLocation"].ToString();

                   
                    // DBNull.Value is a singleton, so the reference comparison finds a NULL column
                    // and selects the item with value "0".
                    if (reader["SexState"] == null || reader["SexState"] == DBNull.Value)
                    {
                        ddlSex.SelectedValue = "0";
                    }
                    else
                    {
                        ddlSex.SelectedValue = reader["SexState"].ToString();
                    }

                   

                    // A NULL column turns into an empty string here. Once a list has items,
                    // setting SelectedValue to a value none of them holds throws
                    // ArgumentOutOfRangeException. The general catch reports that, and the fields
                    // after it stay blank.
                    ddlMarriageType.SelectedValue = reader["MarriageStatusCode"].ToString();
                    ddlContries.SelectedValue = reader["CountryCode"].ToString();
                    ddlReligionType.SelectedValue = reader["ReligionCode"].ToString();
                    // Takes the column MarketingType_Ref and matches it against the
                    // MarketingTypeID values bound in fillData.
                    ddlMarketingType.SelectedValue = reader["MarketingType_Ref"].ToString();
                    txtLFName.Text = reader["LFName"].ToString();
                    txtLLName.Text = reader["LLName"].ToString();
                    txtPhone.Text = reader["Phone"].ToString();
                    txtMobil.Text = reader["Mobil"].ToString();
                    txtMotherMobile.Text = reader["MotherMobile"].ToString();
                    txtFatherMobile.Text = reader["FatherMobile"].ToString();
                    txtEMail.Text = reader["EMail"].ToString();
                    txtPostalCode.Text = reader["PostalCode"].ToString();
                    txtAddress.Text = reader["Address"].ToString();
                    txtUnivercity.Text = reader["Univercity"].ToString();
                    txtYearDiploma.Text = reader["YearDiploma"].ToString();
                    txtAverage.Text = reader["Average"].ToString();
                    txtJob_PlaceName.Text = reader["Job_PlaceName"].ToString();
                    txtJob_PlaceType.Text = reader["Job_PlaceType"].ToString();
                    txtJob_Unit.Text = reader["Job_Unit"].ToString();
                    txtJob_Deanery.Text = reader["Job_Deanery"].ToString();
                    ddlDiploma.SelectedValue = reader["Diploma_Ref"].ToString();
                    ddlEducation.SelectedValue = reader["Education_Ref"].ToString();
                    // ddlSex and ddlEducationStatus are not bound in fillData, so their items have
                    // to exist before this point for a stored value to be selected.
                    ddlEducationStatus.SelectedValue = reader["Status_Education"].ToString();
                    ddlJobs.SelectedValue = reader["JobID"].ToString();
                    txtJob_History.Text = reader["Job_History"].ToString();
                    txtJob_DirectTell.Text = reader["Job_DirectTell"].ToString();
                    txtJob_Tell.Text = reader["Job_Tell"].ToString();
                    txtJob_Fax.Text = reader["Job_Fax"].ToString();
                    txtJob_Email.Text = reader["Job_Email"].ToString();
                    txtJob_Address.Text = reader["Job_Address"].ToString();
                    txtDescription.Text = reader["Description"].ToString();
                    


                }


                // Closing the connection in finally also ends the reader if an exception skipped
                // this line.
                reader.Close();

            }
            catch (System.Data.SqlClient.SqlException sqlEx)
            {

                // The database error text is shown to the user after the page's own label prefix.
                lblMessage.ForeColor = System.Drawing.Color.Red;
                lblMessage.Text = "خطای پایگاه داده:" + sqlEx.Message;
                lblMessage.Visible = true;

            }


            catch (Exception ex)
            {

                // Catches the conversion and selection errors described above. C# requires this
                // broader catch to come after the SqlException one.
                lblMessage.ForeColor = System.Drawing.Color.Red;
                lblMessage.Text = "خطا:" + ex.Message;
                lblMessage.Visible = true;

            }
            finally
            {

                //بستن اتصال به پایگاه داده
                SqlCon.Close();
            }

        }
    }



    /// <summary>
    /// پر کردن اطلاعات اولیه صفحه
    /// </summary>
    protected void fillData()
    {

        
        // Every list uses its display column as text and its code or ID column as value, and that
        // value is what btnSave_Click sends back. Because this runs only on the first request, the
        // items on a postback come back from view state.
        ddlContries.DataTextField = "CountryName";
        ddlContries.DataValueField = "CountryCode";
        // SchoolID is parsed again from ViewState for each list, so each call returns rows for the
        // student's school.
        ddlContries.DataSource = std.SelectAllCounties(Guid.Parse(ViewState["SchoolID"].ToString()));
        ddlContries.DataBind();


        ddlMarriageType.DataTextField = "MarriageStatusName";
        ddlMarriageType.DataValueField = "MarriageStatusCode";
        ddlMarriageType.DataSource = std.SelectAllMarriageType(Guid.Parse(ViewState["SchoolID"].ToString()));
        ddlMarriageType.DataBind();



        ddlMarketingType.DataTextField = "MarketingTypeName";
        ddlMarketingType.DataValueField = "MarketingTypeID";
        ddlMarketingType.DataSource = std.SelectAllMarketingTypes(Guid.Parse(ViewState["SchoolID"].ToString()));
        ddlMarketingType.DataBind();


        ddlReligionType.DataTextField = "ReligionName";
        ddlReligionType.DataValueField = "ReligionCode";
        ddlReligionType.DataSource = std.SelectAllReligionType(Guid.Parse(ViewState["SchoolID"].ToString()));
        ddlReligionType.DataBind();


        ddlJobs.DataTextField = "JobName";
        ddlJobs.DataValueField = "JobID";
        ddlJobs.DataSource = std.SelectAllJobs(Guid.Parse(ViewState["SchoolID"].ToString()));
        ddlJobs.DataBind();


        ddlDiploma.DataTextField = "Diploma_Name";
        ddlDiploma.DataValueField = "Diploma_ID";
        ddlDiploma.DataSource = std.SelectAllDiploma(Guid.Parse(ViewState["SchoolID"].ToString()));
        ddlDiploma.DataBind();




        ddlEducation.DataTextField = "Education_Name";
        ddlEducation.DataValueField = "Education_ID";
        ddlEducation.DataSource = std.SelectAllEducation(Guid.Parse(ViewState["SchoolID"].ToString()));
        ddlEducation.DataBind();

    }




    /// <summary>
    /// ذخیره اطلاعات داخل پایگاه داده
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnSave_Click(object sender, EventArgs e)
    {


        // Page_Load has already refreshed ViewState from the cookie and redirected if the cookie
        // was missing, so this test depends on that earlier step.
        if (ViewState["NCode"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }

        //بررسی اینکه نام و نام خانوادگی خالی نباشد

        if (txtFName.Text == "" || txtLName.Text == "")
        {

            lblMessage.ForeColor = System.Drawing.Color.Red;
            lblMessage.Text = "خطا:نام و نام خانوادگی خالی می باشد";
            lblMessage.Visible = true;

            // Returning here keeps the database untouched and leaves the user's other inputs in
            // the form.
            return;
        }




        //ایجاد رشته اتصال با پایگاه داده

        string ConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection SqlCon = new SqlConnection(ConnectionString);




        // The connection is opened only after all parameters are built, so a validation return or
        // a parameter error never opens it.
        try
        {


            //اجرای دستور جهت ویرایش اطلاعات

            SqlCommand SqlCmd = new SqlCommand("UpdateStudent", SqlCon);

            // Parameters are matched to UpdateStudent by name. Because AddWithValue infers SQL
            // types from the .NET values, every text box and SelectedValue is passed as a string.
            SqlCmd.CommandType = CommandType.StoredProcedure;
            SqlCmd.CommandTimeout = 0;


            // The row is chosen by the cookie values, not by txtNCode. The displayed txtNCode and
            // txtStdCode are never sent back.
            SqlCmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            SqlCmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"].ToString());
            SqlCmd.Parameters.AddWithValue("@FName", txtFName.Text);
            SqlCmd.Parameters.AddWithValue("@LName", txtLName.Text);
            SqlCmd.Parameters.AddWithValue("@FatherName", txtFatherName.Text);
            SqlCmd.Parameters.AddWithValue("@ShSh", txtShSh.Text);
            SqlCmd.Parameters.AddWithValue("@ShSerial", txtShSerial.Text);
            // Sends whatever the date picker holds, including a date loaded in Page_Load and left
            // unchanged.
            SqlCmd.Parameters.AddWithValue("@BirthDay", pdBDate.DateValue );


            SqlCmd.Parameters.AddWithValue("@BirthLocation", txtBirthLocation.Text);
            // If the row had no SexState, this sends "0", the value Page_Load selected for it.
            SqlCmd.Parameters.AddWithValue("@SexState", ddlSex.SelectedValue);

            SqlCmd.Parameters.AddWithValue("@MarriageStatusCode", ddlMarriageType.SelectedValue);


            SqlCmd.Parameters.AddWithValue("@CountryCode", ddlContries.SelectedValue);


            SqlCmd.Parameters.AddWithValue("@ReligionCode", ddlReligionType.SelectedValue);
            SqlCmd.Parameters.AddWithValue("@MarketingType_Ref", ddlMarketingType.SelectedValue);
            SqlCmd.Parameters.AddWithValue("@LFName", txtLFName.Text);
            SqlCmd.Parameters.AddWithValue("@LLName", txtLLName.Text);
            SqlCmd.Parameters.AddWithValue("@Phone", txtPhone.Text);

            SqlCmd.Parameters.AddWithValue("@Mobil", txtMobil.Text);
            SqlCmd.Parameters.AddWithValue("@MotherMobile", txtMotherMobile.Text);
            SqlCmd.Parameters.AddWithValue("@FatherMobile", txtFatherMobile.Text);
            SqlCmd.Parameters.AddWithValue("@EMail", txtEMail.Text);
            SqlCmd.Parameters.AddWithValue("@PostalCode", txtPostalCode.Text);
            SqlCmd.Parameters.AddWithValue("@Address", txtAddress.Text);
            SqlCmd.Parameters.AddWithValue("@Univercity", txtUnivercity.Text);
            SqlCmd.Parameters.AddWithValue("@YearDiploma", txtYearDiploma.Text);
            SqlCmd.Parameters.AddWithValue("@Average", txtAverage.Text);
            SqlCmd.Parameters.AddWithValue("@Job_PlaceName", txtJob_PlaceName.Text);
            SqlCmd.Parameters.AddWithValue("@Job_PlaceType", txtJob_PlaceType.Text);
            SqlCmd.Parameters.AddWithValue("@Job_Unit", txtJob_Unit.Text);
            SqlCmd.Parameters.AddWithValue("@Job_Deanery", txtJob_Deanery.Text);

            SqlCmd.Parameters.AddWithValue("@Diploma_Ref", ddlDiploma.SelectedValue);

            SqlCmd.Parameters.AddWithValue("@Education_Ref", ddlEducation.SelectedValue);

            SqlCmd.Parameters.AddWithValue("@Status_Education", ddlEducationStatus.SelectedValue);

            SqlCmd.Parameters.AddWithValue("@JobID", ddlJobs.SelectedValue);
            SqlCmd.Parameters.AddWithValue("@Job_History", txtJob_History.Text);
            SqlCmd.Parameters.AddWithValue("@Job_DirectTell", txtJob_DirectTell.Text);
            SqlCmd.Parameters.AddWithValue("@Job_Tell", txtJob_Tell.Text);
            SqlCmd.Parameters.AddWithValue("@Job_Fax", txtJob_Fax.Text);
            SqlCmd.Parameters.AddWithValue("@Job_Email", txtJob_Email.Text);
            SqlCmd.Parameters.AddWithValue("@Job_Address", txtJob_Address.Text);
            SqlCmd.Parameters.AddWithValue("@Description", txtDescription.Text);



            SqlCon.Open();




            // ExecuteNonQuery returns the number of affected rows, or -1 when the procedure runs
            // with NOCOUNT on. Only a positive count shows the green message. With zero rows or
            // -1, the page shows no message at all.
            if (SqlCmd.ExecuteNonQuery() > 0)
            {
                lblMessage.ForeColor = System.Drawing.Color.Green;
                lblMessage.Text = "اطلاعات با موفقیت ذخیره شد";
                lblMessage.Visible = true;
            }





        }
        catch (System.Data.SqlClient.SqlException sqlEx)
        {

            // The same message format as the load path, so the user sees one style of error for
            // both reading and saving.
            lblMessage.ForeColor = System.Drawing.Color.Red;
            lblMessage.Text = "خطای پایگاه داده:" + sqlEx.Message;
            lblMessage.Visible = true;

        }


        catch (Exception ex)
        {

            lblMessage.ForeColor = System.Drawing.Color.Red;
            lblMessage.Text = "خطا:" + ex.Message;
            lblMessage.Visible = true;

        }
        finally
        {

            //بستن اتصال به پایگاه داده
            SqlCon.Close();
        }





    }
}
