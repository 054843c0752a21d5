using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace WELVOZA.lib.comm
{
    /// <summary>
    /// 输入字符串处理
    /// </summary>
    public static class Input
    {
        /// <summary>
        /// 32 位小写 MD5
        /// </summary>
        public static string MD5(string str)
        {
            byte[] b = new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(str ?? ""));
            StringBuilder sb = new StringBuilder();
            foreach (byte x in b)
            {
                sb.Append(x.ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 截取前 len 个字符
        /// </summary>
        public static string GetSubString(string str, int len)
        {
            if (str == null || str.Length <= len)
            {
                return str;
            }
            return str.Substring(0, len);
        }

        public static bool IsInteger(string str)
        {
            return Regex.IsMatch(str, @"^-?\d+$");
        }

        /// <summary>
        /// 去除 html 标记
        /// </summary>
        public static string LostHTML(string str)
        {
            return Regex.Replace(str, @"<[^>]*>", "");
        }
    }

    public static class RandomStr
    {
        private static System.Random rnd = new System.Random();

        /// <summary>
        /// length 位随机数字, withLetters 为 true 时含字母
        /// </summary>
        public static string CreateRadNum(int length, bool withLetters)
        {
            string chars = withLetters ? "0123456789abcdefghijklmnopqrstuvwxyz" : "0123456789";
            StringBuilder sb = new StringBuilder();
            lock (rnd)
            {
                for (int i = 0; i < length; i++)
                {
                    sb.Append(chars[rnd.Next(chars.Length)]);
                }
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// 防注入: 地址参数含 sql 语句时终止请求
    /// </summary>
    public static class stop_inject
    {
        public static void stop_inject_a()
        {
            System.Web.HttpContext c = System.Web.HttpContext.Current;
            foreach (string k in c.Request.QueryString)
            {
                if (Regex.IsMatch(c.Request.QueryString[k] ?? "", @"'|;|--|\b(exec|insert|select|delete|update|drop|declare|truncate)\b\s", RegexOptions.IgnoreCase))
                {
                    c.Response.Write("参数不合法");
                    c.Response.End();
                }
            }
        }
    }

    /// <summary>
    /// 对象与 base64 字符串互转 (xml 序列化)
    /// </summary>
    public static class ObjectStrConvert
    {
        public static string ObjectToBase64Str(object obj)
        {
            System.IO.MemoryStream s = (System.IO.MemoryStream)General.CSerialization.SerializeXml(obj);
            return System.Convert.ToBase64String(s.ToArray());
        }

        /// <summary>
        /// 空字符串(已清空的 cookie)为 null
        /// </summary>
        public static object Base64StrToObject(string str, System.Type type)
        {
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }
            return General.CSerialization.DeserializeXml(new System.IO.MemoryStream(System.Convert.FromBase64String(str)), type);
        }
    }
}
