/*
 * Progress snapshot for uploading several files one after another, combining the overall file
 * count with the current file's byte progress. YoutubeMultiUploadProgressReporter builds one for
 * each per-file report, and YoutubeMultiUploadTask builds one more after the last file.
 */
using System;
using System.Linq;
using DravoNia.Utils.Threading;

namespace DravoNia.Uploading {
    /// <summary>
    /// 複数の動画ファイルの順次アップロードの進捗状態を表現するクラス。
    /// </summary>
    public class YoutubeMultiUploadProgress : IProgress {

        /// <summary>
        /// 進捗状態を初期化します。
        /// </summary>
        /// <param name="totalCount">複数動画登録数。</param>
        /// <param name="uploadedCount">複数動画登録済数。</param>
        /// <param name="currentName">現在登録中ファイル名。</param>
        /// <param name="currentProgress">現在登録中ファイルの進捗状態。</param>
        public YoutubeMultiUploadProgress(
            int totalCount,
            int uploadedCount,
            string currentName,
            YoutubeUploadProgress currentProgress) {
            TotalCount = totalCount;
            UploadedCount = uploadedCount;
            CurrentName = currentName;
            CurrentProgress = currentProgress;
        }

        /// <summary>
        /// たどり着いているパーセンテージ(%)を取得します。
        /// </summary>
        public double ProgressPercentage {
            get {
                // No files means nothing to do, so this reads as complete rather than dividing by
                // zero.
                if (TotalCount <= 0) {
                    return 100;
                }
                // Counts finished files only and ignores CurrentProgress: 1 of 4 uploaded gives 25
                // even when the second file is half sent. The result is clamped to 0–100.
                return Math.Max(0, Math.Min(100, (double)UploadedCount / TotalCount * 100));
            }
        }

        /// <summary>
        /// 複数動画登録数を取得します。
        /// </summary>
        public int TotalCount {
            get;
            private set;
        }

        /// <summary>
        /// 複数動画登録済数を取得します。
        /// </summary>
        public int UploadedCount {
            get;
            private set;
        }
        
        /// <summary>
        /// 現在登録中ファイル名を取得します。
        /// </summary>
        public string CurrentName {
            get;
            private set;
        }
        
        /// <summary>
        /// 現在登録中ファイルの進捗状態を取得します。
        /// </summary>
        public YoutubeUploadProgress CurrentProgress {
            get;
            private set;
        }

    }
}
