using System;

namespace VTemplate.Engine
{
    /// <summary>
    /// TagOpenMode include Simple and Full, it define element compile method. 
    /// if element TagOpenMode is Simple, it defind the element syntax like: 
    /// [%Tagname attribute="..." attribute="..."/] 
    /// if element TagOpenMode is Full, it defind the element syntax like: 
    /// [%Tagname]...[/%Tagname]
    /// </summary>
    public enum TagOpenMode
    {
        /// <summary>
        /// A simple tag format: [%Tagname attribute="..." attribute="..."/]
        /// </summary>
        Simple,
        /// <summary>
        /// A full tag format: [%Tagname]...[/%Tagname]
        /// </summary>
        Full
    }
    /// <summary>
    /// IfConditionCompareType include Equal,LT,LTAndEqual,GT,GTAndEqual,UnEqual. it define If Element's Compare Type and the logical operator in process. 
    /// </summary>
    public enum IfConditionCompareType
    {
        /// <summary>
        /// If Element's Compare Type equal C Language "=="
        /// </summary>
        Equal,
        /// <summary>
        /// If Element's Compare Type equal C Language "<"
        /// </summary>
        LT,
        /// <summary>
        /// If Element's Compare Type equal C Language "<="
        /// </summary>
        LTAndEqual,
        /// <summary>
        /// If Element's Compare Type equal C Language ">"
        /// </summary>
        GT,
        /// <summary>
        /// If Element's Compare Type equal C Language ">="
        /// </summary>
        GTAndEqual,
        /// <summary>
        /// If Element's Compare Type equal C Language "!="
        /// </summary>
        UnEqual
    }
}
