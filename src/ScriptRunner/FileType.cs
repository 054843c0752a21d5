namespace ScriptRunner
{
    internal struct FileType //文件类型结构
    {
        public CommandList Commands;   //文件类型对应的命令列表集合
        public string Extension;    //文件扩展名
        public string ProperName, FullName; //文件类型说明及对应在注册表中的名称
        public string ContentType;  //文件类型Mime类型
        public string IconPath; //图标程序名
        public short IconIndex; //图标程序中的索引号
    }
}
