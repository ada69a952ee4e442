/*
 * Byte progress of one file upload. YoutubeUploadTask reports it after each chunk, with the file
 * size and the running total sent.
 */
using System;
using System.Linq;
using DravoNia.Utils.Threading;

namespace DravoNia.Uploading {
    /// <summary>
    /// ユーチューブへのアップロードの進捗状態を表現するクラス。
    /// </summary>
    public class YoutubeUploadProgress : IProgress {

        /// <summary>
        /// 進捗状態を初期化します。
        /// </summary>
        /// <param name="totalBytes">送信総バイト数。</param>
        /// <param name="sentBytes">送信済バイト数。</param>
        public YoutubeUploadProgress(long totalBytes, long sentBytes) {
            // TotalBytes counts file bytes only, not the multipart header and footer around them.
            TotalBytes = totalBytes;
            SentBytes = sentBytes;
        }

        /// <summary>
        /// たどり着いているパーセンテージ(%)を取得します。
        /// </summary>
        public double ProgressPercentage {
            get {
                if (TotalBytes <= 0) {
                    return 100;
                }
                // The ratio is clamped to 0–1 before scaling, so 51,200 of 204,800 bytes gives 25;
                // a zero or negative total reads as 100.
                return Math.Max(0, Math.Min(1, (double)SentBytes / TotalBytes)) * 100;
            }
        }

        /// <summary>
        /// 送信総バイト数を取得します。
        /// </summary>
        public long TotalBytes {
            get;
            private set;
        }

        /// <summary>
        /// 送信済バイト数を取得します。
        /// </summary>
        public long SentBytes {
            get;
            private set;
        }

    }
}
