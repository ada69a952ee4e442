using System;
using System.Runtime.InteropServices;

namespace DravoNia.Utils.Interop
{
	public static class Advapi32
	{
		private const uint TOKEN_QUERY = 0x0008;
		private const int TokenElevationTypeClass = 18;

		public enum TOKEN_ELEVATION_TYPE
		{
			TokenElevationTypeDefault = 1,
			TokenElevationTypeFull = 2,
			TokenElevationTypeLimited = 3
		}

		[DllImport("advapi32", SetLastError = true)]
		private static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

		[DllImport("advapi32", SetLastError = true)]
		private static extern bool GetTokenInformation(IntPtr tokenHandle, int tokenInformationClass,
			out int tokenInformation, int tokenInformationLength, out int returnLength);

		/// <summary>
		/// Elevation type of this process's token; Default when the token cannot be read (UAC off, or
		/// before Vista).
		/// </summary>
		public static TOKEN_ELEVATION_TYPE GetTokenElevationType()
		{
			IntPtr token;
			if (!OpenProcessToken(Kernel32.GetCurrentProcess(), TOKEN_QUERY, out token))
				return TOKEN_ELEVATION_TYPE.TokenElevationTypeDefault;
			try
			{
				int type, length;
				if (!GetTokenInformation(token, TokenElevationTypeClass, out type, sizeof(int), out length))
					return TOKEN_ELEVATION_TYPE.TokenElevationTypeDefault;
				return (TOKEN_ELEVATION_TYPE)type;
			}
			finally
			{
				Kernel32.CloseHandle(token);
			}
		}
	}
}
