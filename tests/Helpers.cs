using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DravoNia.Utils.Threading;

namespace DravoNia.Tests
{
	/// <summary>
	/// Runs a ProgressiveTaskRunner as a window does: RunAsync on a thread whose synchronization
	/// context delivers the posted events in order on that thread, pumped until RunCompleted.
	/// </summary>
	sealed class Pump : SynchronizationContext
	{
		/// <summary>
		/// Post is called from the worker thread and drained here on the test thread, in the order
		/// posted.
		/// </summary>
		readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();

		public override void Post(SendOrPostCallback d, object state)
		{
			_queue.Add(() => d(state));
		}

		public static RunCompletedEventArgs<T> Run<T>(ProgressiveTaskRunner<T> runner, IProgressiveTask<T> task,
			Action<ProgressReportedEventArgs> onProgress = null)
		{
			var previous = Current;
			var pump = new Pump();
			// Installed before RunAsync, as the summary above describes.
			SetSynchronizationContext(pump);
			try
			{
				RunCompletedEventArgs<T> result = null;
				ProgressReportedEventHandler progress = (s, e) => { if (onProgress != null) onProgress(e); };
				RunCompletedEventHandler<T> completed = (s, e) => result = e;
				runner.ProgressReported += progress;
				runner.RunCompleted += completed;
				runner.RunAsync(task);
				Action next;
				// The 30-second limit applies to each wait for the next item, not to the whole
				// run.
				while (result == null && pump._queue.TryTake(out next, TimeSpan.FromSeconds(30)))
					next();
				// Handlers are removed because the same runner is reused by later Run calls.
				runner.ProgressReported -= progress;
				runner.RunCompleted -= completed;
				if (result == null)
					throw new TimeoutException();
				return result;
			}
			finally
			{
				// Restored even when the run times out.
				SetSynchronizationContext(previous);
			}
		}
	}

	/// <summary>
	/// An HttpListener on 127.0.0.1 answering every request with one body, keeping the request
	/// headers it saw.
	/// </summary>
	sealed class LoopbackHttp : IDisposable
	{
		readonly HttpListener _listener = new HttpListener();
		public readonly List<WebHeaderCollection> Requests = new List<WebHeaderCollection>();

		public LoopbackHttp(string body)
		{
			// Port 0 lets the system pick a free port, which is released again for the
			// HttpListener.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Url = string.Format("http://127.0.0.1:{0}/", ((IPEndPoint)probe.LocalEndpoint).Port);
			probe.Stop();
			_listener.Prefixes.Add(Url);
			_listener.Start();
			new Thread(() =>
			{
				try
				{
					// Close makes GetContext throw. The empty catch then ends this background
					// thread.
					while (true)
					{
						var context = _listener.GetContext();
						lock (Requests) Requests.Add((WebHeaderCollection)context.Request.Headers);
						var bytes = Encoding.UTF8.GetBytes(body);
						// The charset is declared so that non-ASCII bodies decode correctly on the
						// client.
						context.Response.ContentType = "text/xml; charset=UTF-8";
						context.Response.OutputStream.Write(bytes, 0, bytes.Length);
						context.Response.Close();
					}
				}
				catch (Exception)
				{
				}
			}) { IsBackground = true }.Start();
		}

		public string Url { get; private set; }

		public void Dispose()
		{
			_listener.Close();
		}
	}
}
