using System;
using System.Linq;
using DravoNia.Recording.Applications;
using DravoNia.Recording.Applications.Properties;
using DravoNia.Recording.Facades;
using DravoNia.Utils.Web;
using Xunit;

namespace DravoNia.Tests
{
	public class UpdateCheckTests
	{
		/// <summary>
		/// Serves the reply from a loopback server and returns null whenever the parser refuses it,
		/// so refusals can be asserted as null.
		/// </summary>
		static UpdateNews Check(string reply)
		{
			using (var server = new LoopbackHttp(reply))
			{
				UpdateNews news;
				return UpdateNewsPerser.TryPerse(HttpUtils.GetXml(server.Url), out news) ? news : null;
			}
		}

		[Fact]
		public void NewerVersionFromTheServerIsOffered()
		{
			var news = Check("<News><Update Current_Version='1.2.0'><DLink><English>http://example.invalid/setup.exe</English></DLink></Update></News>");
			Assert.Equal(new Version(1, 2, 0), news.AppVersion);
			Assert.Equal("http://example.invalid/setup.exe", news.DownloadLink);
			// Only a strictly newer version is an update: 1.2.0 against 1.0.0 is offered, while an
			// equal 1.2.0 is not.
			Assert.True(news.IsNewUpdateAvailable(new Version(1, 0, 0)));
			Assert.False(news.IsNewUpdateAvailable(new Version(1, 2, 0)));
		}

		/// <summary>
		/// Each reply lacks one required part: the link, a non-empty link, a version of more than
		/// one part, or the Update element.
		/// </summary>
		[Theory]
		[InlineData("<news><update current_version='1.2.0'/></news>")]
		[InlineData("<news><update current_version='1.2.0'><dlink><english></english></dlink></update></news>")]
		[InlineData("<news><update current_version='1'><dlink><english>x</english></dlink></update></news>")]
		[InlineData("<news><dlink><english>x</english></dlink></news>")]
		public void IncompleteRepliesAreRefused(string reply)
		{
			Assert.Null(Check(reply));
		}
	}

	public class CommandLineArgsTests
	{
		[Fact]
		public void RelaunchArgumentsRoundTrip()
		{
			// The arguments pass through ToString and a split on spaces, so no single value may
			// contain a space. Negative and fractional positions must come back exactly.
			var args = new CommandLineArgs(new IntPtr(0x1234), 10.5, -20.25, RecorderMode.ScreenShot);
			var parsed = CommandLineArgs.Parse(args.ToString().Split(' '));
			Assert.False(parsed.IsNothing);
			Assert.Equal(new IntPtr(0x1234), parsed.WindowHandle);
			Assert.Equal(10.5, parsed.WindowStartupLeft);
			Assert.Equal(-20.25, parsed.WindowStartupTop);
			Assert.Equal(RecorderMode.ScreenShot, parsed.RecorderMode);
		}

		[Fact]
		public void PlainOrMalformedStartIsNothing()
		{
			Assert.True(CommandLineArgs.Parse(new string[0]).IsNothing);
			// One unknown mode name or one missing switch makes the whole parse Nothing rather
			// than a partial result.
			Assert.True(CommandLineArgs.Parse(new[] { "/hwnd:12", "/left:1", "/top:2", "/mode:Bogus" }).IsNothing);
			Assert.True(CommandLineArgs.Parse(new[] { "/hwnd:12", "/left:1", "/mode:WindowShot" }).IsNothing);
			// A plain start still carries GrabBackBuffer as its mode.
			Assert.Equal(RecorderMode.GrabBackBuffer, CommandLineArgs.Parse(new string[0]).RecorderMode);
		}
	}

	public class TargetListTests : IDisposable
	{
		/// <summary>
		/// Settings.Default is shared across the process. The lists are saved here and put back in
		/// Dispose after each test.
		/// </summary>
		readonly string _ignore = Settings.Default.IgnoreList;
		readonly string _force = Settings.Default.ForceWindowModeList;

		public void Dispose()
		{
			Settings.Default.IgnoreList = _ignore;
			Settings.Default.ForceWindowModeList = _force;
		}

		[Fact]
		public void ListsAreQuotedCsvMatchedWithoutCase()
		{
			// A quoted entry keeps its comma. Matching is on whole entries and ignores case, so
			// "Game" does not match "Game, The".
			Settings.Default.IgnoreList = "\"Game, The\",Explorer";
			Settings.Default.ForceWindowModeList = "mygame,\"other game\"";

			Assert.Equal(new[] { "Game, The", "Explorer" }, IgnoreTargetList.Enumerate());
			Assert.True(IgnoreTargetList.Contains("game, the"));
			Assert.True(IgnoreTargetList.Contains("EXPLORER"));
			Assert.False(IgnoreTargetList.Contains("Game"));
			Assert.True(ForceWindowModeTargetList.Contains("Other Game"));
			Assert.False(ForceWindowModeTargetList.Contains("explorer"));
		}

		[Fact]
		public void EmptySettingsMatchNothing()
		{
			// An empty setting gives no entries at all, not one empty entry, so even "" is not
			// contained.
			Settings.Default.IgnoreList = "";
			Settings.Default.ForceWindowModeList = "";
			Assert.Empty(IgnoreTargetList.Enumerate());
			Assert.False(IgnoreTargetList.Contains("explorer"));
			Assert.False(ForceWindowModeTargetList.Contains(""));
		}
	}

	public class TranslatorTests
	{
		[Fact]
		public void EveryPresetAndModeHasAText()
		{
			// "Unknown" is the fallback text, so every enum value needs a text of its own.
			Assert.All(Enum.GetValues(typeof(FpsPreset)).Cast<FpsPreset>(), p => Assert.NotEqual("Unknown", p.PresetToString()));
			Assert.All(Enum.GetValues(typeof(ResolutionPreset)).Cast<ResolutionPreset>(), p => Assert.NotEqual("Unknown", p.PresetToString()));
			Assert.All(Enum.GetValues(typeof(RecorderMode)).Cast<RecorderMode>(), m => Assert.False(string.IsNullOrEmpty(m.RecorderModeToString())));

			Assert.Equal("29.970", FpsPreset._29_970.PresetToString());
			Assert.Equal("720p（1280x720）", ResolutionPreset._1280x_720.PresetToString());
			Assert.Equal("入力画面に合わせる", ResolutionPreset.Original.PresetToString());
			Assert.Equal("DirectX / OpenGL", RecorderMode.GrabBackBuffer.RecorderModeToString());
			Assert.Equal("単一キャプチャ", RecorderMode.WindowShot.RecorderModeToString());
			Assert.Equal("自由なウインドウ", RecorderMode.ScreenShot.RecorderModeToString());
		}
	}
}
