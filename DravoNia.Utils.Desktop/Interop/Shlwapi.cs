using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DravoNia.Utils.Interop
{
	public static class Shlwapi
	{
		/// <summary>
		/// Writes a time interval such as "1 min 5 sec" in the user's language, rounded to digits
		/// significant digits.
		/// </summary>
		[DllImport("shlwapi", CharSet = CharSet.Unicode)]
		public static extern int StrFromTimeInterval(StringBuilder pszOut, uint cchMax, uint dwTimeMS, int digits);

		/// <summary>
		/// Writes a size such as "1.50 MB" in the user's language.
		/// </summary>
		[DllImport("shlwapi", CharSet = CharSet.Unicode)]
		public static extern IntPtr StrFormatByteSizeW(long qdw, StringBuilder pszBuf, int cchBuf);
	}
}
