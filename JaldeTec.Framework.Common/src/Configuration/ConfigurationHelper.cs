/*
 * Reads an appSettings value by key. By default the value is treated as a file name under the
 * folder named by the XmlsPath setting.
 */
using System.Configuration;
using System.IO;

namespace JaldeTec.Framework.Common.Configuration
{
    public class ConfigurationHelper
    {
        public static string GetFileNameValueByKey(string key)
        {
            return GetFileNameValueByKey(key, true);
        }

        public static string GetFileNameValueByKey(string key, bool useXmlPath)
        {
            if (useXmlPath)
            {
                // Path.Combine throws ArgumentNullException if either setting is missing, and
                // returns the key's value alone when that value is already a rooted path.
                return Path.Combine(ConfigurationManager.AppSettings["XmlsPath"],
                                    ConfigurationManager.AppSettings[key]);
            }

            return ConfigurationManager.AppSettings[key];
        }
    }
}
