using System;
using System.Diagnostics;
using System.Windows.Media.Imaging;

namespace DravoNia.Utils.Desktop
{
	/// <summary>
	/// A selected target: its identity plus the process, so the end of the process can be
	/// watched. The Prepared values are those of the identity it was made from.
	/// </summary>
	public class WindowProcess : IWindowProcessIdentity, IDisposable
	{
		private readonly WindowProcessIdentity _identity;
		private readonly Process _process;

		public WindowProcess(WindowProcessIdentity identity)
		{
			_identity = identity;
			WindowText = identity.WindowText;
			_process = Process.GetProcessById(identity.ProcessId);
			_process.Exited += (s, e) => ProcessExited(this, e);
		}

		public event EventHandler ProcessExited = (s, e) => { };

		public IntPtr WindowHandle { get { return _identity.WindowHandle; } }
		public int ProcessId { get { return _identity.ProcessId; } }
		public int WindowThreadId { get { return _identity.WindowThreadId; } }
		public bool SuperiorAuthorityRequired { get { return _identity.SuperiorAuthorityRequired; } }
		public ProcessorArchitecture ProcessorArchitecture { get { return _identity.ProcessorArchitecture; } }
		public string ProcessName { get { return _identity.ProcessName; } }
		public string WindowText { get; set; }

		public ProcessorArchitecture PreparedProcessorArchitecture
		{
			get { return _identity.PreparedProcessorArchitecture; }
			set { _identity.PreparedProcessorArchitecture = value; }
		}

		public int PreparedProcessId
		{
			get { return _identity.PreparedProcessId; }
			set { _identity.PreparedProcessId = value; }
		}

		/// <summary>
		/// Needs a process that this one may query, as does ProcessEnableRaisingEvents.
		/// </summary>
		public bool ProcessHasExited
		{
			get { return _process.HasExited; }
		}

		public bool ProcessEnableRaisingEvents
		{
			set { _process.EnableRaisingEvents = value; }
		}

		public BitmapSource GetIconBitmapSource()
		{
			return _identity.GetIconBitmapSource();
		}

		public void Dispose()
		{
			_process.Dispose();
			GC.SuppressFinalize(this);
		}
	}
}
