namespace WELVOZA.lib.dalFactory
{
    /// <summary>
    /// web part 个性化数据存取
    /// </summary>
    public interface Iwebparts_data
    {
        byte[] get_webparts_data(string path_var);
        void write_webparts_data(string path_var, byte[] data);
    }
}
