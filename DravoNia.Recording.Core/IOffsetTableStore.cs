namespace DravoNia.Recording.Core
{
	/// <summary>
	/// Cached addresses of the DirectX present functions, with the paths of the DirectX modules
	/// they were found in, so a capture service can hook without searching again.
	/// </summary>
	public interface IOffsetTableStore
	{
		string Dx9FilePath { get; }
		string DxgiFilePath { get; }
		string Dx9DevicePresentAddressCache { get; }
		string Dx9DeviceExPresentExAddressCache { get; }
		string Dx9SwapChainPresentAddressCache { get; }
		string DxgiSwapChainPresentAddressCache { get; }
	}
}
