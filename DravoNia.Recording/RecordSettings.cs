/*
 * Holds the serializable, immutable parameters for one recording, passed through StartRecording:
 * output path, frame size, per-frame duration, JPEG quality and encoder limits;
 * AppendFileNamePostfix derives a copy that differs only in file name.
 */
using System;

namespace DravoNia.Recording
{
    using System.IO;

    using Utils.Interop;

    /// <summary>
    /// Private setters still write backing fields, and those fields are serialized.
    /// </summary>
    [Serializable]
    public class RecordSettings
    {
        public RecordSettings(
            string filePath,
            Int32Size size,
            long avg100NsPerFrame,
            int jpegQuality,
            int maxVideoEncodeAsyncDepth,
            int videoDeliverTimeoutMilliseconds,
            bool videoFrameInterpolationEnabled)
        {
            VideoFrameInterpolationEnabled = videoFrameInterpolationEnabled;
            FilePath = filePath;
            Size = size;
            Avg100NsPerFrame = avg100NsPerFrame;
            JpegQuality = jpegQuality;
            MaxVideoEncodeAsyncDepth = maxVideoEncodeAsyncDepth;
            VideoDeliverTimeoutMilliseconds = videoDeliverTimeoutMilliseconds;
        }

        public string FilePath { get; private set; }

        public Int32Size Size { get; private set; }

        public long Avg100NsPerFrame { get; private set; }

        public int JpegQuality { get; private set; }

        public int MaxVideoEncodeAsyncDepth { get; private set; }

        public int VideoDeliverTimeoutMilliseconds { get; private set; }

        public bool VideoFrameInterpolationEnabled { get; private set; }

        /// <summary>
        /// For example, "C:\rec\out.avi" with postfix "_2" gives "C:\rec\out_2.avi"; the postfix
        /// goes before the extension, and a path without an extension simply ends with the postfix.
        /// </summary>
        public RecordSettings AppendFileNamePostfix(string postfix)
        {
            string dir = Path.GetDirectoryName(FilePath);
            string fileName = Path.GetFileNameWithoutExtension(FilePath);
            string ext = Path.GetExtension(FilePath);
            string dest = Path.Combine(dir, string.Format("{0}{1}{2}", fileName, postfix, ext));

            // Returns a new object and leaves this one unchanged, copying every other setting as
            // it is.
            return new RecordSettings(
                dest,
                Size,
                Avg100NsPerFrame,
                JpegQuality,
                MaxVideoEncodeAsyncDepth,
                VideoDeliverTimeoutMilliseconds,
                VideoFrameInterpolationEnabled);
        }
    }
}
