/*
 * Checks that AppConfigHelper reads and writes the default city in the AppConfig XML file of the
 * folder it is given. It also checks that a missing file is reported on standard error, after
 * which the default city comes back empty. Each test writes its own file into a fresh temporary
 * folder.
 */
using System;
using System.IO;
using System.Xml;
using Xunit;

namespace FenleFen.Tests
{
    public class AppConfigTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own empty folder.
        /// </summary>
        private readonly string folder = Directory.CreateDirectory(
            Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
            File.Delete(folder + "\\AppConfig.XML");
        }

        private AppConfigHelper HelperWithCity(string city)
        {
            File.WriteAllText(Path.Combine(folder, "AppConfig.xml"),
                "<Default><DefaultCity>" + city + "</DefaultCity></Default>");
            return new AppConfigHelper(folder);
        }

        [Fact]
        public void DefaultCityIsReadFromTheGivenFolder()
        {
            // The folder must differ from the working directory, or a helper that reads the
            // working directory could pass too.
            Assert.NotEqual(folder, Directory.GetCurrentDirectory());
            Assert.Equal("广州", HelperWithCity("广州").GetDefaultCity());
        }

        [Fact]
        public void SetDefaultCitySavesTheNewCity()
        {
            Assert.True(HelperWithCity("北京").SetDefaultCity("上海"));

            XmlDocument saved = new XmlDocument();
            saved.Load(folder + "\\AppConfig.XML");
            Assert.Equal("上海", saved.SelectSingleNode("Default/DefaultCity").InnerText);
        }

        [Fact]
        public void MissingConfigShowsAMessage()
        {
            TextWriter stderr = Console.Error;
            StringWriter shown = new StringWriter();
            // Standard error is restored in finally, so a throwing constructor cannot leave later
            // output captured.
            Console.SetError(shown);
            AppConfigHelper helper;
            try
            {
                helper = new AppConfigHelper(folder);
            }
            finally
            {
                Console.SetError(stderr);
            }
            Assert.Contains("未找到配置文件！", shown.ToString());
            // 主窗口随后读默认城市
            Assert.Equal("", helper.GetDefaultCity());
        }
    }
}
