/*
 * Represents one recorded file in a WPF file list and produces its display values: name, duration,
 * size, thumbnail and recording mode. Duration, size and thumbnail are computed lazily from the
 * file through the Windows shell and Shlwapi, then cached in fields. Update clears those caches
 * and raises PropertyChanged so that bindings read them again. The shared recording status decides
 * whether this item is the file being recorded, in which case its duration is rebuilt from the
 * start time on each read. Equality and hashing both use the path, compared case-insensitively.
 */
namespace DravoNia.Recording.Applications
{
  using System;
  using System.ComponentModel;
  using System.IO;
  using System.Reflection;
  using System.Text;
  using System.Windows.Media.Imaging;
  using DravoNia.Recording.Applications.Properties;
  using DravoNia.Recording.Facades;
  using DravoNia.Utils.Interop;
  using log4net;
  using Microsoft.WindowsAPICodePack.Shell;

  /// <summary>
  /// FileListItem
  /// </summary>
  public sealed class FileListItem :
    INotifyPropertyChanged
  {
    #region Class members

    /// <summary>
    /// The logger is keyed by the declaring type and records failures of file and shell lookups.
    /// </summary>
    private readonly ILog _log =
      LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

    private readonly IRecordingStatusNotification _recordingStatusNotification;

    /// <summary>
    /// A null cache means the value has not been computed yet. The placeholder "---" is cached on
    /// failure, so a failed lookup is not retried until Update runs.
    /// </summary>
    private string _duration;
    private string _size;
    private BitmapSource _thumbnail;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="FileListItem"/> class.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <param name="recordingStatusNotification">The recording status notification.</param>
    public FileListItem(string path, IRecordingStatusNotification recordingStatusNotification)
    {
      _recordingStatusNotification = recordingStatusNotification;
      Path = path;
    }

    #endregion

    #region Class properties

    /// <summary>
    /// Gets a value indicating whether this instance is recording item.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is recording item; otherwise, <c>false</c>.
    /// </value>
    public bool IsRecordingItem
    {
      get
      {
        // While recording is stopped, no item counts as the recording item, whatever its path.
        if (_recordingStatusNotification.RecordingStatus.IsStopped)
        {
          return false;
        }

        // The case-insensitive comparison matches the one used by Equals and GetHashCode.
        return string.Equals(Path, _recordingStatusNotification.RecordingStatus.FilePath, StringComparison.OrdinalIgnoreCase);
      }
    }

    /// <summary>
    /// Gets the path.
    /// </summary>
    /// <value>The path.</value>
    public string Path { get; private set; }

    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name
    {
      get { return System.IO.Path.GetFileName(Path); }
    }

    /// <summary>
    /// Gets the duration.
    /// </summary>
    /// <value>The duration.</value>
    public string Duration
    {
      get
      {
        // For the recording item, the cache is overwritten on every read, so the bound duration
        // follows the live recording. Because this leaves _duration non-null, the shell lookup
        // below is skipped.
        if (IsRecordingItem)
        {
          if (_recordingStatusNotification.RecordingStatus.RecordingStep == RecordingStep.Started)
          {
            var duration = DateTime.Now.Subtract(_recordingStatusNotification.RecordingStatus.StartDateTime);
            var timebuf = new StringBuilder(256);
            // Elapsed milliseconds are cast to uint, and the last argument limits the output to
            // three significant digits.
            Shlwapi.StrFromTimeInterval(timebuf, (uint)timebuf.Capacity, (uint)duration.TotalMilliseconds, 3);

            _duration = timebuf.ToString();
          }
          else
          {
            // This placeholder stays cached after recording stops, until Update clears it.
            _duration = "---";
          }
        }

        if (_duration == null)
        {
          try
          {
            using (var item = ShellFile.FromFilePath(Path))
            {
              if (item.Properties.System.Media.Duration.Value != null)
              {
                var timebuf = new StringBuilder(256);
                // The shell reports media duration in 100-nanosecond units, and dividing by 10,000
                // gives milliseconds. For example, 600,000,000 becomes 60,000 ms, which is one
                // minute.
                var timeval = (uint)(item.Properties.System.Media.Duration.Value.Value / 10000L);
                Shlwapi.StrFromTimeInterval(timebuf, (uint)timebuf.Capacity, timeval, 3);

                _duration = timebuf.ToString();
              }
              else
              {
                _duration = "---";
              }
            }
          }
          catch (Exception ex)
          {
            _log.Error(ex);
            // Any shell failure, such as a missing or unreadable file, is logged and replaced with
            // the placeholder.
            _duration = "---";
          }
        }

        return _duration;
      }
    }

    /// <summary>
    /// Gets the size.
    /// </summary>
    /// <value>The size.</value>
    public string Size
    {
      get
      {
        if (_size == null)
        {
          try
          {
            var fileInfo = new FileInfo(Path);
            var sizebuf = new StringBuilder(256);
            // FileInfo.Length throws if the file does not exist. The catch below then caches "---"
            // instead of a formatted byte size.
            Shlwapi.StrFormatByteSizeW(fileInfo.Length, sizebuf, sizebuf.Capacity);

            _size = sizebuf.ToString();
          }
          catch (Exception ex)
          {
            _log.Error(ex);
            _size = "---";
          }
        }

        return _size;
      }
    }

    /// <summary>
    /// Gets the thumbnail.
    /// </summary>
    /// <value>The thumbnail.</value>
    public BitmapSource Thumbnail
    {
      get
      {
        if (_thumbnail == null)
        {
          try
          {
            using (var item = ShellFile.FromFilePath(Path))
            {
              // If this throws, _thumbnail stays null, so every later read tries the shell again.
              _thumbnail = item.Thumbnail.BitmapSource;
            }
          }
          catch (Exception ex)
          {
            _log.Error(ex);
          }
        }

        return _thumbnail;
      }
    }

    /// <summary>
    /// Gets the rec mode.
    /// </summary>
    /// <value>The rec mode.</value>
    public string RecMode
    {
      get
      {
        var fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(Path);

        if (fileNameWithoutExtension == null)
        {
          return string.Empty;
        }

        // The last character of the file name, without its extension, selects the mode label.
        // "clipW.mp4" gives window mode and "clipF.mp4" gives DirectX/OpenGL mode. Any other
        // ending gives an empty string.
        if (fileNameWithoutExtension.EndsWith("W"))
        {
          return Resources.FileListItem_RecMode_WindowMode;
        }

        if (fileNameWithoutExtension.EndsWith("F"))
        {
          return Resources.FileListItem_RecMode_DirectXOpenGLMode;
        }

        return string.Empty;
      }
    }

    #endregion

    #region INotifyPropertyChanged Members

    /// <summary>
    /// PropertyChanged
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged(string propertyName)
    {
      // Copying the delegate first means a handler removed after the null check cannot cause a
      // null invocation.
      var handler = PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    #endregion

    /// <summary>
    /// Updates item.
    /// </summary>
    public void Update()
    {
      // Clearing all three caches forces the getters to recompute on their next read. The
      // notifications that follow prompt bindings to perform that read.
      _duration = null;
      _size = null;
      _thumbnail = null;

      OnPropertyChanged("Duration");
      OnPropertyChanged("Size");
      OnPropertyChanged("Thumbnail");
      OnPropertyChanged("IsRecordingItem");
    }

    /// <summary>
    /// Updates item path.
    /// </summary>
    /// <param name="path">The path.</param>
    public void Rename(string path)
    {
      Path = path;

      OnPropertyChanged("Path");
      OnPropertyChanged("Name");
      OnPropertyChanged("RecMode");

      // The path-based notifications above cover values derived directly from Path. Update then
      // drops cached values that still describe the old file.
      Update();
    }

    /// <summary>
    /// This class's equals
    /// </summary>
    /// <param name="obj">object</param>
    /// <returns>true/false</returns>
    public override bool Equals(object obj)
    {
      if (obj == null)
      {
        return false;
      }

      if (ReferenceEquals(this, obj))
      {
        return true;
      }

      var other = obj as FileListItem;

      if (other == null)
      {
        return false;
      }

      // Null input and non-FileListItem objects have already returned false, so the typed overload
      // receives a non-null item.
      return Equals(other);
    }

    /// <summary>
    /// this type's equals
    /// </summary>
    /// <param name="obj">object</param>
    /// <returns>true/false</returns>
    public bool Equals(FileListItem obj)
    {
      return string.Equals(obj.Path, Path, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// this type's get hash code
    /// </summary>
    /// <returns>hash code</returns>
    public override int GetHashCode()
    {
      // Hashing with the same case-insensitive comparer keeps hash codes consistent with Equals.
      return StringComparer.OrdinalIgnoreCase.GetHashCode(Path);
    }
  }
}
