using System;
using DravoNia.Utils.Interop;

namespace DravoNia.Utils.Desktop
{
	public static class ProcessProcessorArchitecture
	{
		/// <summary>
		/// This process's bitness, from the size of a pointer.
		/// </summary>
		public static ProcessorArchitecture Current
		{
			get { return IntPtr.Size == 8 ? ProcessorArchitecture.X64 : ProcessorArchitecture.X86; }
		}

		/// <summary>
		/// Bitness of another process: a 32-bit OS runs only X86, on a 64-bit OS a WOW64 process is
		/// X86 and any other X64. Any when the process cannot be queried.
		/// </summary>
		public static ProcessorArchitecture Of(int processId)
		{
			if (!Environment.Is64BitOperatingSystem)
				return ProcessorArchitecture.X86;

			var process = Kernel32.OpenProcess(Kernel32.PROCESS_QUERY_LIMITED_INFORMATION, false, processId);
			if (process == IntPtr.Zero)
				return ProcessorArchitecture.Any;
			try
			{
				bool wow64;
				if (!Kernel32.IsWow64Process(process, out wow64))
					return ProcessorArchitecture.Any;
				return wow64 ? ProcessorArchitecture.X86 : ProcessorArchitecture.X64;
			}
			finally
			{
				Kernel32.CloseHandle(process);
			}
		}
	}
}
