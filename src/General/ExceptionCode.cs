namespace General
{
    /// <summary>
    /// 异常码
    /// </summary>
    public enum ExceptionCode
    {
        /// <summary>
        /// 无
        /// </summary>
        UnKownCode = 0,
        #region 按异常类型各自编码
        #region Database Exceptions
        /// <summary>
        /// 数据库连接失败
        /// </summary>
        DbConnectFail = 1000,
        /// <summary>
        /// 数据库关闭失败
        /// </summary>
        DbCloseFail = 1002,
        /// <summary>
        /// 数据库查询失败
        /// </summary>
        DbQueryFail = 1003,
        /// <summary>
        /// 数据库执行失败
        /// </summary>
        DbExcuteFail = 1004,
        /// <summary>
        /// 数据库更新操作生成语句失败
        /// </summary>
        DbMakeInsertTextFail = 1005,
        #endregion

        #region File Opration Exceptions
        /// <summary>
        /// 文件读取失败
        /// </summary>
        FileReadFail = 1100,
        /// <summary>
        /// 文件写入失败
        /// </summary>
        FileWriteFail = 1101,
        #endregion

        #region UserSubsystem Exceptions
        #region About Certification
        /// <summary>
        /// 无证件类型
        /// </summary>
        NoCertificateType = 10000,
        #endregion
        #region About Employment
        /// <summary>
        /// 无个人从业类型
        /// </summary>
        NoEmployment = 10001,
        #endregion
        #region About Fan
        /// <summary>
        /// 无粉丝信息
        /// </summary>
        NoFan = 10002,
        #endregion
        #region About Subscribe
        /// <summary>
        /// 无订阅类型
        /// </summary>
        NoSubscribeType = 10003,
        /// <summary>
        /// 更新订阅失败
        /// </summary>
        UpdateSubscribeFail = 10004,
        #endregion
        #region About User
        /// <summary>
        /// 被验证用户信箱/手机不正确
        /// </summary>
        InvalidUserCheckNum = 10005,
        #endregion
        /// <summary>
        /// 无企业类型
        /// </summary>
        NoEnterPriseType = 10006,

        #endregion
        #endregion
    }
}
