/*
 * Turns a DateTime into a comma-separated year, month, day, hour, minute, second string and parses
 * such a string back.
 */
using System;
using System.Globalization;


public class DateTimeUtils
{
    public static DateTime DateFromString(string dateString)
    {
        // Null or empty input yields the current local time.
        if(dateString == null || dateString == string.Empty)
            return DateTime.Now;

        int[] parsed = Array.ConvertAll<string, int>(dateString.Split(','), item => int.Parse(item));
        DateTime date = new DateTime( parsed[0],parsed[1], parsed[2], parsed[3], parsed[4], parsed[5]);
        return date;
    }

    public static string StringFromDate(DateTime date)
    {
        return date.ToString("yyyy,MM,dd,HH,mm,ss", CultureInfo.InvariantCulture);
    }
}
