/*
 * Runs the YouTube client against a local GData replacement server: sign-in, multi-file upload
 * with progress, category listing with its fallback, and failing and cancelled runs. It also tests
 * the credential store and keyword validation. GDataFixture starts one server and client that
 * every test in UploadingTests shares. Tests therefore note Server.Uploads.Count first and skip
 * earlier entries. Each run goes through a ProgressiveTaskRunner passed to Pump.Run, which hands
 * back completion arguments for Result, Exception and IsCancelled. xUnit builds a new
 * UploadingTests per test, so Dispose removes that test's temp files.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Authentication;
using DravoNia.Uploading;
using DravoNia.Utils.Threading;
using GDataServer;
using Xunit;

namespace DravoNia.Tests
{
	public sealed class GDataFixture : IDisposable
	{
		/// <summary>
		/// Started once for the class and shared by all its tests, so state changed on it must be
		/// put back.
		/// </summary>
		public readonly GDataReplacementServer Server = GDataReplacementServer.Start();
		public readonly YoutubeServiceClient Client = new YoutubeServiceClient(new YoutubeProduct("DravoNia Game Recorder", "YOUR_YOUTUBE_DEVELOPER_KEY"));

		public void Dispose()
		{
			Server.Dispose();
		}
	}

	public class UploadingTests : IClassFixture<GDataFixture>, IDisposable
	{
		readonly GDataFixture _gdata;
		/// <summary>
		/// Every path made by MakeFile is recorded here so Dispose can delete it.
		/// </summary>
		readonly List<string> _files = new List<string>();

		public UploadingTests(GDataFixture gdata)
		{
			_gdata = gdata;
		}

		string MakeFile(int length)
		{
			var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".avi");
			// Bytes are i*7 truncated to a byte (i=37 gives 259, which becomes 3), so the content
			// varies and byte-for-byte comparison on the server side means something.
			File.WriteAllBytes(path, Enumerable.Range(0, length).Select(i => (byte)(i * 7)).ToArray());
			_files.Add(path);
			return path;
		}

		public void Dispose()
		{
			_files.ForEach(File.Delete);
		}

		static YoutubeMetadata Metadata(string title)
		{
			// "x" is short enough to be dropped and "speed<run>" loses its markup, so the server
			// is expected to see "game,speedrun".
			return new YoutubeMetadata(title, "desc", new[] { "game", "x", "speed<run>" }, "Games", YoutubePrivacy.Private);
		}

		RunCompletedEventArgs<NullResult> Upload(YoutubeAccount account, IList<string> files, Action<ProgressReportedEventArgs> onProgress = null)
		{
			using (var runner = new ProgressiveTaskRunner<NullResult>())
			{
				return Pump.Run(runner, _gdata.Client.CreateMultiUploadTask(account, Metadata("My play"), files), onProgress);
			}
		}

		[Fact]
		public void SignInGivesTheAccountAndEmptyPasswordIsRefused()
		{
			using (var runner = new ProgressiveTaskRunner<YoutubeAccount>())
			{
				var ok = Pump.Run(runner, _gdata.Client.CreateLoginTask(new YoutubeCredencial("player@example.com", "secret")));
				Assert.Null(ok.Exception);
				Assert.Equal("player", ok.Result.FirstName);
				Assert.False(string.IsNullOrEmpty(ok.Result.AuthToken));

				// A refused sign-in arrives in the completion's Exception as an
				// AuthenticationException instead of being thrown out of Pump.Run.
				var refused = Pump.Run(runner, _gdata.Client.CreateLoginTask(new YoutubeCredencial("player", "")));
				Assert.IsType<AuthenticationException>(refused.Exception);
			}
		}

		[Fact]
		public void TwoFilesReachTheServerWithTheMetadata()
		{
			// Two files of different sizes, 120,000 and 3,000 bytes, so their order and content
			// can be told apart on the server.
			var first = MakeFile(120000);
			var second = MakeFile(3000);
			var before = _gdata.Server.Uploads.Count;
			var progress = new List<YoutubeMultiUploadProgress>();

			var done = Upload(new YoutubeAccount("token", "a", "b"), new[] { first, second },
				e => progress.Add((YoutubeMultiUploadProgress)e.Progress));

			Assert.Null(done.Exception);
			Assert.False(done.IsCancelled);
			var uploads = _gdata.Server.Uploads.Skip(before).ToList();
			Assert.Equal(2, uploads.Count);
			Assert.Equal(File.ReadAllBytes(first), uploads[0].Video);
			Assert.Equal(File.ReadAllBytes(second), uploads[1].Video);
			// The upload slug is the file's name without its folder.
			Assert.Equal(Path.GetFileName(second), uploads[1].Slug);
			Assert.All(uploads, u =>
			{
				Assert.Equal("My play", u.Title);
				Assert.Equal("game,speedrun", u.Keywords);
				Assert.Equal("Games", u.Category);
				Assert.True(u.IsPrivate);
			});
			// The last report shows 100% with both files counted, and the Contains check below
			// proves that progress was also reported partway through the first file.
			Assert.Equal(100.0, progress.Last().CurrentProgress.ProgressPercentage);
			Assert.Equal(2, progress.Last().UploadedCount);
			Assert.Equal(2, progress.Last().TotalCount);
			Assert.Contains(progress, p => p.UploadedCount == 0 && p.CurrentProgress.ProgressPercentage < 100);
		}

		[Fact]
		public void CategoriesKeepTheAssignableOnesAndFallBackWhenUnreachable()
		{
			using (var runner = new ProgressiveTaskRunner<IList<YoutubeCategory>>())
			{
				var listed = Pump.Run(runner, _gdata.Client.CreateListCategoriesTask(CultureInfo.GetCultureInfo("en-US"))).Result;
				// The order and ids are those the replacement server lists as assignable; "Games"
				// shows the localized text "Gaming".
				Assert.Equal(new[] { "Film", "Autos", "Music", "Games", "People", "Tech" }, listed.Select(c => c.Id));
				Assert.Equal("Gaming", listed[3].Text);

				// With the server unreachable the client falls back to a single "People" category,
				// and finally turns the server back on because the fixture is shared.
				_gdata.Server.IsAvailable = false;
				try
				{
					var fallback = Pump.Run(runner, _gdata.Client.CreateListCategoriesTask(CultureInfo.GetCultureInfo("en-US"))).Result;
					Assert.Equal("People", fallback.Single().Id);
					Assert.Equal("People & Blog", fallback.Single().Text);
				}
				finally
				{
					_gdata.Server.IsAvailable = true;
				}
			}
		}

		[Fact]
		public void MissingTokenOrFileFailsTheRun()
		{
			var noToken = Upload(new YoutubeAccount(null, "a", "b"), new[] { MakeFile(1000) });
			Assert.IsType<YoutubeUploadFailedException>(noToken.Exception);

			var missing = Upload(new YoutubeAccount("token", "a", "b"), new[] { Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".avi") });
			Assert.IsType<YoutubeUploadFailedException>(missing.Exception);
			// A missing file surfaces as YoutubeUploadFailedException wrapping the
			// FileNotFoundException.
			Assert.IsType<FileNotFoundException>(missing.Exception.InnerException);
		}

		[Fact]
		public void CancellingMidUploadEndsCancelled()
		{
			var before = _gdata.Server.Uploads.Count;
			var runner = new ProgressiveTaskRunner<NullResult>();
			// 32 << 20 is 33,554,432 bytes, large enough that cancelling on the first progress
			// report stops the run mid-upload.
			var done = Pump.Run(runner, _gdata.Client.CreateMultiUploadTask(new YoutubeAccount("token", "a", "b"), Metadata("big"), new[] { MakeFile(32 << 20) }),
				e => runner.CancelAsync());
			Assert.True(done.IsCancelled);
			// A cancelled upload leaves no entry on the server.
			Assert.Equal(before, _gdata.Server.Uploads.Count);
			runner.Dispose();
		}
	}

	public class YoutubeStoreAndKeywordTests
	{
		[Fact]
		public void CredentialsAreStoredRestoredAndCleared()
		{
			// A fresh name on each run keeps earlier stored credentials from affecting IsStored.
			var store = new YoutubeCredencialStore("dravonia.tests." + Guid.NewGuid().ToString("N"), "entropy");
			Assert.False(store.IsStored);
			Assert.Null(store.Restore());

			// The password has an '@' and a tab so the round trip is shown to keep them.
			store.Store(new YoutubeCredencial("user@example.com", "p@ss\tword"));
			Assert.True(store.IsStored);
			var restored = store.Restore();
			Assert.Equal("user@example.com", restored.Username);
			Assert.Equal("p@ss\tword", restored.Password);

			store.Clear();
			Assert.False(store.IsStored);
		}

		[Fact]
		public void KeywordsDropShortOnesStripMarkupAndAreLimited()
		{
			// "a" is too short; quotes and angle brackets are stripped, so "x<y>\"z" gives "xyz";
			// the ideographic space becomes a plain space; "<>" and "" end up empty and are
			// dropped.
			Assert.Equal("ok,xyz,with space", YoutubeHelper.ValidateKeywords(new[] { "a", "ok", "x<y>\"z", "with\u3000space", "<>", "" }));
			// A 40-character keyword is cut to 30.
			Assert.Equal(new string('k', 30), YoutubeHelper.ValidateKeywords(new[] { new string('k', 40) }));
			// Thirty-byte keywords joined by commas stop at 500 bytes in all.
			Assert.Equal(500, YoutubeHelper.ValidateKeywords(Enumerable.Repeat(new string('k', 30), 40).ToList()).Length);
			// A Japanese keyword is cut on a character, never inside one: ten 3-byte characters.
			Assert.Equal(new string('あ', 10), YoutubeHelper.ValidateKeywords(new[] { new string('あ', 12) }));
		}
	}
}
