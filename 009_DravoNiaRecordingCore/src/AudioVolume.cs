using System;
using NAudio.CoreAudioApi;

namespace DravoNia.Recording.Core
{
	/// <summary>
	/// Endpoint volume of one device: level from 0 to 1, mute, and the current peak.
	/// </summary>
	public class AudioVolume : IDisposable
	{
		private readonly AudioEndpointVolume _volume;
		private readonly AudioMeterInformation _meter;

		internal AudioVolume(AudioEndpointVolume volume, AudioMeterInformation meter)
		{
			_volume = volume;
			_meter = meter;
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

		public void Dispose()
		{
			_volume.Dispose();
			GC.SuppressFinalize(this);
		}
	}
}
