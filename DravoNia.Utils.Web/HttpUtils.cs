/*
 * Helpers that map a file name to a MIME type through the Windows registry, and fetch a URI with a
 * blocking GET whose body is read as UTF-8 text or parsed as XML. Each fetch disposes the
 * response, stream and reader through nested using blocks.
 */
namespace DravoNia.Utils.Web
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using Microsoft.Win32;
    using System.Xml.Linq;

    public static class HttpUtils
    {
        public static string GetContentTypeForFileName(string fileName)
        {
            // Path.GetExtension keeps the leading dot, so "Report.PDF" looks up ".pdf" under
            // HKEY_CLASSES_ROOT; null comes back if the key or its Content Type value is absent.
            var extension = Path.GetExtension(fileName).ToLower();
            using (var registryKey = Registry.ClassesRoot.OpenSubKey(extension))
            {
                if (registryKey != null && registryKey.GetValue("Content Type") != null)
                {
                    return registryKey.GetValue("Content Type").ToString();
                }
            }
            return null;
        }

        public static string Get(string uri, CultureInfo cultureInfo)
        {
            var request = (HttpWebRequest)WebRequest.Create(uri);
            // Specify GET-request
            request.Method = "GET";
            // Specify infinite timeout
            request.Timeout = -1;
            // The culture's IETF tag, e.g. en-US, becomes Accept-Language; the body is decoded as
            // UTF-8 whatever charset the response declares.
            request.Headers.Add(HttpRequestHeader.AcceptLanguage, cultureInfo.IetfLanguageTag);
            using (var response = request.GetResponse())
            {
                using (var stream = response.GetResponseStream())
                {
                    if (stream == null)
                    {
                        // A missing response stream is raised as a WebException with no message.
                        throw new WebException();
                    }
                    using (var sr = new StreamReader(stream, System.Text.Encoding.UTF8))
                    {
                        return sr.ReadToEnd();
                    }
                }
            }
        }

        public static XElement GetXml(string url)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            // Specify GET-request
            request.Method = "GET";
            using (var response = request.GetResponse())
            {
                using (var stream = response.GetResponseStream())
                {
                    using (var sr = new StreamReader(stream, System.Text.Encoding.UTF8))
                    {
                        // Unlike Get, no Accept-Language header or timeout is set here, so the
                        // default timeout applies; malformed XML throws from XElement.Load.
                        return XElement.Load(sr);
                    }
                }
            }
        }

    }
}
