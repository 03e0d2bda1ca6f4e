using System;

/// <summary>
/// Date helpers of the older site: the Persian date shown in mails and lists, and the time stamp
/// that prefixes uploaded file names.
/// </summary>
public static class DateTimeFunctions
{
    /// <summary>
    /// The Persian (Shamsi) date as "yyyy/MM/dd", the form MyDate.ConvertToPersian gives.
    /// </summary>
    public static string PersianDate(DateTime date)
    {
        return new MyDate().ConvertToPersian(date);
    }

    /// <summary>
    /// The current local time as "yyyyMMddHHmmss", digits only so it can start a file name.
    /// </summary>
    public static string GetNow()
    {
        return DateTime.Now.ToString("yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
    }
}
