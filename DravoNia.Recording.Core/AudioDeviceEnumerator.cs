using System;
using System.Collections.Generic;
using System.Linq;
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

	/// <summary>
	/// The devices found by one enumeration. DeviceAt hands a device over to its taker, who
	/// disposes it; Dispose releases the devices nobody took.
	/// </summary>
	public class AudioDeviceCollection : IDisposable
	{
		private readonly List<AudioDevice> _devices;
		private readonly bool[] _taken;

		internal AudioDeviceCollection(MMDeviceCollection devices, string defaultId)
		{
			_devices = devices.Select(device => new AudioDevice(device, device.ID == defaultId)).ToList();
			_taken = new bool[_devices.Count];
		}

		public int Count
		{
			get { return _devices.Count; }
		}

		public AudioDevice DeviceAt(int index)
		{
			_taken[index] = true;
			return _devices[index];
		}

		public void Dispose()
		{
			for (var n = 0; n < _devices.Count; n++)
			{
				if (!_taken[n])
					_devices[n].Dispose();
			}
			GC.SuppressFinalize(this);
		}
	}
}
