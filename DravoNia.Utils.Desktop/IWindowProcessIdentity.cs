using System;
using System.Windows.Media.Imaging;

namespace DravoNia.Utils.Desktop
{
	/// <summary>
	/// A top-level window and the process that owns it. The Prepared values are filled in by the
	/// recorder once a capture service has attached to the process.
	/// </summary>
	public interface IWindowProcessIdentity
	{
		IntPtr WindowHandle { get; }
		int ProcessId { get; }
		bool SuperiorAuthorityRequired { get; }
		ProcessorArchitecture ProcessorArchitecture { get; }
		ProcessorArchitecture PreparedProcessorArchitecture { get; set; }
		int PreparedProcessId { get; set; }
		string WindowText { get; }
		string ProcessName { get; }
		BitmapSource GetIconBitmapSource();
	}
}
