/*
 * Holds one day's weather as plain strings; being a struct, an unfilled DayDetail has every field
 * null, not empty.
 */
namespace FenleFen
{
    /// <summary>
    /// 一天的天气信息
    /// </summary>
    public struct DayDetail
    {
        public string date;
        public string day;
        public string dCondition;
        public string dTemperature;
        public string night;
        public string nCondition;
        public string nTemperature;
        public string dayString;
    }
}
