/*
 * Checks the recording value rules by building values directly and asserting on them, with no
 * state shared between tests. RecordSettings makes a postfixed copy of itself, and the fps,
 * resolution and recorder-mode presets map to numbers or fall back on out-of-range input. JPEG
 * quality is stepped and clipped, and RecordingStatus moves from stopped to starting to started.
 */
using System;
using System.IO;
using System.Linq;
using DravoNia.Recording;
using DravoNia.Recording.Facades;
using DravoNia.Utils.Interop;
using Xunit;

namespace DravoNia.Tests
{
	public class RecordingRulesTests
	{
		[Fact]
		public void PostfixGoesBeforeTheExtensionAndKeepsTheRest()
		{
			// The postfix is expected just before the extension, so "game_20240101_120000.avi"
			// becomes "game_20240101_120000F.avi" in the same folder.
			var path = Path.Combine(Path.GetTempPath(), "v", "game_20240101_120000.avi");
			// Arguments in order are path, size, 100-ns ticks per frame, JPEG quality, encode
			// async depth, deliver timeout in milliseconds and interpolation flag; the asserts
			// below check that each one is carried over.
			var settings = new RecordSettings(path, new Int32Size(1280, 720), 333333, 80, 4, 1000, true);
			var result = settings.AppendFileNamePostfix("F");
			Assert.Equal(Path.Combine(Path.GetTempPath(), "v", "game_20240101_120000F.avi"), result.FilePath);
			Assert.Equal(1280, result.Size.Width);
			Assert.Equal(720, result.Size.Height);
			Assert.Equal(333333, result.Avg100NsPerFrame);
			Assert.Equal(80, result.JpegQuality);
			Assert.Equal(4, result.MaxVideoEncodeAsyncDepth);
			Assert.Equal(1000, result.VideoDeliverTimeoutMilliseconds);
			Assert.True(result.VideoFrameInterpolationEnabled);
			// The source settings keep their path, so AppendFileNamePostfix returns a new value
			// and leaves this one as it was.
			Assert.Equal(path, settings.FilePath);
		}

		[Fact]
		public void FpsPresetsGiveFrameTimesAndFallBack()
		{
			// Frame times are in 100-ns ticks, and 10,000,000 ticks make one second: 1 fps gives
			// 10,000,000 and 30 fps gives 333,333.
			Assert.Equal(333333, FpsPreset._30.PresetToAvg100NsPerFrame());
			Assert.Equal(333667, FpsPreset._29_970.PresetToAvg100NsPerFrame());
			Assert.Equal(166666, FpsPreset._60.PresetToAvg100NsPerFrame());
			Assert.Equal(10000000, FpsPreset._1.PresetToAvg100NsPerFrame());
			// An undefined preset value gives a rate of 1.0.
			Assert.Equal(1.0, ((FpsPreset)99).PresetToValue());
			// PresetAt maps an index to a preset, and an index out of range (99) falls back to
			// _30.
			Assert.Equal(FpsPreset._30, FpsPresetConverter.PresetAt((int)FpsPreset._30));
			Assert.Equal(FpsPreset._23_976, FpsPresetConverter.PresetAt(7));
			Assert.Equal(FpsPreset._30, FpsPresetConverter.PresetAt(99));
		}

		[Fact]
		public void ResolutionPresetsGiveSizesAndFallBackToOriginal()
		{
			var size = ResolutionPreset._1280x_720.PresetToSize();
			Assert.Equal(1280, size.Width);
			Assert.Equal(720, size.Height);
			Assert.Equal(854, ResolutionPreset.__854x_480.PresetToSize().Width);
			// Original and undefined values both map to Int32Size.Empty.
			Assert.Equal(Int32Size.Empty, ResolutionPreset.Original.PresetToSize());
			Assert.Equal(Int32Size.Empty, ((ResolutionPreset)42).PresetToSize());
			Assert.Equal(ResolutionPreset.__640x_360, ResolutionPresetConverter.PresetAt(4));
			// A negative index falls back to Original.
			Assert.Equal(ResolutionPreset.Original, ResolutionPresetConverter.PresetAt(-1));
			Assert.Equal(RecorderMode.ScreenShot, RecorderModeConverter.PresetAt(2));
			Assert.Equal(RecorderMode.GrabBackBuffer, RecorderModeConverter.PresetAt(7));
		}

		[Fact]
		public void JpegQualityStepsDownFrom99AndClipsToThePresets()
		{
			// The expected list is 99 followed by 95, 90 and so on down to 5, which is twenty
			// values.
			var expected = new[] { 99 }.Concat(Enumerable.Range(1, 19).Reverse().Select(n => n * 5)).ToArray();
			Assert.Equal(expected, JpegQualityPreset.Enumerate().ToArray());
			// 97 is 2 away from both 95 and 99 and lands on 95; 98 is nearer 99; 2 is below every
			// preset and rises to 5.
			Assert.Equal(95, JpegQualityPreset.Clip(97));
			Assert.Equal(99, JpegQualityPreset.Clip(98));
			Assert.Equal(5, JpegQualityPreset.Clip(2));
			Assert.Equal(80, JpegQualityPreset.Clip(80));
			// Input outside 0–100 still clips to one of the presets.
			Assert.All(new[] { -10, 0, 33, 101, 1000 }, q => Assert.Contains(JpegQualityPreset.Clip(q), expected));
		}

		[Fact]
		public void StatusGoesFromStartingToStartedKeepingThePath()
		{
			Assert.True(RecordingStatus.Stopped.IsStopped);
			Assert.Null(RecordingStatus.Stopped.FilePath);

			// A starting status has a path but no start time yet, so StartDateTime stays
			// DateTime.MinValue.
			var starting = RecordingStatus.StartingWith("a.avi");
			Assert.False(starting.IsStopped);
			Assert.Equal(RecordingStep.Starting, starting.RecordingStep);
			Assert.Equal(DateTime.MinValue, starting.StartDateTime);

			var at = new DateTime(2024, 1, 2, 3, 4, 5);
			var started = starting.StartedAt(at);
			Assert.Equal(RecordingStep.Started, started.RecordingStep);
			Assert.Equal("a.avi", started.FilePath);
			Assert.Equal(at, started.StartDateTime);
			// StartedAt returns a new status, and the starting value keeps its step.
			Assert.Equal(RecordingStep.Starting, starting.RecordingStep);
		}
	}
}
