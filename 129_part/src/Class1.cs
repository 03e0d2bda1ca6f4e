/*
 * Holds two unrelated classes. MyDate is a set of instance helpers that turn dates, money strings
 * and status codes into display text. Por_QuestionOption is a row type for question options; each
 * of its five static methods opens a connection from the SolmedexConnection string, runs the
 * stored procedure named like the method and closes the connection. The date helpers work two
 * ways: miladi2shamsi converts only today's Gregorian date by fixed day offsets, while
 * ConvertToPersian converts any value with the framework's PersianCalendar. numberToMoney calls
 * moneyToNumber first, so text that is already formatted can be formatted again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

public class MyDate
{
    /// <summary>
    /// Applies the Gregorian leap rule: a year is leap if it is divisible by 4 but not by 100, or
    /// if it is divisible by 400. For example, 2024 and 2000 give true, while 1900 and 2023 give
    /// false.
    /// </summary>
    bool MiladiIsLeap(int miladiYear)
    {
        if ((((miladiYear % 100) != 0) && ((miladiYear % 4) == 0)) || (((miladiYear % 100) == 0) && ((miladiYear % 400) == 0)))
        {
            return true;
        }
        else
        {
            return false;
        }

    }
    /// <summary>
    /// The argument picks only the output format, never the date: the method always converts today.
    /// It counts the day of the Gregorian year and shifts it by fixed offsets. A type of 1 gives
    /// weekday, day, month name and year separated by spaces. Any other value gives day/month/year
    /// without zero padding, such as "26/1/1402".
    /// </summary>
    public string miladi2shamsi(int type)
    {
        int year;
        int month;
        int day;
        int shamsiDays;
        // Cumulative days before each Gregorian month, indexed by month - 1. dayListLeap adds the
        // extra February day from March onward.
        int[] dayList = { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334 };
        int[] dayListLeap = { 0, 31, 60, 91, 121, 152, 182, 213, 244, 274, 305, 335 };
        // Indexed by shweek - 1, and the switch below numbers Sunday as 1, so Sunday's entry is
        // first and Saturday's is last.
        string[] persianWeekDays = {"یکشنبه",
                    "دوشنبه",
                    "سه شنبه",
                    "چهارشنبه",
                    "پنجشنبه",
                    "جمعه",
                    "شنبه" };
        // Indexed by shmounth - 1, so months 1 to 12 map to entries 0 to 11.
        string[] persianMonth = { "فروردين",
        "ارديبهشت",
    "خرداد",
    "تير",
 "مرداد",
     "شهريور",
     "مهر",
 "آبان",
     "آذر",
     "دي",
      "بهمن",
    "اسفند" };
        month = DateTime.Today.Month;
        day = DateTime.Today.Day;
        year = DateTime.Today.Year;

        // Cutoff day of the Gregorian year. Days after it fall in the current Shamsi year; days up
        // to and including it fall in the previous Shamsi year.
        shamsiDays = 79;
        int miladiDays;
        if (this.MiladiIsLeap(year) == true)
        {
            miladiDays = dayListLeap[month - 1] + day;
        }
        else
        {
            miladiDays = dayList[month - 1] + day;
        }
        // Offset added in the early-year branch below: 11 when the previous Gregorian year was
        // leap, otherwise 10. It places January days in month 10 or later.
        int dayOfLastYear;
        if (this.MiladiIsLeap(year - 1) == true)
        {
            dayOfLastYear = 11;
        }
        else
        {
            dayOfLastYear = 10;
        }
        int shamsiMounth;
        int shamsidayHave;
        int shamsiyear;
        // Example for April 15 in a non-leap year: 90 + 15 = 105, which is greater than 79, so 105
        // - 79 = 26 days into the Shamsi year.
        if (miladiDays > shamsiDays)
        {
            miladiDays = miladiDays - shamsiDays;
            // The first six Shamsi months are counted as 31 days each, and 6 × 31 = 186.
            if (miladiDays <= 186)
            {
                // A remainder of zero means the last day of a month, so a count of 31 gives month
                // 1, day 31 rather than month 2, day 0. For a count of 26: 26 % 31 = 26, the month
                // is 26 / 31 + 1 = 1, the day is 26, and the year is year - 621.
                int vadi = miladiDays % 31;
                if (vadi == 0)
                {
                    shamsiMounth = (miladiDays / 31);
                    shamsidayHave = 31;
                }
                else
                {
                    shamsiMounth = (miladiDays / 31) + 1;
                    shamsidayHave = (miladiDays % 31);
                }
                shamsiyear = year - 621;
            }
            else
            {
                // Later months are counted as 30 days each, starting from day 187. Example for
                // October 1 in a non-leap year: 273 + 1 - 79 = 195, then 195 - 186 = 9, which
                // gives month 7, day 9.
                miladiDays = miladiDays - 186;
                int vadi = miladiDays % 30;
                if (vadi == 0)
                {
                    shamsiMounth = (miladiDays / 30) + 6;
                    shamsidayHave = 30;
                }
                else
                {
                    shamsiMounth = (miladiDays / 30) + 7;
                    shamsidayHave = (miladiDays % 30);
                }
                shamsiyear = year - 621;
            }

        }
        else
        {
            // Days up to the cutoff belong to the last months of the previous Shamsi year, counted
            // as 30 days each from month 10. Example for January 10 after a non-leap year: 10 + 10
            // = 20, which gives month 10, day 20 and year - 622.
            miladiDays = miladiDays + dayOfLastYear;
            int vadi = miladiDays % 30;
            if (vadi == 0)
            {
                shamsiMounth = (miladiDays / 30) + 9;
                shamsidayHave = 30;
            }
            else
            {
                shamsiMounth = (miladiDays / 30) + 10;
                shamsidayHave = (miladiDays % 30);
            }
            shamsiyear = year - 622;
        }

        int shyear = shamsiyear;
        int shmounth = shamsiMounth;
        int shday = shamsidayHave;
        int shweek = 0;
        // All seven DayOfWeek values are covered, so shweek ends up between 1 and 7 and is a valid
        // index base for persianWeekDays.
        switch (DateTime.Today.DayOfWeek)
        {
            case DayOfWeek.Sunday:
                shweek = 1;
                break;
            case DayOfWeek.Monday:
                shweek = 2;
                break;
            case DayOfWeek.Tuesday:
                shweek = 3;
                break;
            case DayOfWeek.Wednesday:
                shweek = 4;
                break;
            case DayOfWeek.Thursday:
                shweek = 5;
                break;
            case DayOfWeek.Friday:
                shweek = 6;
                break;
            case DayOfWeek.Saturday:
                shweek = 7;
                break;
        }
        string date = string.Empty;
        // Only 1 selects the name arrays; every other value, including 0, gives the numeric slash
        // form.
        if (type == 1)
            date = (persianWeekDays[shweek - 1] + "  " + shday + "  " + persianMonth[shmounth - 1] + "    " + shyear);
        else
            date = (shday + "/" + shmounth + "/" + shyear);
        return date;

    }
    /// <summary>
    /// Unlike miladi2shamsi, this converts any date value, not just today. It returns an empty
    /// string for null or DBNull. A value that Convert.ToDateTime cannot handle throws.
    /// </summary>
    public String ConvertToPersian(object dt)
    {
        string strPersianDate;
        System.Globalization.PersianCalendar _Persian = new System.Globalization.PersianCalendar();

        if ((dt == null)|| dt == DBNull.Value)
        {
            return "";
        }
        else
        {
            int iPersianYear;
            int iPersianMonth;
            int iPersianDay;

            string strPersianMonth;
            string strPersianDay;

            DateTime date = Convert.ToDateTime(dt);

            iPersianYear = _Persian.GetYear(date);
            iPersianMonth = _Persian.GetMonth(date);
            iPersianDay = _Persian.GetDayOfMonth(date);

            // Month and day always have two digits, while the year is not padded. For example,
            // 1402, 3 and 7 give "1402/03/07".
            if (iPersianMonth < 10)
            {
                strPersianMonth = "0" + iPersianMonth.ToString();
            }
            else
            {
                strPersianMonth = iPersianMonth.ToString();
            }
            if (iPersianDay < 10)
            {
                strPersianDay = "0" + iPersianDay.ToString();
            }
            else
            {
                strPersianDay = iPersianDay.ToString();
            }
            strPersianDate = iPersianYear.ToString() + "/" + strPersianMonth + "/" + strPersianDay;

            return strPersianDate;
        }
    }
    public string numberToMoney(string input, bool rightToLeft = true)
    {
        input = moneyToNumber(input).Trim();
        // Parsed only to learn the sign. The formatting below works on the characters, not on this
        // value.
        double testdb = Convert.ToDouble(input);
        
        bool dot = false;
        // For a negative value the first character of the trimmed string is the minus sign.
        // Removing it leaves only digits to group.
        if(testdb<0)
            input=input.Remove(0,1);

        string[] parts;
        parts = new string[2] { "", "" };
        // Only parts[0] is grouped; parts[1] is appended unchanged after the grouping.
        if (input.Contains('.'))
        {
            parts = input.Split('.');
            input = parts[0];
            dot = true;
        }
        string tempstr = "";
        string returnStr = "";
        int j = 0;
        // Walks the digits right to left, writing them in reverse and adding a comma after every
        // third one. The j < input.Length - 1 test prevents a comma after the leftmost digit, so
        // "123" stays "123" while "1234" becomes "432,1" in reverse.
        for (int i = input.Length - 1; i >= 0; i--)
        {
            tempstr += input[i];
            if (j % 3 == 2 && j < input.Length - 1)
                tempstr += ",";
            j++;
        }
        // Reverses the buffer back into reading order, so "432,1" becomes "1,234".
        for (int i = tempstr.Length - 1; i >= 0; i--)
        {
            returnStr += tempstr[i];
        }
        if (dot)
            returnStr = returnStr + "." + parts[1];
        if (testdb < 0)
        {
            // The minus sign goes at the end of the string when rightToLeft is true and at the
            // start otherwise.
            if (rightToLeft)
                returnStr = returnStr.Insert(returnStr.Length, "-");
            else
                returnStr = returnStr.Insert(0, "-");
         }
        return returnStr;
    }
    /// <summary>
    /// Removes every comma and stops after the first space. The space itself is still copied
    /// because the comma test runs before the break, so "1,000 x" gives "1000 ". numberToMoney
    /// trims that trailing space. Empty input becomes "0".
    /// </summary>
    public string moneyToNumber(string input)
    {
        if (input == "")
            input = "0";
        string retStr = "";
        for (int i = 0; i < input.Length; i++)
        {
            if (input[i] != ',')
                retStr += input[i];
            if (input[i] == ' ')     // کاراکتر نحوه پرداخت
                break;              // پس از کاراکتر نحوه پرداخت هیچ مبلغی نداریم
        }
        return retStr;
    }

    /// <summary>
    /// Maps an attendance code to an image path. P, O and Q each have their own image; null,
    /// DBNull, empty text and any other code keep the question image. Matching is exact and
    /// case-sensitive. GetAttendStatusText uses the same codes, so a new code has to be added to
    /// both methods.
    /// </summary>
    public string GetAttendStatus(object dt)
    {
        string ret = "img/question_white.png";
        if (dt == null || dt == DBNull.Value || dt.ToString()=="")
        {
            ret = "img/question_white.png";
        }
        else
        {
            if (dt.ToString() == "P")
                ret = "img/ok.png";
            if (dt.ToString() == "O")
                ret = "img/no.png";
            if (dt.ToString() == "Q")
                ret = "img/Attend2.png";
        }

        return ret;
    }
    
    /// <summary>
    /// Text counterpart of GetAttendStatus, with the same three codes and the same fallback for
    /// missing or unknown values.
    /// </summary>
    public string GetAttendStatusText(object dt)
    {
        string ret = "نامعلوم";
        if (dt == null || dt == DBNull.Value||dt.ToString()=="")
        {
            ret = "نامعلوم";
        }
        else
        {
            if (dt.ToString() == "P")
                ret = "حاضر";
            if (dt.ToString() == "O")
                ret = "غایب";
            if (dt.ToString() == "Q")
                ret = "غیبت موجه";
        }

        return ret;
    }
    
    /// <summary>
    /// Numbers days from 1 to 7 starting with the string that persianWeekDays in miladi2shamsi
    /// holds last. So "1" here gives the same string as shweek 7 there, and the two numberings are
    /// not interchangeable. Any other ID returns an empty string.
    /// </summary>
    public string GetDayName(string DayID)
    {
        string ret = "";
        switch (DayID)
        {
            case "1":
                ret = "شنبه";
                break;
            case "2":
                ret = "یکشنبه";
                break;
            case "3":
                ret = "دوشنبه";
                break;
            case "4":
                ret = "سه شنبه";
                break;
            case "5":
                ret = "چهارشنبه";
                break;
            case "6":
                ret = "پنجشنبه";
                break;
            case "7":
                ret = "جمعه";
                break;
        }
        return ret;
    }
    
    /// <summary>
    /// Statuses "1" to "4" have their own text; any other value, including null, keeps the default.
    /// GetSessionStatusColor switches on the same keys.
    /// </summary>
    public string GetSessionStatusText(string status)
    {
        string ret = "منتظر برگزاری";
        switch (status)
        {
            case "1":
                ret = "برگزار شد";
                break;
            case "2":
                ret = "برگزارشد توسط جانشین";
                break;
            case "3":
                ret = "غیبت استاد";
                break;
            case "4":
                ret = "لغو جلسه";
                break;

        }
        return ret;

    }

    /// <summary>
    /// Static, unlike the other helpers. "1" and any unrecognised value return the same text, so
    /// unknown types display like type 1.
    /// </summary>
    public static string GetQuestionType(string typ)
    {
        string ret = "تک انتخابی";
        switch (typ)
        {
            case "1":
                ret = "تک انتخابی";
                break;
            case "2":
                ret = "چند انتخابی";
                break;
            case "3":
                ret = "تشریحی";
                break;
        }
        return ret;
    }
    
    /// <summary>
    /// Returns an inline CSS declaration for a style attribute. Unknown statuses get the white
    /// default.
    /// </summary>
    public string GetSessionStatusColor(string status)
    {
        string ret = "background-color: #ffffff;";
        switch (status)
        {
            case "1":
                ret = "background-color: #ceffe8;";
                break;
            case "2":
                ret = "background-color: #ffffc4;";
                break;
            case "3":
                ret = "background-color: #ffcaca;";
                break;
            case "4":
                ret = "background-color: #d7d7d7;";
                break;

        }
        return ret;
    }
}

/// <summary>
/// DataLayer Class for Por_QuestionOption
/// </summary>
public class Por_QuestionOption
{
    #region Fields 
    /// <summary>
    /// Stays 0 until InsertPor_QuestionOption fills it from the procedure's return value or a
    /// select reads it.
    /// </summary>
    public Int64 QuestionOption_ID { get; set; }
    /// <summary>
    /// Key of the parent question; SelectAllPor_QuestionOption filters on it.
    /// </summary>
    public Int64 QuestionOption_Question_Ref { get; set; }
    public String QuestionOption_Text { get; set; }
    #endregion

    #region Methods

    /// <summary>
    /// Returns the affected-row count reported by ExecuteNonQuery. This method does not call
    /// CanDeletePor_QuestionOption itself.
    /// </summary>
    public static int DeletePor_QuestionOption(Int64 QuestionOption_ID)
    {
        int result = 0;
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection();
        System.Data.SqlClient.SqlCommand cmd;

        conn.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        cmd = new System.Data.SqlClient.SqlCommand("DeletePor_QuestionOption", conn);
        cmd.CommandType = System.Data.CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@QuestionOption_ID", QuestionOption_ID);

        conn.Open();
        result = cmd.ExecuteNonQuery();
        conn.Close();
        return result;
    }

    /// <summary>
    /// Returns the first column of the first row as a bool. When the procedure returns no row, the
    /// result stays true. A DBNull in that column makes Convert.ToBoolean throw.
    /// </summary>
    public static bool CanDeletePor_QuestionOption(Int64 QuestionOption_ID)
    {
        bool result = true;
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection();
        System.Data.SqlClient.SqlCommand cmd;

        conn.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        cmd = new System.Data.SqlClient.SqlCommand("CanDeletePor_QuestionOption", conn);
        cmd.CommandType = System.Data.CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@QuestionOption_ID", QuestionOption_ID);

        conn.Open();
        System.Data.SqlClient.SqlDataReader sdr = cmd.ExecuteReader();
        if (sdr.Read())
        {
            result = Convert.ToBoolean(sdr[0]);
        }
        sdr.Close();
        conn.Close();

        return result;
    }

    /// <summary>
    /// Sends only the parent key and the text. The new ID comes back as the procedure's return
    /// value, which can only be read after ExecuteNonQuery has finished. It is then written into
    /// the object passed in.
    /// </summary>
    public static void InsertPor_QuestionOption(ref Por_QuestionOption questionOption)
    {
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection();
        System.Data.SqlClient.SqlCommand cmd;

        conn.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        cmd = new System.Data.SqlClient.SqlCommand("InsertPor_QuestionOption", conn);
        cmd.CommandType = System.Data.CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@QuestionOption_Question_Ref", questionOption.QuestionOption_Question_Ref);
        cmd.Parameters.AddWithValue("@QuestionOption_Text", questionOption.QuestionOption_Text);

        System.Data.SqlClient.SqlParameter returnValue = new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
        returnValue.Direction = System.Data.ParameterDirection.ReturnValue;
        cmd.Parameters.Add(returnValue);

        conn.Open();
        cmd.ExecuteNonQuery();
        questionOption.QuestionOption_ID = Convert.ToInt64(returnValue.Value);
        conn.Close();
    }

    /// <summary>
    /// Changes only the text; the parent reference is not sent. Returns true when at least one row
    /// is reported affected.
    /// </summary>
    public static bool UpdatePor_QuestionOption(Por_QuestionOption questionOption)
    {
        bool result = false;
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection();
        System.Data.SqlClient.SqlCommand cmd;

        conn.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        cmd = new System.Data.SqlClient.SqlCommand("UpdatePor_QuestionOption", conn);
        cmd.CommandType = System.Data.CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@QuestionOption_ID", questionOption.QuestionOption_ID);
        cmd.Parameters.AddWithValue("@QuestionOption_Text", questionOption.QuestionOption_Text);
        conn.Open();

        result = cmd.ExecuteNonQuery() > 0 ;
        conn.Close();
        return result;
    }

    /// <summary>
    /// Never returns null. With no matching row, or with DBNull columns, the fields keep their
    /// defaults (0 and null), so a missing row shows only through those default values.
    /// </summary>
    public static Por_QuestionOption SelectPor_QuestionOption(Int64 QuestionOption_ID)
    {
        Por_QuestionOption questionOption = new Por_QuestionOption();
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection();
        System.Data.SqlClient.SqlCommand cmd;

        conn.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        cmd = new System.Data.SqlClient.SqlCommand("SelectPor_QuestionOption", conn);
        cmd.CommandType = System.Data.CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@QuestionOption_ID", QuestionOption_ID);

        conn.Open();
        System.Data.SqlClient.SqlDataReader sdr = cmd.ExecuteReader();
        if (sdr.Read())
        {
            if (sdr["QuestionOption_ID"] != System.DBNull.Value) { questionOption.QuestionOption_ID = Convert.ToInt64(sdr["QuestionOption_ID"]); }
            if (sdr["QuestionOption_Question_Ref"] != System.DBNull.Value) { questionOption.QuestionOption_Question_Ref = Convert.ToInt64(sdr["QuestionOption_Question_Ref"]); } //foreign key
            if (sdr["QuestionOption_Text"] != System.DBNull.Value) { questionOption.QuestionOption_Text = Convert.ToString(sdr["QuestionOption_Text"]); }

        }
        sdr.Close();
        conn.Close();

        return questionOption;
    }

    /// <summary>
    /// Builds one object per row, in the order the procedure returns them. Returns an empty list,
    /// not null, when the question has no options.
    /// </summary>
    public static List<Por_QuestionOption> SelectAllPor_QuestionOption(Int64 QuestionOption_Question_Ref)
    {
        List<Por_QuestionOption> returnValue = new List<Por_QuestionOption>();
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection();
        System.Data.SqlClient.SqlCommand cmd;

        conn.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        cmd = new System.Data.SqlClient.SqlCommand("SelectAllPor_QuestionOption", conn);
        cmd.CommandType = System.Data.CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@QuestionOption_Question_Ref", QuestionOption_Question_Ref);

        conn.Open();
        System.Data.SqlClient.SqlDataReader sdr = cmd.ExecuteReader();

        while (sdr.Read())
        {
            Por_QuestionOption questionOption = new Por_QuestionOption();
            if (sdr["QuestionOption_ID"] != System.DBNull.Value) { questionOption.QuestionOption_ID = Convert.ToInt64(sdr["QuestionOption_ID"]); }
            if (sdr["QuestionOption_Question_Ref"] != System.DBNull.Value) { questionOption.QuestionOption_Question_Ref = Convert.ToInt64(sdr["QuestionOption_Question_Ref"]); } //foreign key
            if (sdr["QuestionOption_Text"] != System.DBNull.Value) { questionOption.QuestionOption_Text = Convert.ToString(sdr["QuestionOption_Text"]); }

            returnValue.Add(questionOption);
        }
        sdr.Close();
        conn.Close();

        return returnValue;
    }

    #endregion
}
