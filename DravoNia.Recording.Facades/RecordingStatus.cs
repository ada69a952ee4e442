/*
 * Immutable snapshot of a recording's progress: a step, the output file path and the start time.
 * Recorders advance it by replacing the instance: the shared Stopped status, then
 * StartingWith(path), then StartedAt(time), which keeps the path.
 */
using System;

namespace DravoNia.Recording.Facades
{
    public class RecordingStatus
    {
        #region Constructors

        static RecordingStatus()
        {
            // The shared stopped status has no file path and DateTime.MinValue as its time.
            _stopped = new RecordingStatus(RecordingStep.Stopped, null, DateTime.MinValue);
        }

        private RecordingStatus(RecordingStep recordingStep,
                                string filePath,
                                DateTime startDateTime)
        {
            _recordingStep = recordingStep;
            _filePath = filePath;
            _startDateTime = startDateTime;
        }

        #endregion

        #region Fields

        private static readonly RecordingStatus _stopped;
        private readonly string _filePath;
        private readonly RecordingStep _recordingStep;
        private readonly DateTime _startDateTime;

        #endregion

        #region Properties

        public RecordingStep RecordingStep
        {
            get { return _recordingStep; }
        }

        public bool IsStopped
        {
            // Only the Stopped step counts as stopped, so a Starting status already blocks a new
            // start in the recorders.
            get { return RecordingStep == RecordingStep.Stopped; }
        }

        public string FilePath
        {
            get { return _filePath; }
        }

        public DateTime StartDateTime
        {
            get { return _startDateTime; }
        }

        public static RecordingStatus Stopped
        {
            get { return _stopped; }
        }

        public static RecordingStatus StartingWith(string filePath)
        {
            // The start time stays DateTime.MinValue until StartedAt supplies the real one.
            return new RecordingStatus(RecordingStep.Starting,
                filePath, DateTime.MinValue);
        }

        public RecordingStatus StartedAt(DateTime startDateTime)
        {
            return new RecordingStatus(RecordingStep.Started, FilePath,
                                       startDateTime);
        }

        #endregion
    }
}
