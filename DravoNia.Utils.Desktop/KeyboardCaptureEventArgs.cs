using System;
using DravoNia.Utils.Interop;

namespace DravoNia.Utils.Desktop
{
	public class KeyboardCaptureEventArgs : EventArgs
	{
		public KeyboardCaptureEventArgs(User32.KBDLLHOOKSTRUCT keyData)
		{
			KeyData = keyData;
		}

		public User32.KBDLLHOOKSTRUCT KeyData { get; private set; }
	}
}
