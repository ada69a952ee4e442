using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using DravoNia.Utils.Interop;

namespace DravoNia.Utils.Desktop
{
	/// <summary>
	/// Snapshot of a top-level window and its process, taken when the identity is made.
	/// </summary>
	public class WindowProcessIdentity : IWindowProcessIdentity
	{
		/// <summary>
		/// Rights a capture service needs on the target; a process that refuses them needs more
		/// authority than this one has.
		/// </summary>
		private const uint CaptureAccess = Kernel32.PROCESS_CREATE_THREAD | Kernel32.PROCESS_VM_OPERATION |
			Kernel32.PROCESS_VM_READ | Kernel32.PROCESS_VM_WRITE | Kernel32.PROCESS_QUERY_INFORMATION;

		private WindowProcessIdentity(IntPtr windowHandle, int processId, int windowThreadId, string processName)
		{
			WindowHandle = windowHandle;
			ProcessId = processId;
			WindowThreadId = windowThreadId;
			ProcessName = processName;
			WindowText = ReadWindowText(windowHandle);
			ProcessorArchitecture = ProcessProcessorArchitecture.Of(processId);
			var process = Kernel32.OpenProcess(CaptureAccess, false, processId);
			SuperiorAuthorityRequired = process == IntPtr.Zero;
			if (process != IntPtr.Zero)
				Kernel32.CloseHandle(process);
		}

		public IntPtr WindowHandle { get; private set; }
		public int ProcessId { get; private set; }
		public int WindowThreadId { get; private set; }
		public bool SuperiorAuthorityRequired { get; private set; }
		public ProcessorArchitecture ProcessorArchitecture { get; private set; }
		public ProcessorArchitecture PreparedProcessorArchitecture { get; set; }
		public int PreparedProcessId { get; set; }
		public string WindowText { get; private set; }
		public string ProcessName { get; private set; }

		/// <summary>
		/// The window now in the foreground, or null when there is none.
		/// </summary>
		public static WindowProcessIdentity ActiveIdentity
		{
			get { return From(User32.GetForegroundWindow()); }
		}

		/// <summary>
		/// Null when the handle is no window or its process is already gone.
		/// </summary>
		public static WindowProcessIdentity From(IntPtr windowHandle)
		{
			if (windowHandle == IntPtr.Zero || !User32.IsWindow(windowHandle))
				return null;
			int processId;
			var threadId = User32.GetWindowThreadProcessId(windowHandle, out processId);
			if (threadId == 0)
				return null;
			try
			{
				using (var process = Process.GetProcessById(processId))
				{
					return new WindowProcessIdentity(windowHandle, processId, threadId, process.ProcessName);
				}
			}
			catch (ArgumentException)
			{
				return null;
			}
		}

		/// <summary>
		/// Top-level windows that have a title, in Z order, leaving out those whose process name is
		/// in ignoreProcessNames (case-insensitive); visibleOnly leaves out hidden windows too.
		/// </summary>
		public static IEnumerable<WindowProcessIdentity> EnumerateIdentities(bool visibleOnly, string[] ignoreProcessNames)
		{
			var handles = new List<IntPtr>();
			User32.EnumWindows((hWnd, lParam) =>
			{
				if ((!visibleOnly || User32.IsWindowVisible(hWnd)) && User32.GetWindowTextLength(hWnd) > 0)
					handles.Add(hWnd);
				return true;
			}, IntPtr.Zero);

			return handles.Select(From)
				.Where(id => id != null &&
					!ignoreProcessNames.Any(name => string.Equals(name, id.ProcessName, StringComparison.CurrentCultureIgnoreCase)))
				.ToList();
		}

		public bool IsCurrentProcess()
		{
			using (var current = Process.GetCurrentProcess())
			{
				return current.Id == ProcessId;
			}
		}

		/// <summary>
		/// The window's large icon, else its class icon; null when it has neither.
		/// </summary>
		public BitmapSource GetIconBitmapSource()
		{
			var icon = User32.SendMessage(WindowHandle, User32.WM_GETICON, new IntPtr(User32.ICON_BIG), IntPtr.Zero);
			if (icon == IntPtr.Zero)
				icon = User32.GetClassLongPtr(WindowHandle, User32.GCLP_HICON);
			if (icon == IntPtr.Zero)
				return null;
			// The icon belongs to the window, so it is copied and not destroyed here.
			var source = Imaging.CreateBitmapSourceFromHIcon(icon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
			source.Freeze();
			return source;
		}

		private static string ReadWindowText(IntPtr windowHandle)
		{
			var text = new StringBuilder(User32.GetWindowTextLength(windowHandle) + 1);
			User32.GetWindowText(windowHandle, text, text.Capacity);
			return text.ToString();
		}
	}
}
