using DravoNia.Recording.Core;
using DravoNia.Recording.Services.Properties;

namespace DravoNia.Recording
{
	/// <summary>
	/// Offset tables kept in the user settings of the service host.
	/// </summary>
	public class OffsetTableStore : IOffsetTableStore
	{
		/// <summary>
		/// Single shared instance. Every property reads Settings.Default on each access, so changed
		/// settings show up without a new store.
		/// </summary>
		private static readonly OffsetTableStore _default = new OffsetTableStore();

		public static IOffsetTableStore Default
		{
			get { return _default; }
		}

		public string Dx9FilePath { get { return Settings.Default.Dx9FilePath; } }
		public string DxgiFilePath { get { return Settings.Default.DxgiFilePath; } }
		public string Dx9DevicePresentAddressCache { get { return Settings.Default.Dx9DevicePresentAddressCache; } }
		public string Dx9DeviceExPresentExAddressCache { get { return Settings.Default.Dx9DeviceExPresentExAddressCache; } }
		public string Dx9SwapChainPresentAddressCache { get { return Settings.Default.Dx9SwapChainPresentAddressCache; } }
		public string DxgiSwapChainPresentAddressCache { get { return Settings.Default.DxgiSwapChainPresentAddressCache; } }
	}
}
