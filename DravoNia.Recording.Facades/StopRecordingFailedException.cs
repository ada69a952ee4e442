/*
 * Exception type for a failed stop. RecordingFacade catches it while resetting a target or
 * changing microphone settings, logs it and carries on, so a failed stop does not block those
 * changes.
 */
using System;
using System.Runtime.Serialization;

namespace DravoNia.Recording.Facades
{
    [Serializable]
    public class StopRecordingFailedException : Exception
    {
        #region Constructors

        public StopRecordingFailedException()
        {
        }

        public StopRecordingFailedException(string message)
            : base(message)
        {
        }

        public StopRecordingFailedException(string message,
                                            Exception inner)
            : base(message, inner)
        {
        }

        protected StopRecordingFailedException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
