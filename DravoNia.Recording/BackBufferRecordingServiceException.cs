/*
 * Declares a serializable exception that carries only a message and an optional inner cause,
 * adding no fields beyond Exception.
 */
namespace DravoNia.Recording {
	using System;
	using System.Runtime.Serialization;

	[Serializable()]
	public class BackBufferRecordingServiceException : Exception {
		public BackBufferRecordingServiceException(String message)
		: base(message) {
		}

		public BackBufferRecordingServiceException(String message, Exception inner)
		: base(message, inner) {
		}

		/// <summary>
		/// Rebuilds the exception from serialized data, as the Serializable attribute requires.
		/// </summary>
		protected BackBufferRecordingServiceException(SerializationInfo info, StreamingContext context)
		: base(info, context) {
		}
	}
}
