// Stand-in for the outside HTTP helper HttpProc.WebClient, which is not to be had: the members
// GetRemoteObj calls, a multipart/form-data upload done with System.Net.
// textForm: "name=value&name=value"; fileNameAndForm: "fieldName=filePath&fieldName=filePath".
using System;
using System.IO;
using System.Net;
using System.Text;

namespace HttpProc
{
    public class WebClient
    {
        private Encoding encoding = Encoding.UTF8;

        /// <summary>
        /// 表单文本和返回内容的编码
        /// </summary>
        public Encoding Encoding
        {
            get { return encoding; }
            set { encoding = value; }
        }

        /// <summary>
        /// 请求带上的 Cookie 头
        /// </summary>
        public string Cookie { get; set; }

        /// <summary>
        /// 以 multipart/form-data 上传文本字段和文件,返回服务器的应答
        /// </summary>
        public string UploadFile(string url, string textForm, string fileNameAndForm)
        {
            string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
            MemoryStream body = new MemoryStream();
            foreach (string[] field in Pairs(textForm))
            {
                Write(body, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field[0] + "\"\r\n\r\n" + field[1] + "\r\n");
            }
            foreach (string[] file in Pairs(fileNameAndForm))
            {
                Write(body, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + file[0] + "\"; filename=\"" + Path.GetFileName(file[1])
                    + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                byte[] data = File.ReadAllBytes(file[1]);
                body.Write(data, 0, data.Length);
                Write(body, "\r\n");
            }
            Write(body, "--" + boundary + "--\r\n");

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            if (!string.IsNullOrEmpty(Cookie))
                request.Headers["Cookie"] = Cookie;
            request.ContentLength = body.Length;
            using (Stream s = request.GetRequestStream())
            {
                body.WriteTo(s);
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
            {
                return reader.ReadToEnd();
            }
        }

        private void Write(Stream s, string text)
        {
            byte[] b = encoding.GetBytes(text);
            s.Write(b, 0, b.Length);
        }

        private static string[][] Pairs(string form)
        {
            string[] items = (form ?? "").Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
            string[][] pairs = new string[items.Length][];
            for (int i = 0; i < items.Length; i++)
            {
                int eq = items[i].IndexOf('=');
                pairs[i] = eq < 0 ? new string[] { items[i], "" } : new string[] { items[i].Substring(0, eq), items[i].Substring(eq + 1) };
            }
            return pairs;
        }
    }
}
