/*
 * Compares two URIs by host and unescaped local path only, ignoring case, so scheme, port, query
 * and fragment never affect the result.
 */
namespace DravoNia.Utils.Web
{
    using System;

    public static class UriUtils
    {
        public static bool AreEqulPath(Uri expectedUri, Uri checkingUri)
        {
            return checkingUri.Host.Equals(expectedUri.Host, StringComparison.InvariantCultureIgnoreCase)
                && checkingUri.LocalPath.Equals(expectedUri.LocalPath, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
