/*
 * Turns per-file progress into multi-file progress. It is handed to a single-file upload as its
 * reporter; each report it receives is wrapped with the fixed file count, finished count and file
 * name, then forwarded to the outer reporter.
 */
using System;
using DravoNia.Utils.Threading;

namespace DravoNia.Uploading {
    /// <summary>
    /// 複数の動画ファイルの順次アップロードの進捗状態を通知するクラス。
    /// </summary>
    public class YoutubeMultiUploadProgressReporter : IProgressReporter {
        
        /// <summary>
        /// Set once per file; these values do not change while that file uploads.
        /// </summary>
        private readonly string _currentName;
        private readonly IProgressReporter _reporter;
        private readonly int _totalCount;
        private readonly int _uploadedCount;
        

        /// <summary>
        /// 進捗状態レポーターを初期化します。
        /// </summary>
        /// <param name="reporter">通知先レポーター。</param>
        /// <param name="totalCount">複数動画登録数。</param>
        /// <param name="uploadedCount">複数動画登録済数。</param>
        /// <param name="currentName">現在登録中ファイル名。</param>
        public YoutubeMultiUploadProgressReporter(IProgressReporter reporter, int totalCount, int uploadedCount, string currentName) {
            _totalCount = totalCount;
            _uploadedCount = uploadedCount;
            _currentName = currentName;
            _reporter = reporter;
        }

        /// <summary>
        /// 進捗状態を通知します。
        /// </summary>
        /// <param name="value">進捗状態。</param>
        public void Report(IProgress value) {
            // A value that is not a YoutubeUploadProgress becomes null here and is forwarded with
            // a null CurrentProgress rather than rejected.
            YoutubeUploadProgress uploadProgress = value as YoutubeUploadProgress;
            YoutubeMultiUploadProgress multiUploadProgress =
                new YoutubeMultiUploadProgress(
                    _totalCount,
                    _uploadedCount,
                    _currentName,
                    uploadProgress);

            _reporter.Report(multiUploadProgress);
        }

    }
}
