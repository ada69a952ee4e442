/*
 * Builds an UpdateNews from an element that has a child shaped like <update
 * current_version="..."><dlink><english>link</english></dlink></update>. Each name is matched
 * case-insensitively and the first match at each level wins. A missing element or attribute, a
 * version that does not parse, or an empty link makes TryPerse return false with a null result.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace DravoNia.Recording.Applications
{
	public static class UpdateNewsPerser
	{
		private static bool AreEqualXName(XName xName, string str)
		{
			// XName.ToString puts a namespace in front as {ns}name, so an element in a namespace
			// never matches a bare name such as "update".
			return string.Equals(xName.ToString(), str, StringComparison.InvariantCultureIgnoreCase);
		}

		private static bool TryPerseVersion(string str, out Version version)
		{
			try
			{
				// Version needs two to four numeric parts, so a string like "2" or "2.x" throws
				// here and TryPerse reports false.
				version = new Version(str);
				return true;
			}
			catch (Exception)
			{
				version = null;
				return false;
			}
		}

		public static bool TryPerse(XElement xElement, out UpdateNews updateNews)
		{
			var childXUpdateElement = (from entry in xElement.Elements()
				where AreEqualXName(entry.Name, "update")
				select entry).FirstOrDefault();

			if (childXUpdateElement == null)
			{
				updateNews = null;
				return false;
			}

			var versionString = (from entry in childXUpdateElement.Attributes()
				where AreEqualXName(entry.Name, "current_version")
				select entry.Value)
				.FirstOrDefault();

			if (versionString == null)
			{
				updateNews = null;
				return false;
			}

			Version version;

			if (!TryPerseVersion(versionString, out version))
			{
				updateNews = null;
				return false;
			}

			var childXDlinkElement = (from entry in childXUpdateElement.Elements()
				where AreEqualXName(entry.Name, "dlink")
				select entry).FirstOrDefault();

			if (childXDlinkElement == null)
			{
				updateNews = null;
				return false;
			}

			var downloadLink = (from entry in childXDlinkElement.Elements()
				where AreEqualXName(entry.Name, "english")
				select entry.Value)
				.FirstOrDefault();

			if (string.IsNullOrEmpty(downloadLink))
			{
				updateNews = null;
				return false;
			}

			updateNews = new UpdateNews(version, downloadLink);
			return true;
		}
	}
}
