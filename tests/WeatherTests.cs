/*
 * Runs a local weather page server in a separate process, sends default-proxy HTTP through it, and
 * checks WeatherPusher and DownloadCityList against expected forecasts loaded from forecasts.json.
 * The fixture is created once for the WeatherTests class and its server is killed at the end. Each
 * test gets a fresh temporary folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Xml;
using Xunit;

namespace FenleFen.Tests
{
    /// <summary>
    /// 在空闲端口启动天气页面服务器的替身，并把它设为 HTTP 代理
    /// </summary>
    public class WeatherServerFixture : IDisposable
    {
        private readonly Process server;
        /// <summary>
        /// Maps a city name to one row per day, whose columns are day text, day condition, day
        /// temperature, night text, night condition and night temperature.
        /// </summary>
        public readonly Dictionary<string, string[][]> Forecasts = JsonSerializer.Deserialize<Dictionary<string, string[][]>>(
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "forecasts.json")));

        public static int FreePort()
        {
            // Port 0 lets the system pick an unused port, which is read back and released for the
            // caller.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public WeatherServerFixture()
        {
            int port = FreePort();
            server = Process.Start(new ProcessStartInfo("dotnet", "WeatherServer.dll " + port)
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardOutput = true
            });
            server.BeginOutputReadLine();
            // Tries a TCP connect every 100 ms; the exception filter stops catching once i reaches
            // 300, so after about 30 seconds the SocketException propagates and the fixture fails.
            for (int i = 0; ; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Dispose();
                    break;
                }
                catch (SocketException) when (i < 300)
                {
                    Thread.Sleep(100);
                }
            }
            // From here on, requests that use the default web proxy go to the local server instead
            // of straight to their hosts.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
        }

        public void Dispose()
        {
            server.Kill();
        }
    }

    public class WeatherTests : IClassFixture<WeatherServerFixture>, IDisposable
    {
        private readonly WeatherServerFixture server;
        private readonly string folder = Directory.CreateDirectory(
            Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public WeatherTests(WeatherServerFixture server)
        {
            this.server = server;
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// CallerFilePath supplies this source file's compile-time path, so the result is the src
        /// folder beside the tests folder.
        /// </summary>
        private static string SrcFolder([CallerFilePath] string test = "")
        {
            return Path.Combine(Path.GetDirectoryName(test), "..", "src");
        }

        [Theory]
        [InlineData("北京")]
        [InlineData("上海")]
        public void FetchWeatherFillsTodayAndFourDaysFromThePage(string city)
        {
            WeatherPusher pusher = new WeatherPusher();
            pusher.FetchWeather(city);

            string[][] days = server.Forecasts[city];
            // When a condition has no '到', IndexOf gives -1 and Substring(0) keeps the whole
            // condition.
            for (int i = 0; i < 5; i++)
            {
                // "X到Y" 只留 Y
                string dCondition = days[i][1].Substring(days[i][1].IndexOf('到') + 1);
                string nCondition = days[i][4].Substring(days[i][4].IndexOf('到') + 1);
                DayDetail d = pusher.FiveDays[i];
                Assert.Equal(new[] { days[i][0], dCondition, days[i][2], days[i][3], nCondition, days[i][5] },
                    new[] { d.day, d.dCondition, d.dTemperature, d.night, d.nCondition, d.nTemperature });
                // Day 0 is skipped; later dates use the unpadded month月day日 form, so a March 5
                // date reads 3月5日.
                if (i > 0)
                {
                    DateTime date = DateTime.Today.AddDays(i);
                    Assert.Equal(date.Month + "月" + date.Day + "日", d.date);
                }
            }
        }

        [Fact]
        public void UnknownCityLeavesTheFieldsEmpty()
        {
            WeatherPusher pusher = new WeatherPusher();
            pusher.FetchWeather("没有这个城市");

            // String concatenation treats null as empty, so fields left null and fields set to
            // empty both pass.
            Assert.All(pusher.FiveDays, d => Assert.Equal("", d.day + d.dCondition + d.dTemperature
                + d.night + d.nCondition + d.nTemperature + d.date));
        }

        [Fact]
        public void StartFindsTheDefaultCityWeatherAndItsImages()
        {
            // 与 MainWindow 相同：从当前目录读默认城市，再取天气
            string city = new AppConfigHelper(Directory.GetCurrentDirectory()).GetDefaultCity();
            WeatherPusher pusher = new WeatherPusher();
            pusher.FetchWeather(city);

            // Each day's condition names an image in Images/Weather, with the suffix D for day and
            // N for night.
            string images = Path.Combine(SrcFolder(), "Images");
            foreach (DayDetail d in pusher.FiveDays)
            {
                Assert.True(File.Exists(Path.Combine(images, "Weather", d.dCondition + "D.png")), d.dCondition);
                Assert.True(File.Exists(Path.Combine(images, "Weather", d.nCondition + "N.png")), d.nCondition);
            }
            for (int n = 0; n <= 21; n++)
            {
                Assert.True(File.Exists(Path.Combine(images, "Timer", "Roll", n + ".png")));
                // Roll images run from 0 to 21, while n > 9 short-circuits, so plain timer images
                // are only required for 0 to 9.
                Assert.True(n > 9 || File.Exists(Path.Combine(images, "Timer", n + ".png")));
            }
        }

        [Fact]
        public void CreateXMLWritesFiveDays()
        {
            // Registers the legacy code-page encodings, which .NET Core lacks by default.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            string savePath = Path.Combine(folder, "weather");
            WeatherPusher pusher = new WeatherPusher();
            Assert.True(pusher.CreateXML("北京", savePath));
            // 同一个 WeatherPusher 再写一次
            Assert.True(pusher.CreateXML("广州", savePath));

            XmlDocument saved = new XmlDocument();
            saved.Load(savePath + "\\FiveDaysWeather.XML");
            XmlNodeList singleDays = saved.SelectNodes("Weather/SingleDay");
            // Five nodes after two exports to the same path mean the second write replaced the
            // first rather than appending, and day 1 must hold the second city's unmodified day
            // condition.
            Assert.Equal(5, singleDays.Count);
            Assert.Equal("今天" + DateTime.Now.Month + "月" + DateTime.Now.Day + "日", singleDays[0]["date"].InnerText);
            Assert.Equal(server.Forecasts["广州"][1][1], singleDays[1]["dCondition"].InnerText);
        }

        [Fact]
        public void DownloadCityListStoresThePageOrReturnsFalse()
        {
            DownloadCityList downloader = new DownloadCityList();
            Assert.True(downloader.download("http://php.weather.sina.com.cn/search.php?city=北京", folder + "/", "list.html"));
            Assert.Contains("<div class=\"tab_hd clearfix\">", File.ReadAllText(folder + "/list.html"));

            // Nothing listens on a freshly released port, so the download must fail and return
            // false rather than throw.
            Assert.False(downloader.download("http://127.0.0.1:" + WeatherServerFixture.FreePort() + "/", folder + "/", "none.html"));
        }

        [Fact]
        public void SubHtmlCutsBetweenMarkersAndWalksForward()
        {
            WeatherPusher pusher = new WeatherPusher();
            string data = "<h5>周一</h5><h5>周二</h5>";
            // 找不到标记时返回 "" 且不动 data
            Assert.Equal("", pusher.SubHtml(ref data, "<h4>", "</h5>"));
            Assert.Equal("", pusher.SubHtml(ref data, "<h5>", "</h4>"));
            Assert.Equal("<h5>周一</h5><h5>周二</h5>", data);
            // 空的 f 取 b 之前的全部
            Assert.Equal("<h5>周一", pusher.SubHtml(ref data, "", "</h5>"));
            // 连续调用向前走
            Assert.Equal("周二", pusher.SubHtml(ref data, "<h5>", "</h5>"));
            // In the first cut, the empty start marker returns '<h5>周一' and leaves data starting
            // at the first '</h5>'. The second cut finds the next '<h5>', returns '周二', and leaves
            // data at the closing marker it stopped on.
            Assert.Equal("</h5>", data);
        }
    }
}
