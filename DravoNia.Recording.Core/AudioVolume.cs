using System;
using NAudio.CoreAudioApi;

namespace DravoNia.Recording.Core
{
	/// <summary>
	/// Endpoint volume of one device: level from 0 to 1, mute, and the current peak. A capture
	/// stream runs while it is open, since the peak meter reads 0 without one.
	/// </summary>
	public class AudioVolume : IDisposable
	{
		private readonly AudioEndpointVolume _volume;
		private readonly AudioMeterInformation _meter;
		private readonly AudioPump _pump;

		internal AudioVolume(AudioEndpointVolume volume, AudioMeterInformation meter, AudioPump pump)
		{
			_volume = volume;
			_meter = meter;
			_pump = pump;
		}

		public float Level
		{
			get { return _volume.MasterVolumeLevelScalar; }
			set { _volume.MasterVolumeLevelScalar = value; }
		}

		public bool IsMute
		{
			get { return _volume.Mute; }
			set { _volume.Mute = value; }
		}

		public float PeakMeter
		{
			get { return _meter.MasterPeakValue; }
		}

		/// <summary>
		/// Stops the capture stream; the endpoint volume belongs to the device, which hands it out again.
		/// </summary>
		public void Dispose()
		{
			_pump.Dispose();
			GC.SuppressFinalize(this);
		}
	}
}
