// Stand-in for BestHTTP's BestHTTP.Cookies.Cookie and CookieJar: name=value cookies kept in memory and sent with every HTTPRequest.
using System.Collections.Generic;

namespace BestHTTP.Cookies
{
    public class Cookie
    {
        public string Name { get; private set; }

        public string Value { get; private set; }

        public Cookie(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }

    public static class CookieJar
    {
        private static readonly List<Cookie> cookies = new List<Cookie>();

        /// <summary>
        /// A cookie of the same name is replaced.
        /// </summary>
        public static void Set(Cookie cookie)
        {
            lock (cookies)
            {
                cookies.RemoveAll(c => c.Name == cookie.Name);
                cookies.Add(cookie);
            }
        }

        internal static string HeaderValue()
        {
            lock (cookies)
            {
                List<string> pairs = new List<string>();
                foreach (Cookie c in cookies)
                {
                    pairs.Add(c.Name + "=" + c.Value);
                }
                return string.Join("; ", pairs);
            }
        }
    }
}
