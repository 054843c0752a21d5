/*
 * Holds a script's source text, its run settings (entry method name and whether to wait for user
 * input) and a list of extra assembly references. After the config-loading step, the constructor
 * fixes the entry point to "Main" and waiting to false, overriding anything that step might set.
 */
using System;
using System.Collections;

namespace DotNetScriptEngine
{
    /// <summary>
    /// 脚本信息
    /// </summary>
    internal class Script : ATrace
    {
        private ArrayList references;
        private UserPreferences userPreferences;
        private string sourceCode = "";

        internal Script(string sourceFromFile)
        {
            sourceCode = sourceFromFile;
            try
            {
                references = new ArrayList();
                userPreferences = new UserPreferences();
                LoadDefaultSettingsFromConfig();
            }
            catch (Exception ex)
            {
                // A setup failure is rethrown wrapped, so it propagates out of AssemblyGenerator's
                // constructor into Engine's catch blocks.
                throw new Exception("Error: An exception occurred while loading xml config file data", ex);
            }
            userPreferences.entryPoint = "Main";
            userPreferences.waitForUserAction = false;
        }

        private void LoadDefaultSettingsFromConfig()
        {
        }

        internal string SourceCode
        {
            get { return sourceCode; }
        }

        internal string EntryPoint
        {
            get { return userPreferences.entryPoint; }
        }

        internal bool WaitForUserAction
        {
            get { return userPreferences.waitForUserAction; }
        }

        internal ArrayList References
        {
            get { return references; }
        }
    }
}
