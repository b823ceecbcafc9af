/*
 * Keeps the settings file AppConfig.xml, read from a given folder, in memory and reads or rewrites
 * the text of the DefaultCity node under the Default root. The constructor must run first: it
 * loads the file, or builds an in-memory document when there is none, and stores the folder in
 * XMLPath. SetDefaultCity changes the node in memory and then calls SaveConfig, which writes the
 * whole document back into that folder.
 */
using System;
using System.Windows;
using System.Xml;
using System.IO;
namespace FenleFen
{
    /// <summary>
    /// 配置文件管理器
    /// </summary>
    public class AppConfigHelper
    {
        /// <summary>
        /// Holds only the folder, not the file name. The constructor sets it at its end whether or
        /// not the file was found.
        /// </summary>
        private string XMLPath;
        private XmlDocument Configurer = new XmlDocument();
        public AppConfigHelper(string Path)
        {
            try
            {
                // A missing file shows a message; the object is still built, with an empty
                // DefaultCity that SetDefaultCity can save.
                if (File.Exists(Path+"//AppConfig.xml"))
                {
                    Configurer.Load(Path+"//AppConfig.xml");
                    XMLPath = Path;
                }
                else
                {
                    MessageBox.Show("未找到配置文件！");
                    Configurer.LoadXml("<Default><DefaultCity></DefaultCity></Default>");
                }
            }
            catch (FileLoadException ex1)
            {
                // Load errors are shown to the user and then thrown again, so the caller gets no
                // helper object in these cases.
                MessageBox.Show(ex1.Message);
                throw ex1;
            }
            catch (Exception ex2)
            {
                MessageBox.Show("文件加载错误");
                throw ex2;
            }
            XMLPath = Path;
        }
        /// <summary>
        /// 获取默认城市
        /// </summary>
        /// <returns></returns>
        public string GetDefaultCity()
        {
            // Returns the text of the last DefaultCity child of Default, or "" when there is none.
            string DefaultCity="";
            //获得Default结点下的所有节点  
            XmlNodeList nodeList = Configurer.SelectSingleNode("Default").ChildNodes;
            foreach (XmlNode node in nodeList)
            {
                if (node.Name == "DefaultCity")
                {
                    DefaultCity = node.InnerText;
                }
            }
            return DefaultCity;
        }

        public bool SetDefaultCity(string DefaultCity)
        {

            XmlNodeList nodeList = Configurer.SelectSingleNode("Default").ChildNodes;
            try
            {
                foreach (XmlNode node in nodeList)
                {
                    if (node.Name == "DefaultCity")
                    {
                        node.InnerText = DefaultCity;
                        // The file is written inside the loop, once for each matching node. True
                        // is returned even when no DefaultCity node exists and nothing was saved.
                        SaveConfig();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // A save error from SaveConfig ends up here and becomes false, but the node text
                // has already been changed in memory.
                MessageBox.Show(ex.Message);
                return false; 
            }

        }

        /// <summary>
        /// 保存配置文件
        /// </summary>
        /// <returns></returns>
        private bool SaveConfig()
        {
            {
                try
                {
                    // Writes the document to AppConfig.XML under XMLPath. Any exception is thrown
                    // on to the caller.
                    if (File.Exists(XMLPath ))
                    {
                        Configurer.Save(XMLPath+"\\AppConfig.XML");
                    }
                    else 
                    {
                        Configurer.Save(XMLPath + "\\AppConfig.XML");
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
}
