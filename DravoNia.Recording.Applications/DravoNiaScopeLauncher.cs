/*
 * Finds where a companion viewer is installed by scanning the machine-wide uninstall entries in
 * the registry, then starts its launcher program with the given files. If no matching entry is
 * found, it opens the web page from the settings instead. Start failures are logged and not
 * rethrown, so callers get no signal that launching failed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using log4net;
using Microsoft.Win32;
using DravoNia.Utils.Desktop;

namespace DravoNia.Recording.Applications
{
	public static class DravoNiaScopeLauncher
	{
		static string FindInstallDirectory()
		{
			// A 64-bit process reads the Wow6432Node branch, where 32-bit installations register
			// their uninstall entries.
			var registryPath = (ProcessProcessorArchitecture.Current == DravoNia.Utils.Desktop.ProcessorArchitecture.X64)
				? @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall"
				: @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

			using (var key = Registry.LocalMachine.OpenSubKey(registryPath))
			{
				if (key == null)
				{
					return null;
				}

				// An entry matches only when both its display name and its publisher equal the
				// fixed strings exactly. The first match's InstallLocation is returned, or null
				// when nothing matches or the value is missing.
				var installDir = key.GetSubKeyNames()
					.Where(subKeyName =>
					{
						using (var subkey = key.OpenSubKey(subKeyName))
						{
							if (subkey == null)
							{
								return false;
							}
							return ((string)subkey.GetValue("DisplayName") == "DravoNiaScope 2"
									   && (string)subkey.GetValue("Publisher") == "DravoNia inc");
						}
					})
					.Select(subKeyName =>
					{
						using (var subkey = key.OpenSubKey(subKeyName))
						{
							if (subkey == null)
							{
								throw new NullReferenceException();
							}
							return (string)subkey.GetValue("InstallLocation");
						}

					})
					.FirstOrDefault();
				return installDir;
			}
		}

		public static void Launch(params string[] filePaths)
		{
			var installDir = FindInstallDirectory();
			// Null covers a missing uninstall key, no matching entry, and a match without an
			// install location.
			if (installDir == null)
			{
				ShowDravoNiaScopeWebPage();
				return;
			}

			var log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
			try
			{
				string path = Path.Combine(installDir, "DravoNiaScopeLauncher.exe");

				if (filePaths.Length > 0)
				{
					// Each path is wrapped in double quotes and joined by single spaces, so paths
					// with spaces stay whole: for a b.avi and c.avi the arguments become "a b.avi"
					// "c.avi".
					var sb = new StringBuilder();
					foreach (var filePath in filePaths)
					{
						if (sb.Length > 0)
						{
							sb.Append(" ");
						}

						sb.AppendFormat("\"{0}\"", filePath);
					}
					// The Process object is disposed right away; the started program keeps running
					// and nothing waits for it.
					using (var process = Process.Start(path, sb.ToString()))
					{
					}
				}
				else
				{
					using (var process = Process.Start(path))
					{
					}
				}
			}
			catch (System.ComponentModel.Win32Exception e)
			{
				log.Error(e);
			}
			catch (InvalidOperationException e)
			{
				log.Error(e);
			}
		}

		static void ShowDravoNiaScopeWebPage()
		{
			var log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
			try
			{
				// The settings URL is passed to Process.Start so the shell opens it with the
				// default handler.
				using (var process = Process.Start(Properties.Settings.Default.DravoNiaScopeURL))
				{
				}
			}
			catch (System.ComponentModel.Win32Exception e)
			{
				log.Error(e);
			}
			catch (InvalidOperationException e)
			{
				log.Error(e);
			}
		}
	}
}
