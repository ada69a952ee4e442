// Small replacement for the Windows API Code Pack dialogs, which no package registry serves: the
// folder picker the recorder app calls, handing on to WinForms' FolderBrowserDialog.
using System;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
	public enum CommonFileDialogResult
	{
		None,
		Ok,
		Cancel
	}

	public static class CommonFileDialog
	{
		/// <summary>
		/// Windows Vista or later.
		/// </summary>
		public static bool IsPlatformSupported
		{
			get { return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6; }
		}
	}

	/// <summary>
	/// Picks a folder; only IsFolderPicker = true is served.
	/// </summary>
	public class CommonOpenFileDialog : IDisposable
	{
		private readonly FolderBrowserDialog _dialog = new FolderBrowserDialog();

		public string InitialDirectory { get; set; }
		public bool EnsureReadOnly { get; set; }
		public bool IsFolderPicker { get; set; }
		public bool AllowNonFileSystemItems { get; set; }

		public string FileName
		{
			get { return _dialog.SelectedPath; }
		}

		public CommonFileDialogResult ShowDialog()
		{
			if (!IsFolderPicker)
				throw new NotSupportedException("Only the folder picker is replaced.");
			_dialog.SelectedPath = InitialDirectory;
			_dialog.ShowNewFolderButton = !EnsureReadOnly;
			return _dialog.ShowDialog() == DialogResult.OK ? CommonFileDialogResult.Ok : CommonFileDialogResult.Cancel;
		}

		public void Dispose()
		{
			_dialog.Dispose();
			GC.SuppressFinalize(this);
		}
	}
}
