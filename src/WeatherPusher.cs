/*
 * Downloads the Sina weather search page for a city and cuts the values for today and the next
 * four days out of the HTML into FiveDays, using fixed marker strings. SubHtml does the cutting
 * and takes its input by ref, removing what it has read, so each run of calls must follow the
 * order of the fields in the page. RemoveTo then shortens the condition texts. CreateXML calls
 * FetchWeather and writes the five days to FiveDaysWeather.XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Net;
using System.Web;
using System.IO;
using System.Windows;
namespace FenleFen
{
    /// <summary>
    /// 用于获取天气情况
    /// </summary>
    public class WeatherPusher
    {
        /// <summary>
        /// Reused by each CreateXML call, which clears it first.
        /// </summary>
        XmlDocument OutputDoc = new XmlDocument();
        /// <summary>
        /// 截取两个字符串中间的部分
        /// </summary>
        /// <param name="data"></param>
        /// <param name="f"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public string SubHtml(ref string data, string f, string b)
        {
            // Returns the text between the first f and the first b found from f's start, then
            // removes everything before that b from data so the next call continues from there.
            // Example: data "<h5>Mon</h5><h5>Tue</h5>", f "<h5>", b "</h5>" gives topointer 0,
            // frompointer 7, result Substring(4, 3) = "Mon", and data becomes "</h5><h5>Tue</h5>".
            // If either marker is missing, it returns "" and leaves data as it was. An empty f
            // matches at 0, so the result is everything up to b.
            try
            {
                int topointer = 0;
                int frompointer = 0;
                topointer = data.IndexOf(f, frompointer);
                //圆点判断字符串是否存在
                if (topointer == -1)
                {
                    return "";
                }
                frompointer = data.IndexOf(b, topointer);
                //圆点判断字符串是否存在
                if (frompointer == -1)
                {
                    return "";
                }
                string result = data.Substring(topointer + f.Length, frompointer - topointer - f.Length);
                data = data.Remove(0, frompointer);
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #region  天气信息类的实例化
        /// <summary>
        /// Index 0 holds today and 1 to 4 hold the following days. RefreshWeather and CreateXML
        /// both read all five.
        /// </summary>
        public DayDetail[] FiveDays = new DayDetail[5];
        #endregion
        /// <summary>
        /// 获取天气
        /// </summary>
        /// <param name="City"></param>
        public void FetchWeather(string City)
        {
            string url;
            // The city text is appended to the query as it is. The page bytes are then decoded
            // with Encoding.Default.
            url = "http://php.weather.sina.com.cn/search.php?city=" + City;
            string getdata = string.Empty;
            WebClient weatherWC = new WebClient();
            weatherWC.Credentials = CredentialCache.DefaultCredentials;
            try
            {
                 getdata = Encoding.Default.GetString(weatherWC.DownloadData(url));
            }
            catch (WebException exc)
            {
                throw exc;
            }
            catch (Exception exc) 
            {
                throw exc;
            }
            string resulttemp;
            //这个是今天的天气
            resulttemp = SubHtml(ref getdata, "<div class=\"tab_hd clearfix\">", "<ul class=\"m_right\">");
            FiveDays[0].day = SubHtml(ref resulttemp,"<h5>","</h5>");
            FiveDays[0].dTemperature = SubHtml(ref resulttemp,"<li><span class=\"fs_30 tpte\">","</span>");
            FiveDays[0].dCondition=SubHtml(ref resulttemp,"<li>","</li>");
            FiveDays[0].night = SubHtml(ref resulttemp,"<h5>","</h5>");
            FiveDays[0].nTemperature = SubHtml(ref resulttemp,"<li><span class=\"fs_30 tpte\">","</span></li>");
            FiveDays[0].nCondition = SubHtml(ref resulttemp,"<li>","</li>");

            //以下是接下来四天的天气
            resulttemp = SubHtml(ref getdata, "<div class=\"mod_02\">", "<ul class=\"list_01\">")+"<div class=\"mod_02\">";
            for (int i = 1; i <= 4; i++)
            {
                if (i == 1)
                {
                    FiveDays[i].dayString = SubHtml(ref resulttemp, "", "<div class=\"mod_02\">");
                    FiveDays[i].date = SubHtml(ref FiveDays[i].dayString, "<h4>", "</h4>");
                    FiveDays[i].day = SubHtml(ref FiveDays[i].dayString, "<h5>", "</h5>");
                    // Within each day block the order is date, day label, day condition, day
                    // temperature, night label, night condition, night temperature.
                    FiveDays[i].dCondition = SubHtml(ref FiveDays[i].dayString, "<li>", "</li>");
                    FiveDays[i].dTemperature = SubHtml(ref FiveDays[i].dayString, "<li class=\"tpte\">", "</li>");
                    FiveDays[i].night = SubHtml(ref FiveDays[i].dayString, "<h5>", "</h5>");
                    FiveDays[i].nCondition = SubHtml(ref FiveDays[i].dayString, "<li>", "</li>");
                    FiveDays[i].nTemperature = SubHtml(ref FiveDays[i].dayString, "<li class=\"tpte\">", "</li>");
                }
                else
                {
                    FiveDays[i].dayString = SubHtml(ref resulttemp, "<div class=\"mod_02\">", "<h4>");
                    FiveDays[i].dayString = SubHtml(ref resulttemp, "", "<div class=\"mod_02\">");
                    FiveDays[i].date = SubHtml(ref FiveDays[i].dayString, "<h4>", "</h4>");
                    FiveDays[i].day = SubHtml(ref FiveDays[i].dayString, "<h5>", "</h5>");
                    FiveDays[i].dCondition = SubHtml(ref FiveDays[i].dayString, "<li>", "</li>");
                    FiveDays[i].dTemperature = SubHtml(ref FiveDays[i].dayString, "<li class=\"tpte\">", "</li>");
                    FiveDays[i].night = SubHtml(ref FiveDays[i].dayString, "<h5>", "</h5>");
                    FiveDays[i].nCondition = SubHtml(ref FiveDays[i].dayString, "<li>", "</li>");
                    FiveDays[i].nTemperature = SubHtml(ref FiveDays[i].dayString, "<li class=\"tpte\">", "</li>");
                }
            }
            // SubHtml returns "" rather than null, so every condition is a string that RemoveTo
            // can test.
            RemoveTo();

        }

        /// <summary>
        /// 消除天气描述中"XXX到XXXX"的"到"字
        /// </summary>
        public void RemoveTo()
        { 
            // Keeps only the text after the first "到". For example, "A到B" becomes "B". Text
            // without "到" stays as it is.
            for (int i = 0; i <5; i++)
            {
                if (FiveDays[i].dCondition.Contains("到"))
                {
                    FiveDays[i].dCondition = FiveDays[i].dCondition.Substring(FiveDays[i].dCondition.IndexOf("到") + 1);
                }
                if (FiveDays[i].nCondition.Contains("到"))
                {
                    FiveDays[i].nCondition = FiveDays[i].nCondition.Substring(FiveDays[i].nCondition.IndexOf("到") + 1);
                }
            }         
        }

        /// <summary>
        /// 创建天气信息XML文件
        /// </summary>
        /// <param name="City"></param>
        /// <param name="SavePath"></param>
        /// <returns></returns>
        public bool CreateXML(string City,string SavePath)
        {
            // Downloads and parses fresh data before building the file, so a network error ends
            // this method with that exception.
            FetchWeather(City);
            // The document is reused, so what an earlier call wrote is cleared first.
            OutputDoc.RemoveAll();
            XmlDeclaration declaration = OutputDoc.CreateXmlDeclaration("1.0", "GB2312", null);
            OutputDoc.AppendChild(declaration);
            XmlComment comment = OutputDoc.CreateComment("用于保存未来五天天气状况  WeatherPusher Build v1.0 by @H521工作室");
            OutputDoc.AppendChild(comment);
            XmlElement ElementWeather = OutputDoc.CreateElement("Weather");
            OutputDoc.AppendChild(ElementWeather);
            for (int i = 0; i <= 4; i++ )
            {
                XmlElement ElementSingleDay = OutputDoc.CreateElement("SingleDay");
                ElementWeather.AppendChild(ElementSingleDay);
                // Each SingleDay gets ID 1 to 5. The temperatures are written under the element
                // names dTemperation and nTemperation.
                ElementSingleDay.SetAttribute("ID", (i + 1).ToString());
                XmlElement ElementDate = OutputDoc.CreateElement("date", "");
                XmlElement ElementDay =OutputDoc.CreateElement("day");
                XmlElement ElementdCondition = OutputDoc.CreateElement("dCondition");
                XmlElement ElementdTemperation = OutputDoc.CreateElement("dTemperation");
                XmlElement ElementNight = OutputDoc.CreateElement("night");
                XmlElement ElementnCondition = OutputDoc.CreateElement("nCondition");
                XmlElement ElementnTemperation = OutputDoc.CreateElement("nTemperation");
                //以下把信息写入
                if (i == 0)
                {
                    // FetchWeather does not fill date for index 0, so today's date is built from
                    // the local clock, e.g. 今天3月7日.
                    ElementDate.InnerText = "今天" + DateTime.Now.Month + "月" + DateTime.Now.Day + "日"; 
                }
                else 
                {
                    ElementDate.InnerText=FiveDays[i].date;
                }
                ElementDay.InnerText = FiveDays[i].day;
                ElementdCondition.InnerText = FiveDays[i].dCondition;
                ElementdTemperation.InnerText = FiveDays[i].dTemperature;
                ElementNight.InnerText = FiveDays[i].night;
                ElementnCondition.InnerText = FiveDays[i].nCondition;
                ElementnTemperation.InnerText = FiveDays[i].nTemperature;
                //把元素添加到SingleDay
                ElementSingleDay.AppendChild(ElementDate);
                ElementSingleDay.AppendChild(ElementDay);
                ElementSingleDay.AppendChild(ElementdCondition);
                ElementSingleDay.AppendChild(ElementdTemperation);
                ElementSingleDay.AppendChild(ElementNight);
                ElementSingleDay.AppendChild(ElementnCondition);
                ElementSingleDay.AppendChild(ElementnTemperation);
            }

            try
            {
                // The folder is created when it is missing. The file FiveDaysWeather.XML is
                // overwritten, and save errors are thrown on to the caller.
                if (System.IO.Directory.Exists(SavePath))
                {
                    OutputDoc.Save(SavePath + "\\FiveDaysWeather.XML");
                }
                else 
                {
                    System.IO.Directory.CreateDirectory(SavePath);
                    OutputDoc.Save(SavePath + "\\FiveDaysWeather.XML");
                }
                return true;
            }
            catch (XmlException XmlEx)
            {
                throw XmlEx;
            }
            catch (Exception ex) 
            {
                throw ex;
            }
        }
    }
}
