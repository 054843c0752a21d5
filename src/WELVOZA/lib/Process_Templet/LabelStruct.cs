using System;

namespace WELVOZA.lib.Process_Templet
{
    /// <summary>
    /// 模板类型
    /// </summary>
    public enum TempType
    {
        /// <summary>
        /// /0
        /// </summary>
        Index = 0,
        /// <summary>
        /// /1
        /// </summary>
        Class = 1,
        /// <summary>
        /// /2
        /// </summary>
        News = 2,
        /// <summary>
        /// /3
        /// </summary>
        Special = 3,
        /// <summary>
        /// /4
        /// </summary>
        ChIndex = 4,
        /// <summary>
        /// /5
        /// </summary>
        ChClass = 5,
        /// <summary>
        /// /6
        /// </summary>
        ChNews = 6,
        /// <summary>
        /// /7
        /// </summary>
        Chspecial = 7
    }

    /// <summary>
    /// 标签类型
    /// </summary>
    public enum LabelType
    {
        /// <summary>
        /// /0
        /// </summary>
        Free = 0,
        /// <summary>
        /// /1
        /// </summary>
        Custom = 1,
        /// <summary>
        /// /2
        /// </summary>
        Class = 2,
        /// <summary>
        /// /3
        /// </summary>
        Channel = 3
    }

    /// <summary>
    /// 标签参数
    /// </summary>
    public struct LabelParameter
    {
        /// <summary>
        ///  参数名
        /// </summary>
        public string LPName;
        /// <summary>
        /// 参数值
        /// </summary>
        public string LPValue;
    }


}
