/*
 * Loads WinTab32.dll at runtime and binds seven of its exports to public static delegates, so
 * callers can use the tablet API without a static import. LoadWinTab looks up each export by name
 * and turns each pointer into a typed delegate. It sets Valid only once all seven conversions
 * succeed, and it releases the library on any failure. Callers should check the return value or
 * Valid before invoking a delegate, since each delegate stays null until a load assigns it.
 */
using System;
using System.Runtime.InteropServices;

namespace WinTabDotnet
{
    // Invoker class for WinTab
    public static class WinTabInvoker
    {
        /// <summary>
        /// Set only by a successful LoadWinTab, and still false after a failed load.
        /// </summary>
        private static bool m_Valid = false;

        // Marks the result of load library
        public static bool Valid
        {
            get { return m_Valid; }
        }

        // Function pointers
        public static WTOpenDelegate WTOpen;
        public static WTCloseDelegate WTClose;
        public static WTInfoDelegate WTInfo;
        public static WTPacketDelegate WTPacket;
        public static WTEnableDelegate WTEnable;
        public static WTOverlapDelegate WTOverlap;
        public static WTConfigDelegate WTConfig;

        // Used to load any library at runtime
        [DllImport("kernel32", CharSet=CharSet.Unicode, SetLastError = true)]
        static internal extern IntPtr LoadLibrary(string lpFileName);
        [DllImport("kernel32", SetLastError = true)]
        static internal extern bool FreeLibrary(IntPtr hModule);
        [DllImport("kernel32", CharSet=CharSet.Ansi, SetLastError=true)]
        static internal extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);
        
        // Function types
        public unsafe delegate ushort WTOpenDelegate(IntPtr hWnd, void* lpLogCtx, int fEnable);
        public delegate int WTCloseDelegate(uint hCTX);
        public unsafe delegate uint WTInfoDelegate(uint nCategory, uint nIndex, void* pBuf);
        // nothing for WTGETW
        public unsafe delegate int WTPacketDelegate(uint hCTX, uint wSerial, void* pBuf);
        public delegate int WTEnableDelegate(uint hCTX, int fEnable);
        public delegate int WTOverlapDelegate(uint hCTX, int fEnable);
        public delegate int WTConfigDelegate(uint hCTX, IntPtr hWnd);

        // Load the library
        public static bool LoadWinTab()
        {
            // A zero handle means the DLL could not be found or loaded, so nothing is bound and
            // Valid stays false.
            IntPtr iLib = LoadLibrary("WinTab32.dll");
            if (iLib == IntPtr.Zero)
                return false;

            // A missing export yields a zero pointer. GetDelegateForFunctionPointer throws on
            // zero, and the catch frees the library and turns that into a false result.
            try {
                // The open and info calls bind the wide-character W exports, while the other five
                // use their plain names.
                IntPtr open = GetProcAddress(iLib, "WTOpenW");
                IntPtr close = GetProcAddress(iLib, "WTClose");
                IntPtr info = GetProcAddress(iLib, "WTInfoW");
                IntPtr packet = GetProcAddress(iLib, "WTPacket");
                IntPtr enable = GetProcAddress(iLib, "WTEnable");
                IntPtr overlap = GetProcAddress(iLib, "WTOverlap");
                IntPtr config = GetProcAddress(iLib, "WTConfig");

                WTOpen = (WTOpenDelegate)Marshal.GetDelegateForFunctionPointer(open, typeof(WTOpenDelegate));
                WTClose = (WTCloseDelegate)Marshal.GetDelegateForFunctionPointer(close, typeof(WTCloseDelegate));
                WTInfo = (WTInfoDelegate)Marshal.GetDelegateForFunctionPointer(info, typeof(WTInfoDelegate));
                WTPacket = (WTPacketDelegate)Marshal.GetDelegateForFunctionPointer(packet, typeof(WTPacketDelegate));
                WTEnable = (WTEnableDelegate)Marshal.GetDelegateForFunctionPointer(enable, typeof(WTEnableDelegate));
                WTOverlap = (WTOverlapDelegate)Marshal.GetDelegateForFunctionPointer(overlap, typeof(WTOverlapDelegate));
                WTConfig = (WTConfigDelegate)Marshal.GetDelegateForFunctionPointer(config, typeof(WTConfigDelegate));
            }
            catch (Exception) {
                FreeLibrary(iLib);
                return false;
            }

            // Reached only after all seven delegates were created.
            m_Valid = true;
            return true;
        }

    }
}
