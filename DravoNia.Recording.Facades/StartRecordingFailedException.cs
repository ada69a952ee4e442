/*
 * Exception a recorder throws when a recording cannot start. HybridRecorder catches it from the
 * back-buffer recorder and tries a window recorder instead. WindowRecorder wraps the underlying
 * error as the inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace DravoNia.Recording.Facades
{
    [Serializable]
    public class StartRecordingFailedException : Exception
    {
        public StartRecordingFailedException(string message)
            : base(message)
        {
        }

        public StartRecordingFailedException(string message, Exception ex)
            : base(message, ex)
        {
        }

        #region Constructors

        protected StartRecordingFailedException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
