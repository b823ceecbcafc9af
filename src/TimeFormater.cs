/*
 * Splits the current local time into the single digits used to build image names, or returns the
 * hour or minute as a number. Each call reads DateTime.Now on its own, so the values of separate
 * calls come from slightly different moments.
 */
using System;
using System.Windows.Threading;
namespace FenleFen
{
    public static class TimeFormater
    {
        /// <summary>
        /// A scratch string that every FormatTime call overwrites.
        /// </summary>
        private static string NowTime;
        /// <summary>
        /// 获取时间的指定位数，便于取图
        /// </summary>
        /// <param name="Unit">1-小时左边位数，2-小时右边位数，3-分钟左边位数，4-分钟又边位数</param>
        /// <returns>返回当前时间相应的位数</returns>
        public static string FormatTime(int Unit)   //根据单位来按位取数字
        {

            // One-digit values count as having a tens digit of "0". At 9:05, units 1 to 4 give
            // "0", "9", "0", "5"; at 14:37 they give "1", "4", "3", "7". Any other unit returns
            // "0".
            switch (Unit)
            {
                case 1:
                    NowTime = DateTime.Now.Hour.ToString();
                    if (NowTime.Length != 2)
                        return "0";     //没有时,显示为零               
                    return NowTime[0].ToString();     //从左往右取数字的各位
                case 2:
                    NowTime = DateTime.Now.Hour.ToString();
                    if (NowTime.Length != 2)
                        return NowTime[0].ToString();   //只有一位时,显示为第一位                      
                    return NowTime[1].ToString();     //从左往右取数字的各位
                case 3:
                    NowTime = DateTime.Now.Minute.ToString();
                    if (NowTime.Length != 2)
                        return "0";     //没有分钟时,显示为零
                    return NowTime[0].ToString();  
                case 4:
                    NowTime = DateTime.Now.Minute.ToString();
                    if (NowTime.Length != 2)
                        return NowTime[0].ToString();   //只有一位时,显示为第一位
                    return NowTime[1].ToString();  
                default:
                    return "0";
            }
        }
        /// <summary>
        /// 以整型数返回当前时间
        /// </summary>
        /// <param name="Unit">1-小时，2-分钟</param>
        /// <returns></returns>
        public static int FormatInt(int Unit)   //根据单位来按位取数字
        {
            // RefreshWeather uses unit 1 to choose day or night. Any other unit returns 0, which
            // is also a valid hour value.
            switch (Unit)
            {
                case 1:
                    return DateTime.Now.Hour;
                case 2:
                    return DateTime.Now.Minute;
                default :
                    return 0;
            }
        }
    }
}
