/*
 * Copies student records from an external SQL Server database, reached through a connection string
 * posted by a branch user, into this system's customers. The POST action takes the company and
 * branch from the encrypted "Solmedex" cookie, looks up the branch's student customer group and
 * highest student code, and then reads the source Students table row by row. For each row it may
 * create or reuse a membership login, then inserts a customer, a customer-to-branch link with the
 * next code, and up to four phone records, in that order. Problems are collected as HTML-encoded
 * text in TempData["Error"], and both actions return the same view.
 */
using QuameTia;
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Holds the student import screen; both actions need the "Branch" role.
    /// </summary>
    public class ImportController : Controller
    {
        /// <summary>
        /// Shows the empty import form; nothing is read or written here.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Student()
        {
            return View();

        }

        /// <summary>
        /// Runs the import against the database named by SourceConnection; the source must have a
        /// Students table with every column read below, or the reader throws and the catch reports
        /// it.
        /// </summary>
        [Authorize(Roles = "Branch")]
        [HttpPost]
        public ActionResult Student(string SourceConnection)
        {
            // The connection is only opened later, after the cookie and lookups succeed, and is
            // closed after the try/catch, so a failure anywhere in the try still reaches the Close
            // call.
            var conn = new SqlConnection(SourceConnection);
            var sqlcmd = new SqlCommand("Select * From Students", conn);

            try
            {
                // With no cookie both IDs stay 0, and the lookups and inserts below run with
                // company 0 and branch 0.
                Int64 branchID = 0;
                Int64 companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    // The cookie is decrypted before its values are read; a non-numeric CompanyID
                    // or BranchID makes Int64.Parse throw, which the catch turns into an error
                    // message.
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyID = Int64.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        branchID = Int64.Parse(cookie["BranchID"]);
                }
                // If the branch has no group of the student kind, FirstOrDefault gives null,
                // reading CustomerGroup_ID throws, and the import stops before any source row is
                // read.
                Int64 customerGroupStudent = Pub_CustomerGroup.SelectAllPub_CustomerGroup(companyID, branchID, null).Where(x => x.CustomerGroup_Kind == Pub_CustomerGroup.Student).FirstOrDefault().CustomerGroup_ID;
                var code = Pub_CustomerBranchRel.SelectCustomerMaxCode(branchID, Pub_CustomerBranchRel.Student);
                // With no existing student code the counter starts at "1"; since it is raised
                // before each use, the first imported student then gets "2".
                if (string.IsNullOrEmpty(code)) code = "1";
                conn.Open();
                SqlDataReader dataReader = sqlcmd.ExecuteReader();
                // Rows are handled one by one with no transaction, so an exception partway through
                // leaves the earlier rows' customers, links and logins in place.
                while (dataReader.Read())
                {
                    Pub_Customer objCus = new Pub_Customer();
                    Pub_CustomerBranchRel objCusb = new Pub_CustomerBranchRel();

                    //Create Cus
                    string cusNCode = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(dataReader["NCode"].ToString()));
                    string cusName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(dataReader["FName"].ToString()));
                    string cusLName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(dataReader["LName"].ToString()));
                    string cusEmail = dataReader["EMail"].ToString();

                    // A row with an empty NCode still becomes a customer, but gets no login and
                    // its Customer_UserID is left unset.
                    if (!string.IsNullOrEmpty(cusNCode))
                    {
                        //Create Login
                        if (Pub_Customer.ExistsCustomerNCode(companyID, cusNCode, 0)==true)
                        {
                            TempData["Error"] += string.Format("{0} {1}: کد ملی قبلاً استفاده شده است. {2}<br />", HttpUtility.HtmlEncode(cusName), HttpUtility.HtmlEncode(cusLName), HttpUtility.HtmlEncode(cusNCode));
                            continue;
                        }
                        // The older site's own password, which the student signs in with there; a random one where it has none.
                        string cusPassword = dataReader["Password"].ToString();
                        // Any source password shorter than the provider's minimum length,
                        // including an empty one, is replaced by a generated password of exactly
                        // that length.
                        if (cusPassword.Length < Membership.MinRequiredPasswordLength)
                            cusPassword = Membership.GeneratePassword(Membership.MinRequiredPasswordLength, Membership.MinRequiredNonAlphanumericCharacters);

                        // An existing login with this NCode as user name is reused as is, so its
                        // password is not changed to the source one.
                        MembershipUser userc = Membership.GetUser(cusNCode);
                        if (userc == null)
                            userc = Membership.CreateUser(cusNCode, cusPassword);
                        // A non-empty source e-mail overwrites the login's e-mail even when the
                        // login already existed.
                        if (!string.IsNullOrEmpty(cusEmail))
                        {
                            userc.Email = cusEmail;
                            Membership.UpdateUser(userc);
                        }
                        if (userc != null && !Roles.IsUserInRole(userc.UserName, "Student"))
                        {
                            Roles.AddUserToRole(userc.UserName, "Student");
                        }
                        // Links the customer to the login through the provider's user key, parsed
                        // as a Guid.
                        objCus.Customer_UserID = Guid.Parse(userc.ProviderUserKey.ToString());
                    }

                    // Every text field is set to an empty string first, so columns that are null
                    // in the source end up empty rather than null; the blocks below overwrite only
                    // non-null values.
                    objCus.Customer_Company_Ref = companyID;
                    objCus.Customer_NCode = "";
                    objCus.Customer_FName = "";
                    objCus.Customer_LName = "";
                    objCus.Customer_Email = "";
                    objCus.Customer_LFName = "";
                    objCus.Customer_LLName = "";
                    objCus.Customer_Father = "";
                    objCus.Customer_Shsh = "";
                    objCus.Customer_SerialSh = "";
                    objCus.Customer_BirthLocation = "";
                    objCus.Customer_ExportFrom = "";
                    // Sex and marriage type default to 0 when the source column is null;
                    // Customer_BirthDay is not set here, so a null BirthDay leaves it at whatever
                    // the new object holds.
                    objCus.Customer_Sex = 0;
                    objCus.Customer_MarriageType = 0;
                    objCus.Customer_Description = "";
                    objCus.Customer_Address = "";
                    objCus.Customer_PostalCode = "";
                    objCus.Customer_University = "";
                    objCus.Customer_DiplomaYear = "";
                    objCus.Customer_JobPlaceName = "";
                    objCus.Customer_JobPlaceType = "";
                    objCus.Customer_JobUnit = "";
                    objCus.Customer_JobDeanery = "";
                    objCus.Customer_JobHistory = "";
                    objCus.Customer_JobPhone = "";
                    objCus.Customer_JobEmail = "";
                    objCus.Customer_JobAddress = "";
                    objCus.Customer_Active = true;
                    objCus.Customer_IsTeacher = false;
                    objCus.Customer_RegDate = DateTime.Now;
                    objCus.Customer_IsCompany = false;
                    objCus.Customer_CompanyType = (byte)CompanyType.Noe_1;
                    objCus.Customer_Average = "";
                    objCus.Customer_RFID = "";
                    objCus.Customer_Barcode ="";
                    objCus.Customer_Picture = "";
                    objCus.Customer_Bank ="";
                    objCus.Customer_AccountNo = "";
                    objCus.Customer_CardNo = "";
                    objCus.Customer_Sheba = "";
                    objCus.Customer_InsuranceNo = "";
                    objCus.Customer_Country_Ref = null;

                    // NCode, FName and LName are read again here because the earlier ToString
                    // calls turned DBNull into empty strings; the same digit and letter conversion
                    // is applied.
                    if (dataReader["NCode"] != DBNull.Value)
                        objCus.Customer_NCode = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Convert.ToString(dataReader["NCode"])));
                    if (dataReader["FName"] != DBNull.Value)
                        objCus.Customer_FName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Convert.ToString(dataReader["FName"])));
                    if (dataReader["LName"] != DBNull.Value)
                        objCus.Customer_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Convert.ToString(dataReader["LName"])));
                    if (dataReader["EMail"] != DBNull.Value)
                        objCus.Customer_Email = Convert.ToString(dataReader["EMail"]);

                    if (dataReader["LFName"] != DBNull.Value)
                        objCus.Customer_LFName = Convert.ToString(dataReader["LFName"]);
                    if (dataReader["LLName"] != DBNull.Value)
                        objCus.Customer_LLName = Convert.ToString(dataReader["LLName"]);
                    if (dataReader["FatherName"] != DBNull.Value)
                        objCus.Customer_Father = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Convert.ToString(dataReader["FatherName"])));

                    if (dataReader["ShSh"] != DBNull.Value)
                        objCus.Customer_Shsh = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Convert.ToString(dataReader["ShSh"])));
                    if (dataReader["ShSerial"] != DBNull.Value)
                        objCus.Customer_SerialSh = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Convert.ToString(dataReader["ShSerial"])));
                    if (dataReader["BirthDay"] != DBNull.Value)
                        objCus.Customer_BirthDay = Convert.ToDateTime(dataReader["BirthDay"]);

                    if (dataReader["BirthLocation"] != DBNull.Value)
                        objCus.Customer_BirthLocation = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Convert.ToString(dataReader["BirthLocation"])));
                    // The source value is shifted up by one, so 0 becomes 1 and 1 becomes 2; a
                    // source value of 255 becomes 256 and wraps to 0 in the byte cast.
                    if (dataReader["SexState"] != DBNull.Value)
                        objCus.Customer_Sex = (byte)(Convert.ToByte(dataReader["SexState"]) + 1);
                    // Only source code 1 maps to 2; every other value, including 0, maps to 1.
                    if (dataReader["MarriageStatusCode"] != DBNull.Value)
                        objCus.Customer_MarriageType = (byte)(Convert.ToByte(dataReader["MarriageStatusCode"]) == 1 ? 2 : 1);
                    if (dataReader["Address"] != DBNull.Value)
                        objCus.Customer_Address = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Convert.ToString(dataReader["Address"])));
                    if (dataReader["Description"] != DBNull.Value)
                        objCus.Customer_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Convert.ToString(dataReader["Description"])));
                    if (dataReader["PostalCode"] != DBNull.Value)
                        objCus.Customer_PostalCode = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Convert.ToString(dataReader["PostalCode"])));
                    if (dataReader["Job_PlaceName"] != DBNull.Value)
                        objCus.Customer_JobPlaceName = Convert.ToString(dataReader["Job_PlaceName"]);
                    if (dataReader["Job_PlaceType"] != DBNull.Value)
                        objCus.Customer_JobPlaceType = Convert.ToString(dataReader["Job_PlaceType"]);
                    if (dataReader["Job_Unit"] != DBNull.Value)
                        objCus.Customer_JobUnit = Convert.ToString(dataReader["Job_Unit"]);
                    if (dataReader["Job_Deanery"] != DBNull.Value)
                        objCus.Customer_JobDeanery = Convert.ToString(dataReader["Job_Deanery"]);
                    if (dataReader["Job_History"] != DBNull.Value)
                        objCus.Customer_JobHistory = Convert.ToString(dataReader["Job_History"]);
                    if (dataReader["Job_Email"] != DBNull.Value)
                        objCus.Customer_JobEmail = Convert.ToString(dataReader["Job_Email"]);
                    if (dataReader["Job_Address"] != DBNull.Value)
                        objCus.Customer_JobAddress = Convert.ToString(dataReader["Job_Address"]);
                    if (dataReader["Univercity"] != DBNull.Value)
                        objCus.Customer_University = Convert.ToString(dataReader["Univercity"]);
                    if (dataReader["YearDiploma"] != DBNull.Value)
                        objCus.Customer_DiplomaYear = Convert.ToString(dataReader["YearDiploma"]);
                    if (dataReader["Average"] != DBNull.Value)
                        objCus.Customer_Average = Convert.ToString(dataReader["Average"]);
                    if (dataReader["RFIDTag"] != DBNull.Value)
                        objCus.Customer_RFID = Convert.ToString(dataReader["RFIDTag"]);
                    // Customer_Country_Ref is set to 1 only when NCode passes CheckMelliCode;
                    // otherwise it stays null.
                    if (!string.IsNullOrEmpty(cusNCode) && GlobalFunctions.CheckMelliCode(cusNCode))
                        objCus.Customer_Country_Ref = 1;

                    // Customer_ID is read from objCus after this call by the branch link and every
                    // phone row, so the customer must be inserted before them.
                    Pub_Customer.InsertPub_Customer(ref objCus);

                    // Every run of digits in the code is raised by one, for example "S-099" gives
                    // "S-100" and "A9B9" gives "A10B10"; leading zeros are lost, so "007" gives
                    // "8".
                    code = Regex.Replace(code, @"\d+", m => (decimal.Parse(m.Value) + 1).ToString("F0"));
                    // An ID of 0 is passed in for the new link, as for a fresh row.
                    objCusb.CustomerBranchRel_ID = 0;
                    objCusb.CustomerBranchRel_CustomerGroup_Ref = customerGroupStudent;
                    objCusb.CustomerBranchRel_Customer_Ref = objCus.Customer_ID;
                    objCusb.CustomerBranchRel_Branch_Ref = branchID;
                    objCusb.CustomerBranchRel_Kind = Pub_CustomerBranchRel.Student;
                    // The code is only advanced for rows that reach this point, so skipped
                    // duplicates do not use up a code.
                    objCusb.CustomerBranchRel_Code = code;
                    objCusb.CustomerBranchRel_AccCode = 0L;
                    objCusb.CustomerBranchRel_Reagent_Ref = null;
                    objCusb.CustomerBranchRel_Visitor_Ref = null;
                    objCusb.CustomerBranchRel_Organization_Ref = null;
                    objCusb.CustomerBranchRel_MarketingType_Ref = null;
                    objCusb.CustomerBranchRel_Ok = true;
                    objCusb.CustomerBranchRel_FromWeb = false;

                    Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref objCusb);


                    // Empty strings stand for null phone columns, and only non-empty values
                    // produce a phone record.
                    string cusPhone = "", cusMobile = "", cusFatherPhone = "", cusMotherPhone = "";
                    if (dataReader["Phone"] != DBNull.Value)
                        cusPhone = Convert.ToString(dataReader["Phone"]);
                    if (dataReader["Mobil"] != DBNull.Value)
                        cusMobile = Convert.ToString(dataReader["Mobil"]);
                    if (dataReader["FatherMobile"] != DBNull.Value)
                        cusFatherPhone = Convert.ToString(dataReader["FatherMobile"]);
                    if (dataReader["MotherMobile"] != DBNull.Value)
                        cusMotherPhone = Convert.ToString(dataReader["MotherMobile"]);

                    if (!string.IsNullOrEmpty(cusPhone))
                    {
                        var cus = new CustomerPhone();
                        cus.CustomerPhoneRel_Customer_Ref = objCus.Customer_ID;
                        cus.CustomerPhoneRel_Phone = cusPhone;
                        // Phone type 1 is used for the Phone column, 2 for Mobil, 3 for
                        // FatherMobile and 4 for MotherMobile; the SMS flag is set for types 2 to
                        // 4 and left unset here.
                        cus.CustomerPhoneRel_PhoneType_Ref = 1;
                        cus.CustomerPhoneRel_PhoneCaption = "";
                        CustomerPhone.InsertPub_CustomerPhoneRel(ref cus);
                    }
                    if (!string.IsNullOrEmpty(cusMobile))
                    {
                        var cus = new CustomerPhone();
                        cus.CustomerPhoneRel_Customer_Ref = objCus.Customer_ID;
                        cus.CustomerPhoneRel_Phone = cusMobile;
                        cus.CustomerPhoneRel_PhoneType_Ref = 2;
                        cus.CustomerPhoneRel_Sms = true;
                        cus.CustomerPhoneRel_PhoneCaption = "";
                        CustomerPhone.InsertPub_CustomerPhoneRel(ref cus);
                    }
                    if (!string.IsNullOrEmpty(cusFatherPhone))
                    {
                        var cus = new CustomerPhone();
                        cus.CustomerPhoneRel_Customer_Ref = objCus.Customer_ID;
                        cus.CustomerPhoneRel_Phone = cusFatherPhone;
                        cus.CustomerPhoneRel_PhoneType_Ref = 3;
                        cus.CustomerPhoneRel_Sms = true;
                        cus.CustomerPhoneRel_PhoneCaption = "";
                        CustomerPhone.InsertPub_CustomerPhoneRel(ref cus);
                    }
                    if (!string.IsNullOrEmpty(cusMotherPhone))
                    {
                        var cus = new CustomerPhone();
                        cus.CustomerPhoneRel_Customer_Ref = objCus.Customer_ID;
                        cus.CustomerPhoneRel_Phone = cusMotherPhone;
                        cus.CustomerPhoneRel_PhoneType_Ref = 4;
                        cus.CustomerPhoneRel_Sms = true;
                        cus.CustomerPhoneRel_PhoneCaption = "";
                        CustomerPhone.InsertPub_CustomerPhoneRel(ref cus);
                    }
                }

                // The reader is closed only when the loop finishes; after an exception the
                // connection Close below is the only cleanup.
                dataReader.Close();

            }
            catch (Exception ex)
            {

                // Only the exception message is added, HTML-encoded, after any per-row duplicate
                // lines; rows already imported are not rolled back.
                TempData["Error"] += HttpUtility.HtmlEncode(ex.Message);
            }
            // Runs on both the success path and the error path, because the catch does not return
            // or rethrow.
            conn.Close();

            // The same view is returned whether or not errors occurred; any messages reach it
            // through TempData["Error"].
            return View();

        }

       
       
    }
}
