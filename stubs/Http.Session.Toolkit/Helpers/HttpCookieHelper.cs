// Stand-in for the Http.Session.Toolkit library, which no package registry serves: only the members this program calls.

using System;
using System.Net;

namespace Http.Session.Toolkit.Helpers
{
    /// <summary>
    /// Reads cookies out of a cookie container.
    /// </summary>
    public static class HttpCookieHelper
    {
        /// <summary>
        /// Finds the cookie of the given name that the container would send to the given URI.
        /// </summary>
        public static bool TryGetValue(CookieContainer cookies, Uri uri, string name, out string value)
        {
            value = null;
            if (cookies == null || uri == null || name == null) return false;

            foreach (Cookie cookie in cookies.GetCookies(uri))
            {
                if (string.Equals(cookie.Name, name, StringComparison.Ordinal))
                {
                    value = cookie.Value;
                    return true;
                }
            }

            return false;
        }
    }
}
