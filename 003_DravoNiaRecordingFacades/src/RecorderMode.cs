using DravoNia.WpfUtils;

namespace DravoNia.Recording.Facades {
	/// <summary>
	/// Ways of capturing frames; EnumTitle text is the displayed label.
	/// </summary>
	public enum RecorderMode {
		[EnumTitle("BackBuffer Grabbing")]
		GrabBackBuffer,

		[EnumTitle("WindowShot Capturing")]
		WindowShot,

		[EnumTitle("ScreenShot Capturing")]
		ScreenShot
	}

}
