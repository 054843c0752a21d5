/*
 * Reads site settings from an XML config file under the application root, loading the file afresh
 * on every call. One method returns the inner XML of the first element with a given tag, another
 * returns the child nodes of the settings element, and a third builds HTML links from the
 * settings_group element. getConfigParamvalue ignores its argument and always returns an empty
 * string.
 */
using System.Xml;
using System.Web;
using System.Xml.Serialization;
namespace WELVOZA.lib.model
{
    public class BaseConfig
    {
        public BaseConfig()
        {
        }

        public static string getConfigParamvalue(string Item)
        {
            return string.Empty;
        }
        internal static string GetConfigValue(string Target)
        {
            string xmlPath = HttpRuntime.AppDomainAppPath + "xml/sys/yiwangcms.config";
            return BaseConfig.GetConfigValue(Target, xmlPath);
        }

        internal static string GetConfigValue(string Target, string XmlPath)
        {
            XmlDocument doc = new XmlDocument();
            // With XmlResolver set to null, the document does not fetch external resources such as
            // DTDs or entities while loading.
            doc.XmlResolver = null;
            doc.Load(XmlPath);
            // Only the first matching element's inner XML is returned; later duplicates are
            // ignored.
            XmlNodeList nodes = doc.DocumentElement.GetElementsByTagName(Target);
            return nodes[0].InnerXml;
        }

        public static XmlNodeList Get_sys_settings_xml()
        {
            string xmlPath = System.Web.HttpRuntime.AppDomainAppPath + "xml/sys/yiwangcms.config";
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(xmlPath);

            XmlNode Node = doc.DocumentElement.SelectSingleNode("settings");
            return Node.ChildNodes;

        }
        /// <summary>
        /// 设置分类
        /// </summary>
        /// <returns></returns>
        public static string Get_settings_group_str()
        {
            string xmlPath = System.Web.HttpRuntime.AppDomainAppPath + "xml/sys/yiwangcms.config";
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(xmlPath);

            XmlNode Node = doc.DocumentElement.SelectSingleNode("settings_group");
            XmlNodeList NodeList = Node.ChildNodes;

            string s = "";
            // For each group, the first child's text becomes the g query value and the second
            // child's text becomes the link text. Each link is followed by a separator, so two
            // groups give "link1&nbsp;|&nbsp;link2&nbsp;|&nbsp;", including a trailing separator.
            for (int i = 0; i < NodeList.Count; i++)
            {
                s = s + "<a href='Gsets.aspx?g=" + NodeList[i].ChildNodes[0].InnerXml + "'>" + NodeList[i].ChildNodes[1].InnerXml + "</a>&nbsp;|&nbsp;";
            }
            return s;

        }
    }
}
