using System.Collections;
using Microsoft.Win32;

namespace ScriptRunner
{
    internal class FileAssociation //文件关联：写入注册表 HKEY_CURRENT_USER\Software\Classes
    {
        private const string ClassesKey = @"Software\Classes\";
        private FileType fileType;

        public FileAssociation()
        {
            fileType.Commands.Captions = new ArrayList();
            fileType.Commands.Commands = new ArrayList();
        }

        public string Extension { get { return fileType.Extension; } set { fileType.Extension = value; } }
        public string ContentType { get { return fileType.ContentType; } set { fileType.ContentType = value; } }
        public string FullName { get { return fileType.FullName; } set { fileType.FullName = value; } }
        public string ProperName { get { return fileType.ProperName; } set { fileType.ProperName = value; } }
        public string IconPath { get { return fileType.IconPath; } set { fileType.IconPath = value; } }
        public short IconIndex { get { return fileType.IconIndex; } set { fileType.IconIndex = value; } }

        public void AddCommand(string caption, string command) //添加命令：标题及执行的程序
        {
            fileType.Commands.Captions.Add(caption);
            fileType.Commands.Commands.Add(command);
        }

        public void Create() //.扩展名 -> 类型名称；类型名称下写说明、图标及 shell 命令
        {
            using (RegistryKey ext = Registry.CurrentUser.CreateSubKey(ClassesKey + "." + fileType.Extension))
            {
                ext.SetValue("", fileType.FullName);
                ext.SetValue("Content Type", fileType.ContentType);
            }
            using (RegistryKey type = Registry.CurrentUser.CreateSubKey(ClassesKey + fileType.FullName))
            {
                type.SetValue("", fileType.ProperName);
                using (RegistryKey icon = type.CreateSubKey("DefaultIcon"))
                    icon.SetValue("", fileType.IconPath + "," + fileType.IconIndex);
                for (int i = 0; i < fileType.Commands.Captions.Count; i++)
                    using (RegistryKey command = type.CreateSubKey(@"shell\" + fileType.Commands.Captions[i] + @"\command"))
                        command.SetValue("", fileType.Commands.Commands[i]);
            }
        }

        public void Remove()
        {
            Registry.CurrentUser.DeleteSubKeyTree(ClassesKey + "." + fileType.Extension, false);
            Registry.CurrentUser.DeleteSubKeyTree(ClassesKey + fileType.FullName, false);
        }
    }
}
