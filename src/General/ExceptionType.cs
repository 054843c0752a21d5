namespace General
{
    /// <summary>
    /// 异常类型
    /// </summary>
    public enum ExceptionType
    {
        /// <summary>
        /// 无异常类型
        /// </summary>
        UnKownType = 0,
        /// <summary>
        /// 数据库异常
        /// </summary>
        DbException = 1,
        /// <summary>
        /// 文件操作异常
        /// </summary>
        FileException = 2,
        /// <summary>
        /// 用户子系统异常
        /// </summary>
        UserSubSystemException = 1000
    }
}
