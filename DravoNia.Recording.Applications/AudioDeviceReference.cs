/*
 * Wraps an audio device for display: its text properties and volume opening pass straight through,
 * while its icon is fetched on first read and then cached.
 */
using System.Windows.Media.Imaging;

using DravoNia.Recording.Core;

namespace DravoNia.Recording.Applications
{
	public class AudioDeviceReference
	{
		private readonly AudioDevice _audioDevice;
		private BitmapSource _icon;

		public AudioDeviceReference(AudioDevice audioDevice)
		{
			_audioDevice = audioDevice;
		}

		public string Desc
		{
			get { return _audioDevice.Desc; }
		}

		public string Name
		{
			get { return _audioDevice.Name; }
		}

		public bool IsDefault
		{
			get { return _audioDevice.IsDefault; }
		}

		public string Id
		{
			get { return _audioDevice.Id; }
		}

		public AudioVolume OpenVolume()
		{
			return _audioDevice.OpenVolume();
		}

		public BitmapSource Icon
		{
			get
			{
				// A null result from GetIcon is not cached, so the next read asks the device
				// again.
				if (_icon == null)
				{
					_icon = _audioDevice.GetIcon();

				}
				return _icon;
			}
		}
	}
}
