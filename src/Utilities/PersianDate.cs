/*
 * Extension methods converting between DateTime and Persian-calendar date strings.
 */
using System.Globalization;

namespace IxreTec.Client.Utilities
{
    public static class PersianDate
    {
        public static string ToShamsi(this DateTime dateTime)
        {
            PersianCalendar pc = new PersianCalendar();

            // Time of day is dropped and parts are unpadded, e.g. March 20, 2024 gives "1403/1/1".
            return $"{pc.GetYear(dateTime)}/{pc.GetMonth(dateTime)}/{pc.GetDayOfMonth(dateTime)}";
        }
        public static DateTime ToMiladi(this string date)
        {
            PersianCalendar pc = new PersianCalendar();
            var arrDate = date.Split('/');
            var year = int.Parse(arrDate[0]);
            var month = int.Parse(arrDate[1]);
            var day = int.Parse(arrDate[2]);
            // Reads the parts as a Persian date, so "1403/1/1" becomes March 20, 2024.
            var miladiDateTime = new DateTime(year, month, day, pc);
            return miladiDateTime;
        }
    }
   
}
