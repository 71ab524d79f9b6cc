// Stand-in for the Http.Session.Toolkit library, which no package registry serves: only the members this program calls.

using System;
using System.Net;

namespace Http.Session.Toolkit.Helpers
{
    /// <summary>
    /// Reads parameters out of a URI's query string.
    /// </summary>
    public static class UriQueryHelper
    {
        /// <summary>
        /// Gives the unescaped value of the first query parameter whose name matches exactly;
        /// false when the URI has no such parameter.
        /// </summary>
        public static bool TryGetValue(Uri uri, string name, out string value)
        {
            value = null;
            if (uri == null || name == null) return false;

            // A relative URI (such as a Location header) has no Query property, so its text is cut by hand.
            string query = uri.IsAbsoluteUri ? uri.Query : uri.OriginalString;
            int start = query.IndexOf('?');
            if (start < 0) return false;

            query = query.Substring(start + 1);
            int fragment = query.IndexOf('#');
            if (fragment >= 0) query = query.Substring(0, fragment);

            foreach (string pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int separator = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(separator < 0 ? pair : pair.Substring(0, separator));

                if (string.Equals(key, name, StringComparison.Ordinal))
                {
                    value = separator < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(separator + 1));
                    return true;
                }
            }

            return false;
        }
    }
}
