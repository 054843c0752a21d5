using System.IO;
using System.Web;
using System.Web.SessionState;

namespace Tests
{
    /// <summary>
    /// A request context (inside the site's domain) for the classes that read HttpContext.Current:
    /// the query string holds the request's fields; the session holds the signed-in admin.
    /// </summary>
    public static class Web
    {
        /// <summary>
        /// Sets HttpContext.Current; returns the writer that receives the response.
        /// </summary>
        public static StringWriter Request(string query = "", string admin = "admin")
        {
            new WELVOZA.lib.dalFactoryData.DbBase();
            StringWriter w = new StringWriter();
            HttpContext c = new HttpContext(new HttpRequest("x.aspx", "http://127.0.0.1/x.aspx", query), new HttpResponse(w));
            SessionStateUtility.AddHttpSessionStateToContext(c, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            if (admin != null)
            {
                c.Session[WELVOZA.lib.comm.Current.SessionKey] = admin;
            }
            HttpContext.Current = c;
            return w;
        }
    }
}
