/*
 * Splits the comma-separated ignore list from the application settings into process names and
 * tells whether a given name is in it. The setting is parsed again on every call.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using Microsoft.VisualBasic.FileIO;

namespace DravoNia.Recording.Applications
{
	public static class IgnoreTargetList
	{
		public static string[] Enumerate()
		{
			if (string.IsNullOrEmpty(Properties.Settings.Default.IgnoreList))
			{
				return new string[] { };
			}
			using (var reader = new StringReader(Properties.Settings.Default.IgnoreList))
			using (var parser = new TextFieldParser(reader))
			{
				parser.Delimiters = new[] { "," };
				// Only the first line of the setting is parsed; a null result when there is no
				// record becomes an empty array.
				var fields = parser.ReadFields();
				return fields ?? new string[] { };
			}
		}

		public static bool Contains(string processName)
		{
			var list = Enumerate();
			// Matching ignores case under the current culture; an empty list always gives false.
			if (list.Any(val => string.Equals(processName, val, StringComparison.CurrentCultureIgnoreCase)))
			{
				return true;
			}
			return false;
		}

	}
}
