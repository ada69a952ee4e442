/*
 * An immutable bundle of a window handle and two message ids, fixed when the object is
 * constructed.
 */
using System;

namespace DravoNia.Recording
{
    public class RecordNotifyTarget
    {
        public RecordNotifyTarget(IntPtr windowHandle, int eventMsg, int errorMsg)
        {
            WindowHandle = windowHandle;
            EventMsg = eventMsg;
            ErrorMsg = errorMsg;
        }

        public IntPtr WindowHandle { get; private set; }

        public int EventMsg { get; private set; }

        public int ErrorMsg { get; private set; }
    }
}
