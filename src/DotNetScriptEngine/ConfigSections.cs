/*
 * Configuration section handlers that read XML section attributes into static collections or into
 * a preferences struct, plus the data holders they build. Each Create looks up required attributes
 * by name. A missing attribute makes the XmlAttributeCollection indexer return null, so the .Value
 * access throws.
 */
using System.Collections;
using System.Configuration;
using System.Xml;

namespace DotNetScriptEngine
{
    /// <summary>
    /// 配置节：引用的程序集
    /// </summary>
    internal class DotNetScriptAssemblySectionHandler : IConfigurationSectionHandler
    {
        /// <summary>
        /// Static, so the collection is shared by every handler instance.
        /// </summary>
        internal static ArrayList assemblies;

        /// <summary>
        /// Each new instance replaces the shared static list, which discards paths gathered by
        /// earlier instances.
        /// </summary>
        internal DotNetScriptAssemblySectionHandler()
        {
            assemblies = new ArrayList();
        }

        public object Create(object parent, object configContext, XmlNode section)
        {
            // Appends this section's path and returns the shared list, so the result holds every
            // path added since the last reset.
            assemblies.Add(section.Attributes["path"].Value);
            return assemblies;
        }
    }

    /// <summary>
    /// 配置节：脚本语言
    /// </summary>
    internal class DotNetScriptLanguageSectionHandler : IConfigurationSectionHandler
    {
        /// <summary>
        /// Static table keyed by language name and shared by all instances.
        /// </summary>
        internal static Hashtable languages;

        /// <summary>
        /// Each new instance replaces the shared static table.
        /// </summary>
        internal DotNetScriptLanguageSectionHandler()
        {
            languages = new Hashtable();
        }

        public object Create(object parent, object configContext, XmlNode section)
        {
            string languageName = section.Attributes["name"].Value;
            string assembly = section.Attributes["assembly"].Value;
            string codeProviderName = section.Attributes["codeProviderName"].Value;
            // Hashtable.Add throws ArgumentException if a section repeats a language name already
            // in the table.
            languages.Add(languageName, new DotNetLanguage(languageName, assembly, codeProviderName));
            return languages;
        }
    }

    /// <summary>
    /// 脚本语言信息
    /// </summary>
    internal class DotNetLanguage
    {
        /// <summary>
        /// Fields start as empty strings, but the constructor overwrites all three.
        /// </summary>
        internal string languageName = string.Empty;
        internal string assembly = string.Empty;
        internal string codeProviderName = string.Empty;

        internal DotNetLanguage(string languageName, string assembly, string codeProviderName)
        {
            this.languageName = languageName;
            this.assembly = assembly;
            this.codeProviderName = codeProviderName;
        }
    }

    /// <summary>
    /// 配置节：用户偏好
    /// </summary>
    internal class DotNetScriptUserPreferencesSectionHandler : IConfigurationSectionHandler
    {
        internal DotNetScriptUserPreferencesSectionHandler()
        {
        }

        public object Create(object parent, object configContext, XmlNode section)
        {
            string defaultLanguage = section.Attributes["defaultLanguage"].Value;
            string entryPoint = section.Attributes["entryPoint"].Value;
            // bool.Parse accepts "true" or "false" in any letter case and throws FormatException
            // for anything else.
            bool waitForUserAction = bool.Parse(section.Attributes["waitForUserAction"].Value);
            // The struct constructor takes waitForUserAction second, unlike the order in which the
            // attributes are read.
            return new UserPreferences(defaultLanguage, waitForUserAction, entryPoint);
        }
    }

    /// <summary>
    /// 用户偏好
    /// </summary>
    internal struct UserPreferences
    {
        /// <summary>
        /// A default-constructed UserPreferences, as Script makes, has null strings and false.
        /// </summary>
        internal string defaultLanguage;
        internal bool waitForUserAction;
        internal string entryPoint;

        internal UserPreferences(string defaultLanguage, bool waitForUserAction, string entryPoint)
        {
            this.defaultLanguage = defaultLanguage;
            this.waitForUserAction = waitForUserAction;
            this.entryPoint = entryPoint;
        }
    }
}
