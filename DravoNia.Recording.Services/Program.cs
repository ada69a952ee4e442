using System;
using System.Diagnostics;
using System.ServiceModel;
using System.Threading;
using DravoNia.Recording.Core;

namespace DravoNia.Recording.Services
{
	/// <summary>
	/// Hosts the back-buffer recording service on the session's named pipe until a client calls
	/// Shutdown; BackBufferRecordingServiceProvider starts it and waits for the host token event.
	/// </summary>
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
	internal class RecordingServiceHost : BackBufferRecordingService, IBackBufferRecordingServiceProxy
	{
		private readonly ManualResetEvent _shutdown;

		public RecordingServiceHost(CoreBackBufferRecorder recorder, ManualResetEvent shutdown)
			: base(IntPtr.Zero, recorder, OffsetTableStore.Default)
		{
			_shutdown = shutdown;
		}

		public void Shutdown()
		{
			_shutdown.Set();
		}

		public int GetProcessId()
		{
			using (var process = Process.GetCurrentProcess())
			{
				return process.Id;
			}
		}

		[STAThread]
		public static void Main()
		{
			using (var shutdown = new ManualResetEvent(false))
			using (var recorder = new CoreBackBufferRecorder())
			using (var hostToken = new EventWaitHandle(false, EventResetMode.ManualReset, BackBufferRecordingServiceHostIdentity.HostTokenEventName))
			{
				var host = new ServiceHost(new RecordingServiceHost(recorder, shutdown), BackBufferRecordingServiceHostIdentity.BaseUri);
				host.AddServiceEndpoint(typeof(IBackBufferRecordingServiceProxy), BackBufferRecordingServiceHostIdentity.Protocol, string.Empty);
				host.Open();
				hostToken.Set();

				shutdown.WaitOne();

				// Cleared before closing, so a client arriving now launches a new host.
				hostToken.Reset();
				host.Close();
			}
		}
	}
}
