// Stand-in for the Persian-date library DNTPersianUtils.Core, which no package registry serves
// here. It holds only the members this project calls, computed with .NET's own PersianCalendar.
using System.Globalization;

namespace DNTPersianUtils.Core;

public static class PersianCulture
{
    private static readonly PersianCalendar Calendar = new();

    /// <summary>
    /// The Persian (solar hijri) year that holds the date; with dateOnly the time of day is dropped
    /// first.
    /// </summary>
    public static int GetPersianYear(DateTime date, bool dateOnly) =>
        Calendar.GetYear(dateOnly ? date.Date : date);
}

public static class DateTimeUtils
{
    private static readonly PersianCalendar Calendar = new();

    /// <summary>
    /// Whether the Persian year that holds the date has 30 days in its last month.
    /// </summary>
    public static bool IsLeapYear(DateTime date) => Calendar.IsLeapYear(Calendar.GetYear(date));
}

public static class PersianDateTimeUtils
{
    private static readonly PersianCalendar Calendar = new();

    /// <summary>
    /// Reads a Persian date written as year/month/day (for example 1405/01/01); null when the text
    /// is not such a date.
    /// </summary>
    public static DateTime? ToGregorianDateTime(string persianDate)
    {
        var parts = persianDate.Split('/', '-');
        if (parts.Length != 3
            || !int.TryParse(parts[0], out var year)
            || !int.TryParse(parts[1], out var month)
            || !int.TryParse(parts[2], out var day))
            return null;
        try
        {
            return Calendar.ToDateTime(year, month, day, 0, 0, 0, 0);
        }
        catch (ArgumentOutOfRangeException)
        {
            return null;
        }
    }
}
