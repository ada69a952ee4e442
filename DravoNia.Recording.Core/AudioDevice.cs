using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using NAudio.CoreAudioApi;

namespace DravoNia.Recording.Core
{
	public class AudioDevice : IDisposable
	{
		private readonly MMDevice _device;

		internal AudioDevice(MMDevice device, bool isDefault)
		{
			_device = device;
			IsDefault = isDefault;
		}

		/// <summary>
		/// Kind of endpoint, e.g. "Microphone".
		/// </summary>
		public string Desc
		{
			get { return _device.Properties[PropertyKeys.PKEY_Device_DeviceDesc].Value as string; }
		}

		/// <summary>
		/// Full name, e.g. "Microphone (USB Audio)".
		/// </summary>
		public string Name
		{
			get { return _device.FriendlyName; }
		}

		public string Id
		{
			get { return _device.ID; }
		}

		public bool IsDefault { get; private set; }

		public AudioVolume OpenVolume()
		{
			return new AudioVolume(_device.AudioEndpointVolume, _device.AudioMeterInformation, RunOnetimePump());
		}

		/// <summary>
		/// The device's icon from its IconPath ("file,-resource id"); null when it cannot be
		/// loaded.
		/// </summary>
		public BitmapSource GetIcon()
		{
			var parts = _device.IconPath.Split(',');
			var index = parts.Length > 1 ? int.Parse(parts[1]) : 0;
			var large = new IntPtr[1];
			if (ExtractIconEx(Environment.ExpandEnvironmentVariables(parts[0]), index, large, null, 1) == 0 || large[0] == IntPtr.Zero)
				return null;
			try
			{
				var source = Imaging.CreateBitmapSourceFromHIcon(large[0], Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
				source.Freeze();
				return source;
			}
			finally
			{
				DestroyIcon(large[0]);
			}
		}

		/// <summary>
		/// Opens a capture stream on the device that runs until the pump is disposed; the captured
		/// sound is thrown away.
		/// </summary>
		public AudioPump RunOnetimePump()
		{
			return new AudioPump(_device);
		}

		public void Dispose()
		{
			_device.Dispose();
			GC.SuppressFinalize(this);
		}

		[DllImport("shell32", CharSet = CharSet.Unicode)]
		private static extern uint ExtractIconEx(string lpszFile, int nIconIndex, IntPtr[] phiconLarge, IntPtr[] phiconSmall, uint nIcons);

		[DllImport("user32")]
		private static extern bool DestroyIcon(IntPtr hIcon);
	}
}
