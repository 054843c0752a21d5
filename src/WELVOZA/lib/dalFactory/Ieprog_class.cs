namespace WELVOZA.lib.dalFactory
{
    /// <summary>
    /// 拖放程序
    /// </summary>
    public interface Ieprog_class
    {
    }
}
