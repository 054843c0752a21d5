namespace VTemplate.Engine
{
    /// <summary>
    /// 用户自定义函数
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public delegate object UserDefinedFunction(object[] args);

    /// <summary>
    /// 变量函数
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public delegate object VariableFunction(object args);
}
