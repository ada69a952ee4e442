/*
 * Tests the threading, scope and web helpers. ProgressiveTaskRunner runs an IProgressiveTask and
 * reports progress and completion. ResourceHandles and Detachable decide when IDisposable objects
 * are released. HttpQuerySplitter and HttpUtils parse query strings and fetch text or XML.
 * StepTask is the shared test task: it reports 50%, runs its replaceable Body with the cancel
 * token, then reports 100%, so each test changes only the body.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using DravoNia.Utils.SmartScopes;
using DravoNia.Utils.Threading;
using DravoNia.Utils.Web;
using Xunit;

namespace DravoNia.Tests
{
	public class ProgressiveTaskRunnerTests
	{
		sealed class StepTask : IProgressiveTask<int>
		{
			/// <summary>
			/// By default the body returns 42 at once, so a run yields 42 with reports of 50 and
			/// 100.
			/// </summary>
			public Func<ICancellationToken, int> Body = token => 42;
			public ApartmentState ApartmentState { get { return ApartmentState.MTA; } }

			public int Run(IProgressReporter reporter, ICancellationToken cancelToken)
			{
				reporter.Report(new Progress(50));
				var result = Body(cancelToken);
				reporter.Report(new Progress(100));
				return result;
			}
		}

		[Fact]
		public void RunsToResultWithProgressOnTheStartingThread()
		{
			var progress = new List<double>();
			var thread = Thread.CurrentThread.ManagedThreadId;
			using (var runner = new ProgressiveTaskRunner<int>())
			{
				var done = Pump.Run(runner, new StepTask(), e =>
				{
					// Progress callbacks are expected on the thread that started the run, not on
					// the worker.
					Assert.Equal(thread, Thread.CurrentThread.ManagedThreadId);
					progress.Add(e.Progress.ProgressPercentage);
				});
				Assert.Equal(42, done.Result);
				Assert.False(done.IsCancelled);
				Assert.Null(done.Exception);
				Assert.Equal(new[] { 50.0, 100.0 }, progress);
				Assert.False(runner.IsRunning);
			}
		}

		[Fact]
		public void CancelledAndFailedRunsAreReportedSo()
		{
			using (var runner = new ProgressiveTaskRunner<int>())
			{
				var task = new StepTask
				{
					Body = token =>
					{
						// The body waits up to ten seconds on the token's handle; cancelling at
						// the 50% report wakes it, and the throw below makes the run end as
						// cancelled, not failed.
						token.WaitHandle.WaitOne(TimeSpan.FromSeconds(10));
						token.ThrowIfCancellationRequested();
						return 1;
					}
				};
				var cancelled = Pump.Run(runner, task, e => runner.CancelAsync());
				Assert.True(cancelled.IsCancelled);
				Assert.Null(cancelled.Exception);

				// An exception from the body comes back in Exception with IsCancelled false.
				var failed = Pump.Run(runner, new StepTask { Body = token => { throw new InvalidOperationException("boom"); } });
				Assert.False(failed.IsCancelled);
				Assert.IsType<InvalidOperationException>(failed.Exception);
			}
		}

		[Fact]
		public void SecondRunWaitsForAndReplacesTheFirst()
		{
			var firstEnded = false;
			using (var release = new ManualResetEvent(false))
			using (var runner = new ProgressiveTaskRunner<int>())
			{
				var completions = new List<RunCompletedEventArgs<int>>();
				// Records every RunCompleted raise so the last assert can check that the first
				// run's completion never arrived.
				runner.RunCompleted += (s, e) => completions.Add(e);
				SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
				runner.RunAsync(new StepTask
				{
					Body = token =>
					{
						// release is never set, so the first body can end only through its token;
						// firstEnded being true after the second run shows the first was cancelled
						// and waited for.
						WaitHandle.WaitAny(new[] { token.WaitHandle, release });
						firstEnded = true;
						return 1;
					}
				});
				Assert.True(runner.IsRunning);

				var second = Pump.Run(runner, new StepTask { Body = token => 2 });
				Assert.True(firstEnded);
				Assert.Equal(2, second.Result);
				// The first run's completion is no longer delivered once it was replaced.
				Assert.DoesNotContain(completions, c => c.Result == 1);
			}
		}
	}

	public class SmartScopesTests
	{
		sealed class Handle : IDisposable
		{
			readonly List<string> _log;
			readonly string _name;
			public Handle(List<string> log, string name) { _log = log; _name = name; }
			public void Dispose() { _log.Add(_name); }
		}

		[Fact]
		public void ResourceHandlesReleaseInReverseOrderOnce()
		{
			var log = new List<string>();
			var handles = new ResourceHandles();
			handles.Add(new Handle(log, "a"));
			handles.Add(new Handle(log, "b"));
			handles.Dispose();
			handles.Dispose();
			// The second Dispose releases nothing more, and the handles go out newest first.
			Assert.Equal(new[] { "b", "a" }, log);
		}

		[Fact]
		public void DetachedObjectIsKeptAndAttachReleasesTheOldOne()
		{
			var log = new List<string>();
			Handle kept;
			using (var holder = Detachable.Attach(new Handle(log, "a")))
			{
				// Attaching "b" releases the "a" it replaces.
				holder.Attach(new Handle(log, "b"));
				Assert.Equal(new[] { "a" }, log);
				// Detach hands "b" back and clears Ref, so leaving the using block releases
				// nothing.
				kept = holder.Detach();
				Assert.Null(holder.Ref);
			}
			Assert.Equal(new[] { "a" }, log);
			Assert.NotNull(kept);

			// An object still attached when the scope ends is released then.
			using (Detachable.Attach(new Handle(log, "c")))
			{
			}
			Assert.Equal(new[] { "a", "c" }, log);
		}
	}

	public class WebTests
	{
		[Fact]
		public void QuerySplitterKeepsPairsDropsMalformedAndStartsAtIndex()
		{
			// Index 1 skips the '?'. The null lookups show that "x", with no '=', and "a=b=c",
			// with two, are not kept, and three entries remain.
			var q = HttpQuerySplitter.Split("?v=abc&x&a=b=c&=&feature=gd", 1);
			Assert.Equal("abc", q["v"]);
			Assert.Equal("gd", q["feature"]);
			Assert.Null(q["x"]);
			Assert.Null(q["a"]);
			Assert.Equal(3, q.Count);
			// A start index past the end of the text, or a null query, gives an empty result.
			Assert.Empty(HttpQuerySplitter.Split("v=1", 3));
			Assert.Empty(HttpQuerySplitter.Split(null));
		}

		[Fact]
		public void GetSendsTheLanguageAndGetXmlParses()
		{
			using (var server = new LoopbackHttp("<root><item>テスト</item></root>"))
			{
				var text = HttpUtils.Get(server.Url, new CultureInfo("ja-JP"));
				Assert.Contains("テスト", text);
				// The culture passed to Get is sent as the Accept-Language header.
				Assert.Equal("ja-JP", server.Requests[0]["Accept-Language"]);

				var xml = HttpUtils.GetXml(server.Url);
				// GetXml returns the root element, so "item" is read as its child, with the
				// Japanese text decoded intact.
				Assert.Equal("テスト", xml.Element("item").Value);
			}
		}
	}
}
