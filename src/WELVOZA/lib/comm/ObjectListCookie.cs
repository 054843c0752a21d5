/*
 * Stores an object in a named, persistent browser cookie as a converted string, reads it back as a
 * given type, and empties it, all through the current HttpContext, so every method needs a live
 * request. AddCookieItem writes what GetObjectListFromCookie later decodes, and both rely on
 * ObjectStrConvert for the two directions.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace WELVOZA.lib.comm
{
    public class ObjectListCookie
    {
        public ObjectListCookie()
        {
        }

        public void AddCookieItem(string CookieName, object CookieItem,int MaxCount)
        {
            HttpCookie cookie;
            if (HttpContext.Current.Request.Cookies[CookieName] != null)
            {
                cookie = HttpContext.Current.Request.Cookies[CookieName];
            }
            else
            {
                cookie = new HttpCookie (CookieName);
            }
            // The cookie value is replaced by the converted item alone; earlier contents of an
            // existing cookie are not merged in.
            string CookieItemStr = ObjectStrConvert.ObjectToBase64Str(CookieItem);
            cookie.Name = CookieName;//名字
            cookie.Value = CookieItemStr;//值
            // Setting Expires to DateTime.MaxValue makes the cookie persistent instead of ending
            // with the browser session.
            cookie.Expires = System.DateTime.MaxValue;//Cookie有效期
            // Set replaces a same-named cookie in the response collection; Add is used when the
            // request carried none.
            if (HttpContext.Current.Request.Cookies[CookieName] != null)
            {
                //更新到服务器端
                HttpContext.Current.Response.Cookies.Set(cookie);
            }
            else
            {
                //发送到客户端
                HttpContext.Current.Response.Cookies.Add(cookie);
            }
        }


        /*读取客户端Cookie列表*/

        public object GetObjectListFromCookie(string CookieName, Type	ItemObjType)
        {
            HttpCookie cookie;
            if (HttpContext.Current.Request.Cookies[CookieName] != null)
            {
                cookie = HttpContext.Current.Request.Cookies[CookieName];
                // The decoded object comes back typed as object, so the caller must cast it; null
                // is returned when the request has no such cookie.
                return ObjectStrConvert.Base64StrToObject(cookie.Value, ItemObjType);
            }
             return null;
        }

        public void ClearCookieItems(string CookieName)
        {
            if (HttpContext.Current.Request.Cookies[CookieName] != null)
            {
                HttpCookie cookie = HttpContext.Current.Request.Cookies[CookieName];
                // Only a cookie present in the request is emptied and sent back; an absent name
                // does nothing.
                cookie.Values.Clear();
                HttpContext.Current.Response.Cookies.Set(cookie);
            }
        }

    }
}
