using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Tests
{
    /// <summary>
    /// A browser on the test site: keeps cookies, does not follow redirects.
    /// </summary>
    public class Http
    {
        public readonly CookieContainer Cookies = new CookieContainer();
        public string Location;
        public int Status;

        public string Get(string path)
        {
            return Send(path, null);
        }

        /// <summary>
        /// Posts the form fields (name=value&amp;..., values URL-encoded by the caller) with the page's __VIEWSTATE.
        /// </summary>
        public string PostBack(string path, string fields)
        {
            Match m = Regex.Match(Get(path), "id=\"__VIEWSTATE\" value=\"([^\"]*)\"");
            return Send(path, "__VIEWSTATE=" + WebUtility.UrlEncode(m.Groups[1].Value) + "&" + fields);
        }

        public Http SignIn(string user = "admin", string pwd = "admin888")
        {
            PostBack("admin/login.aspx", "UserName=" + WebUtility.UrlEncode(user) + "&PassWord=" + WebUtility.UrlEncode(pwd));
            return this;
        }

        private string Send(string path, string form)
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(Site.Current.Url(path));
            req.CookieContainer = Cookies;
            req.AllowAutoRedirect = false;
            req.Timeout = 120000;
            if (form != null)
            {
                byte[] b = Encoding.UTF8.GetBytes(form);
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                using (Stream s = req.GetRequestStream())
                {
                    s.Write(b, 0, b.Length);
                }
            }
            HttpWebResponse resp;
            try
            {
                resp = (HttpWebResponse)req.GetResponse();
            }
            catch (WebException e)
            {
                resp = (HttpWebResponse)e.Response;
            }
            using (resp)
            {
                Status = (int)resp.StatusCode;
                Location = resp.Headers["Location"];
                return new StreamReader(resp.GetResponseStream(), Encoding.UTF8).ReadToEnd();
            }
        }
    }
}
