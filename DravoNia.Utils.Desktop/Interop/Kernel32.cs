using System;
using System.Runtime.InteropServices;

namespace DravoNia.Utils.Interop
{
	public static class Kernel32
	{
		public const uint PROCESS_CREATE_THREAD = 0x0002;
		public const uint PROCESS_VM_OPERATION = 0x0008;
		public const uint PROCESS_VM_READ = 0x0010;
		public const uint PROCESS_VM_WRITE = 0x0020;
		public const uint PROCESS_QUERY_INFORMATION = 0x0400;
		public const uint PROCESS_QUERY_LIMITED_INFORMATION = 0x1000;

		[DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr LoadLibrary(string lpFileName);

		/// <summary>
		/// Export names are ANSI only, hence CharSet.Ansi.
		/// </summary>
		[DllImport("kernel32", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern UIntPtr GetProcAddress(IntPtr hModule, string lpProcName);

		[DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr GetModuleHandle(string lpModuleName);

		[DllImport("kernel32", SetLastError = true)]
		public static extern IntPtr OpenProcess(uint dwDesiredAccess, bool bInheritHandle, int dwProcessId);

		[DllImport("kernel32", SetLastError = true)]
		public static extern bool CloseHandle(IntPtr hObject);

		[DllImport("kernel32")]
		public static extern IntPtr GetCurrentProcess();

		[DllImport("kernel32", SetLastError = true)]
		public static extern bool IsWow64Process(IntPtr hProcess, out bool wow64Process);
	}
}
