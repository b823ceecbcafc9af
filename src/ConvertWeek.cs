/*
 * Gives the Chinese weekday name for the current local date.
 */
using System;

namespace FenleFen
{
    public static class ConvertWeek
    {
        public static string ReturnWeekCN()
        {
            DateTime time = DateTime.Now;
            // DayOfWeek.ToString() returns the English enum name, so the cases compare against
            // those names. For example, Saturday gives 星期六.
            switch (time.DayOfWeek.ToString())
            {
                case "Monday":
                    return "星期一";

                case "Tuesday":
                    return "星期二";

                case "Wednesday":
                    return "星期三";

                case "Thursday":
                    return "星期四";

                case "Friday":
                    return "星期五";

                case "Saturday":
                    return "星期六";

                case "Sunday":
                    return "星期日";

                default:
                    return "N/A";
            }
        }
    }
}
