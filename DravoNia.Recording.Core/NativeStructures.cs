using System;
using System.Runtime.InteropServices;

namespace DravoNia.Recording.Core
{
	/// <summary>
	/// Window and message ids the native recorder posts events and errors to; the handle is 64
	/// bits wide in 32- and 64-bit processes alike.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct REC_NOTIFY_TARGET
	{
		public long hwnd;
		public int event_msg;
		public int error_msg;
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct WINDOW_REC_TARGET
	{
		public IntPtr hwnd;
		public uint mode;
	}

	/// <summary>
	/// One recording's settings; BOOLs are 4-byte Win32 BOOLs and the path a UTF-16 string.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct REC_SETTINGS
	{
		public long avg_100ns_per_frame;
		[MarshalAs(UnmanagedType.Bool)]
		public bool fixed_resolution;
		public int fixed_width;
		public int fixed_height;
		public int jpeg_quality;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string file_path;
		public uint max_video_encode_async_depth;
		public uint video_deliver_timeout_ms;
		[MarshalAs(UnmanagedType.Bool)]
		public bool video_frame_interpolation_enabled;
	}
}
