/*
 * Downloads a URL with WebClient and writes the bytes to a local file, returning a bool for
 * success.
 */
using System.Net;
using System.Web;
using System.IO;
namespace FenleFen
{
    /// <summary>
    /// 从城市信息工程师下载最新城市列表
    /// </summary>
    class DownloadCityList
    {
        public bool download(string url,string StorePath,string FileName)
        {

            try
            {
                using (WebClient client = new WebClient())
                {
                    client.BaseAddress = url;
                    byte[] data = client.DownloadData(client.BaseAddress);
                    // StorePath and FileName are joined with no separator, and FileMode.Create
                    // replaces any existing file. Only a WebException turns into false; file
                    // errors pass to the caller.
                    using (FileStream fileStream = new FileStream(StorePath + FileName, FileMode.Create, FileAccess.Write))
                    {
                        fileStream.Write(data, 0, data.Length);
                    }
                }
                return true;
            }
            catch (WebException)
            {
                return false;
            }
        }
    }
}
