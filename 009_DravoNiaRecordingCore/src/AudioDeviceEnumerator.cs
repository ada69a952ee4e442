using System;
using NAudio.CoreAudioApi;

namespace DravoNia.Recording.Core
{
	/// <summary>
	/// Capture endpoints of the system (Core Audio). Devices it hands out are the caller's to
	/// dispose.
	/// </summary>
	public class AudioDeviceEnumerator : IDisposable
	{
		private readonly MMDeviceEnumerator _enumerator;

		private AudioDeviceEnumerator()
		{
			_enumerator = new MMDeviceEnumerator();
		}

		public static AudioDeviceEnumerator Create()
		{
			return new AudioDeviceEnumerator();
		}

		/// <summary>
		/// The capture device Windows uses for calls; keeping a stream open on it is what makes
		/// Windows duck other sounds.
		/// </summary>
		public AudioDevice GetDefaultCommCaptureDevice()
		{
			var device = _enumerator.GetDefaultAudioEndpoint(DataFlow.Capture, Role.Communications);
			return new AudioDevice(device, device.ID == DefaultCaptureDeviceId());
		}

		/// <summary>
		/// Active capture devices; IsDefault marks the default capture device.
		/// </summary>
		public AudioDeviceCollection EnumerateCaptureDevices()
		{
			return new AudioDeviceCollection(_enumerator.EnumerateAudioEndPoints(DataFlow.Capture, DeviceState.Active),
				DefaultCaptureDeviceId());
		}

		private string DefaultCaptureDeviceId()
		{
			if (!_enumerator.HasDefaultAudioEndpoint(DataFlow.Capture, Role.Console))
				return null;
			using (var device = _enumerator.GetDefaultAudioEndpoint(DataFlow.Capture, Role.Console))
			{
				return device.ID;
			}
		}

		public void Dispose()
		{
			_enumerator.Dispose();
			GC.SuppressFinalize(this);
		}
	}

	public class AudioDeviceCollection : IDisposable
	{
		private readonly MMDeviceCollection _devices;
		private readonly string _defaultId;

		internal AudioDeviceCollection(MMDeviceCollection devices, string defaultId)
		{
			_devices = devices;
			_defaultId = defaultId;
		}

		public int Count
		{
			get { return _devices.Count; }
		}

		public AudioDevice DeviceAt(int index)
		{
			var device = _devices[index];
			return new AudioDevice(device, device.ID == _defaultId);
		}

		/// <summary>
		/// The collection holds no device of its own; each DeviceAt result is disposed by its
		/// taker.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}
	}
}
