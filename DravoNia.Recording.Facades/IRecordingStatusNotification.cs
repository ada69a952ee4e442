/*
 * Exposes current recording status and events for recording start and stop.
 */
using System;

namespace DravoNia.Recording.Facades {
	public interface IRecordingStatusNotification {
		RecordingStatus RecordingStatus { get; }

		event EventHandler RecordingStarted;
		event EventHandler RecordingStopped;
	}
}
