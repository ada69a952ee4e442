/*
 * Tells whether a process name appears in the comma-separated force-window-mode list kept in the
 * application settings. The setting is parsed again on every call, so changes to it take effect at
 * the next check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using Microsoft.VisualBasic.FileIO;

namespace DravoNia.Recording.Applications
{
	public static class ForceWindowModeTargetList
	{
		private static IEnumerable<string> Enumerate()
		{
			// A null or empty setting yields an empty list, so Contains returns false.
			if (string.IsNullOrEmpty(Properties.Settings.Default.ForceWindowModeList))
			{
				return new string[] { };
			}
			using (var reader = new StringReader(Properties.Settings.Default.ForceWindowModeList))
			using (var parser = new TextFieldParser(reader))
			{
				parser.Delimiters = new[] { "," };
				// ReadFields reads a single record, so only the first line of the setting is split
				// into names; it returns null when there is nothing to read.
				var fields = parser.ReadFields();
				return fields ?? (new string[] { }) as IEnumerable<string>;
			}
		}

		public static bool Contains(string processName)
		{
			var list = Enumerate();
			// Matching ignores case under the current culture, so Game.exe matches game.exe.
			if (list.Any(val => string.Equals(processName, val, StringComparison.CurrentCultureIgnoreCase)))
			{
				return true;
			}
			return false;
		}

	}
}
