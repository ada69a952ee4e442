/*
 * Holds a parsed update announcement, made of its version and download link, and tells whether
 * that version is newer than a given one.
 */
using System;

namespace DravoNia.Recording.Applications
{
	public class UpdateNews
	{
		private readonly Version _appVersion;
		private readonly string _downloadLink;

		public UpdateNews(Version appVersion, string downloadLink)
		{
			_appVersion = appVersion;
			_downloadLink = downloadLink;
		}

		public Version AppVersion
		{
			get { return _appVersion; }
		}

		public string DownloadLink
		{
			get { return _downloadLink; }
		}

		/// <summary>
		/// Example: current 1.2 against an AppVersion of 1.3 gives true, while 1.3 against 1.3
		/// gives false.
		/// </summary>
		public bool IsNewUpdateAvailable(Version currentVersion)
		{
			// CompareToは、現在バージョンより最新バージョンが大きいかどうか調べる（1, 0, -1）を返す
			return (currentVersion.CompareTo(AppVersion) < 0);
		}
	}
}
