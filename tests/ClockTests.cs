/*
 * Checks the clock helpers against DateTime.Now: the four digit strings spell HHmm, the two
 * integers are the hour and minute, and the weekday name matches.
 */
using System;
using Xunit;

namespace FenleFen.Tests
{
    public class ClockTests
    {
        [Fact]
        public void ClockShowsTheDigitsOfNowAndTheWeekdayInChinese()
        {
            // The names are ordered from Sunday because DayOfWeek numbers Sunday as 0.
            string[] weekdays = { "星期日", "星期一", "星期二", "星期三", "星期四", "星期五", "星期六" };
            // 读数之间分钟变了就重来一次
            while (true)
            {
                // A changed minute also covers hour and day changes; for example, 09:59:59 before
                // and 10:00:00 after gives minutes 59 and 0, so the readings are taken again.
                DateTime before = DateTime.Now;
                string[] digits = { TimeFormater.FormatTime(1), TimeFormater.FormatTime(2),
                                    TimeFormater.FormatTime(3), TimeFormater.FormatTime(4) };
                int hour = TimeFormater.FormatInt(1), minute = TimeFormater.FormatInt(2);
                string week = ConvertWeek.ReturnWeekCN();
                DateTime after = DateTime.Now;
                if (before.Minute != after.Minute)
                    continue;

                Assert.Equal(before.ToString("HHmm"), string.Concat(digits));
                Assert.Equal(before.Hour, hour);
                Assert.Equal(before.Minute, minute);
                Assert.Equal(weekdays[(int)before.DayOfWeek], week);
                return;
            }
        }
    }
}
