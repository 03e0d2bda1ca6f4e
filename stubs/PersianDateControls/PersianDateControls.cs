// Stand-in for the PersianDateControls library (a Persian date picker for WebForms), which is not
// served here: a text box holding a Persian date "yyyy/MM/dd" whose DateValue is that day in the
// Gregorian calendar, and a script manager that here adds no script.
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PersianDateControls
{
    public class PersianDateTextBox : TextBox
    {
        private static readonly PersianCalendar calendar = new PersianCalendar();

        /// <summary>
        /// The day of Text; an empty box gives DateTime.MinValue.
        /// </summary>
        public DateTime DateValue
        {
            get
            {
                string text = Text.Trim();
                if (text == "")
                    return DateTime.MinValue;
                string[] parts = text.Split('/');
                return calendar.ToDateTime(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), 0, 0, 0, 0);
            }
            set
            {
                Text = string.Format("{0:0000}/{1:00}/{2:00}", calendar.GetYear(value), calendar.GetMonth(value), calendar.GetDayOfMonth(value));
            }
        }
    }

    public class PersianDateScriptManager : Control
    {
    }
}
