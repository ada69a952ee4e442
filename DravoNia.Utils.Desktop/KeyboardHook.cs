using System;
using System.ComponentModel;
using DravoNia.Utils.Interop;

namespace DravoNia.Utils.Desktop
{
	/// <summary>
	/// Global low-level keyboard hook. KeyUp is raised on the thread that called Hook, which must
	/// pump messages; keys are always passed on to the next hook.
	/// </summary>
	public class KeyboardHook : IDisposable
	{
		// Held in a field so the garbage collector does not free the callback while Windows holds it.
		private readonly User32.LowLevelKeyboardProc _proc;
		private IntPtr _hook;

		public KeyboardHook()
		{
			_proc = HookProc;
		}

		public event EventHandler<KeyboardCaptureEventArgs> KeyUp = (s, e) => { };

		public void Hook()
		{
			if (_hook != IntPtr.Zero)
				return;
			_hook = User32.SetWindowsHookEx(User32.WH_KEYBOARD_LL, _proc, Kernel32.GetModuleHandle(null), 0);
			if (_hook == IntPtr.Zero)
				throw new Win32Exception();
		}

		private IntPtr HookProc(int nCode, IntPtr wParam, ref User32.KBDLLHOOKSTRUCT lParam)
		{
			if (nCode >= 0)
			{
				var msg = wParam.ToInt32();
				if (msg == User32.WM_KEYUP || msg == User32.WM_SYSKEYUP)
					KeyUp(this, new KeyboardCaptureEventArgs(lParam));
			}
			return User32.CallNextHookEx(_hook, nCode, wParam, ref lParam);
		}

		public void Dispose()
		{
			if (_hook != IntPtr.Zero)
			{
				User32.UnhookWindowsHookEx(_hook);
				_hook = IntPtr.Zero;
			}
			GC.SuppressFinalize(this);
		}
	}
}
