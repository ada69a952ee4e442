using System;
using NAudio.CoreAudioApi;

namespace DravoNia.Recording.Core
{
	/// <summary>
	/// A running capture stream on one device; Dispose stops it.
	/// </summary>
	public class AudioPump : IDisposable
	{
		private readonly WasapiCapture _capture;

		internal AudioPump(MMDevice device)
		{
			_capture = new WasapiCapture(device);
			_capture.StartRecording();
		}

		public void Dispose()
		{
			_capture.StopRecording();
			_capture.Dispose();
			GC.SuppressFinalize(this);
		}
	}
}
