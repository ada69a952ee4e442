using DravoNia.WpfUtils;

namespace DravoNia.Recording.Facades {
	/// <summary>
	/// Ways of capturing frames; EnumTitle text is the displayed label.
	/// </summary>
	public enum RecorderMode {
		/// <summary>
		///     フレームバッファ録画
		/// </summary>
		[EnumTitle("BackBuffer Grabbing")]
		GrabBackBuffer,

		/// <summary>
		///     ウィンドウ録画
		/// </summary>
		[EnumTitle("WindowShot Capturing")]
		WindowShot,

		/// <summary>
		///     スクリーン録画
		/// </summary>
		[EnumTitle("ScreenShot Capturing")]
		ScreenShot
	}

}
