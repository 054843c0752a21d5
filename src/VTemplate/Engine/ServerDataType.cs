/*
 * Enumerates the sources a server data variable can read, such as request collections, session,
 * cache, environment and app settings. Unknown is the default zero value.
 */
using System;

namespace VTemplate.Engine
{
    /// <summary>
    /// Server Data Variable Element.
    /// </summary>
    public enum ServerDataType
    {
        Unknown,
        Time,
        Random,
        Application,
        Session,
        Cache,
        QueryString,
        Form,
        Cookie,
        ServerVariables,
        RequestParams,
        Request,
        Environment,
        AppSetting
    }
}
