/*
 * Keeps an observable, newest-first list of the .avi files in one folder (not its subfolders) and
 * tracks changes through a FileSystemWatcher. Watcher events arrive on background threads and are
 * re-posted to the dispatcher captured at construction, so the list changes only on that thread;
 * the constructor must therefore run on the thread that owns the bound UI. Entries are found by
 * building a new FileListItem for a path and using IndexOf. TickRecording and the RecordingStopped
 * notification refresh the entry currently being recorded.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using DravoNia.Recording.Facades;
using log4net;

namespace DravoNia.Recording.Applications
{
	public class FolderWatcher : IDisposable
	{
		private readonly ILog _log;
		private readonly IRecordingStatusNotification _recordingStatusNotification;
		private readonly Dispatcher _dispacher;
		private readonly FileSystemWatcher _watcher;
		/// <summary>
		/// Cached entry of the file being recorded; reset by Refresh and by RecordingStopped.
		/// </summary>
		private FileListItem _recordingItem;

		public FolderWatcher(string folderPath, IRecordingStatusNotification recordingStatusNotification)
		{
			_log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
			_recordingStatusNotification = recordingStatusNotification;
			_dispacher = Dispatcher.CurrentDispatcher;
			_watcher = new FileSystemWatcher(folderPath)
			{
				IncludeSubdirectories = false
			};
			_watcher.Deleted += _watcher_Deleted;
			_watcher.Created += _watcher_Created;
			_watcher.Changed += _watcher_Changed;
			_watcher.Renamed += _watcher_Renamed;

			_recordingStatusNotification.RecordingStopped += _recordingStatusNotification_RecordingStopped;

			// The list is filled before events are enabled, so no event is handled against a list
			// that is still empty.
			Files = new ObservableCollection<FileListItem>();
			Refresh();
			_watcher.EnableRaisingEvents = true;
		}

		private void _recordingStatusNotification_RecordingStopped(object sender, EventArgs e)
		{
			if (_recordingItem != null)
			{
				_recordingItem.Update();
			}

			_recordingItem = null;
		}

		public ObservableCollection<FileListItem> Files { get; private set; }

		static bool IsWatchTarget(string path)
		{
			// The extension is compared without regard to case: clip.AVI matches, clip.avi.tmp
			// does not.
			return ".avi".Equals(Path.GetExtension(path), StringComparison.InvariantCultureIgnoreCase);
		}


		public void ChangeTargetFolder(string folderPath)
		{
			// The paths are compared without regard to case, so C:\Videos and c:\videos count as
			// the same folder and nothing is reloaded.
			if (string.Compare(_watcher.Path, folderPath, StringComparison.OrdinalIgnoreCase) == 0)
			{
				return;
			}

			// Events are paused while the path changes and the list reloads, so events from the
			// old folder are not applied to the new list.
			_watcher.EnableRaisingEvents = false;
			_watcher.Path = folderPath;
			Refresh();
			_watcher.EnableRaisingEvents = true;
		}

		public void Refresh()
		{
			// The cached entry belongs to the list being cleared, so it is dropped and found again
			// on the next tick.
			_recordingItem = null;
			Files.Clear();

			try
			{
				var directoryInfo = new DirectoryInfo(_watcher.Path);

				// Sorted by last write time, newest first; events that add files insert at index 0
				// to keep that order.
				var files = directoryInfo.GetFiles()
					.Where(f => IsWatchTarget(f.FullName))
					.OrderByDescending(f => f.LastWriteTime)
					.Select(f => new FileListItem(f.FullName, _recordingStatusNotification));

				foreach (var fileListItem in files)
				{
					Files.Add(fileListItem);
				}

			}
			catch (Exception e)
			{

				this._log.Error(e);
			}
		}

		private void _watcher_Renamed(object sender, RenamedEventArgs e)
		{
			// On a watcher thread, the call is queued to the dispatcher and re-enters this handler
			// on the UI thread.
			if (!_dispacher.CheckAccess())
			{
				_dispacher.BeginInvoke(new RenamedEventHandler(_watcher_Renamed), sender, e);
				return;
			}

			this._log.DebugFormat("Renamed {0} → {1}", e.OldFullPath, e.FullPath);

			int findFileItemIndex = Files.IndexOf(new FileListItem(e.OldFullPath, _recordingStatusNotification));

			// When the old name is not listed but the new name is an .avi file, such as a temp
			// file renamed to x.avi, it is added at the top.
			if (findFileItemIndex < 0)
			{
				if (IsWatchTarget(e.FullPath))
				{
					Files.Insert(0, new FileListItem(e.FullPath, _recordingStatusNotification));
				}
				return;
			}

			if (IsWatchTarget(e.FullPath))
			{
				Files[findFileItemIndex].Rename(e.FullPath);
			}
			else
			{
				// A listed file renamed to another extension, such as clip.avi to clip.txt, leaves
				// the list.
				Files.RemoveAt(findFileItemIndex);
			}
		}

		private void _watcher_Changed(object sender, FileSystemEventArgs e)
		{
			if (!_dispacher.CheckAccess())
			{
				_dispacher.BeginInvoke(new FileSystemEventHandler(_watcher_Changed), sender, e);
				return;
			}

			this._log.DebugFormat("Changed {0}", e.FullPath);

			// Only files already in the list are updated; changes to other files are ignored.
			int findFileItemIndex = Files.IndexOf(new FileListItem(e.FullPath, _recordingStatusNotification));
			if (findFileItemIndex < 0)
			{
				return;
			}

			Files[findFileItemIndex].Update();
		}

		private void _watcher_Created(object sender, FileSystemEventArgs e)
		{
			if (!_dispacher.CheckAccess())
			{
				_dispacher.BeginInvoke(new FileSystemEventHandler(_watcher_Created), sender, e);
				return;
			}

			this._log.DebugFormat("Created {0}", e.FullPath);


			// File.Exists is false for a new directory or for a file already gone by the time the
			// queued handler runs, so neither is added.
			if (!File.Exists(e.FullPath))
			{
				return;
			}

			if (!IsWatchTarget(e.FullPath))
			{
				return;
			}

			this.Files.Insert(0, new FileListItem(e.FullPath, _recordingStatusNotification));
		}

		private void _watcher_Deleted(object sender, FileSystemEventArgs e)
		{
			if (!_dispacher.CheckAccess())
			{
				_dispacher.BeginInvoke(new FileSystemEventHandler(_watcher_Deleted), sender, e);
				return;
			}

			this._log.DebugFormat("Deleted {0}", e.FullPath);

			int findFileItemIndex = Files.IndexOf(new FileListItem(e.FullPath, _recordingStatusNotification));
			if (findFileItemIndex < 0)
			{
				return;
			}

			Files.RemoveAt(findFileItemIndex);
		}


		/// <summary>
		/// Events are turned off and all handlers removed before the watcher is disposed, so no
		/// more events reach this object.
		/// </summary>
		public void Dispose()
		{
			_recordingStatusNotification.RecordingStopped -= _recordingStatusNotification_RecordingStopped;
			_watcher.EnableRaisingEvents = false;
			_watcher.Deleted -= _watcher_Deleted;
			_watcher.Created -= _watcher_Created;
			_watcher.Changed -= _watcher_Changed;
			_watcher.Renamed -= _watcher_Renamed;
			_watcher.Dispose();
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Meant to be called repeatedly while recording: it finds the first entry flagged as
		/// recording, caches it, and updates it on each call.
		/// </summary>
		public void TickRecording()
		{
			if (_recordingItem == null)
			{
				_recordingItem = Files.FirstOrDefault(source => source.IsRecordingItem);
			}

			if (_recordingItem != null)
			{
				_recordingItem.Update();
			}
		}
	}
}
