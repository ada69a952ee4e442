/*
 * Pairs a window handle with a recording mode, both set only in the constructor; the recorder
 * copies them into its native target struct, casting the mode to uint.
 */
using System;
using DravoNia.Utils.Interop;

namespace DravoNia.Recording.Core
{
	/// <summary>
	/// ウィンドウ記録時の対象ウィンドウ情報を保持するクラス
	/// </summary>
	public class WindowRecordTarget
	{

		#region constructors

		public WindowRecordTarget(IntPtr windowHandle, WindowRecMode mode)
		{
			WindowHandle = windowHandle;
			Mode = mode;
		}
		#endregion

		#region pulic properties

		public IntPtr WindowHandle { get; private set; }
		public WindowRecMode Mode { get; private set; }
		#endregion
	} // class
} // namespace
