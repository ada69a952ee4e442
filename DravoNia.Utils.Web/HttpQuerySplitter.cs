/*
 * Splits a query string into name/value pairs on '&' and '=', optionally skipping the first
 * startIndex characters before splitting.
 */
namespace DravoNia.Utils.Web
{
    using System;
    using System.Collections.Specialized;

    public static class HttpQuerySplitter
    {
        public static NameValueCollection Split(string query)
        {
            return Split(query, 0);
        }

        public static NameValueCollection Split(string query, int startIndex)
        {
            var r = new NameValueCollection();
            // An empty collection comes back for null or empty input or when startIndex is at or
            // past the end, e.g. length 3 with startIndex 3.
            if (string.IsNullOrEmpty(query) || query.Length < startIndex + 1)
            {
                return r;
            }

            var q = query.Substring(startIndex);
            var amp = q.Split(new[] { '&' });
            foreach (var a in amp)
            {
                var eq = a.Split(new[] { '=' });
                // Pieces without exactly one '=' are dropped, such as "a" or "a=b=c"; values stay
                // URL-encoded, and Add keeps every value of a repeated name.
                if (eq.Length != 2)
                {
                    continue;
                }
                r.Add(eq[0], eq[1]);
            }
            return r;
        }
    }
}
