/*
 * Uploads a list of files to YouTube one at a time, all with the same metadata, by running a
 * YoutubeUploadTask for each file on the current thread. Each file gets its own reporter, which
 * tags byte progress with the file's position and name. A final report marks all files done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DravoNia.Utils.Threading;
using Google.YouTube;
using System.IO;

namespace DravoNia.Uploading {
    /// <summary>
    /// ユーチューブへの複数動画ファイルの順次アップロードのタスク。<para/>
    /// 動画情報はすべて同一のものを使用する。
    /// </summary>
    internal class YoutubeMultiUploadTask : IProgressiveTask<NullResult> {

        /// <summary>
        /// Read in list order; its Count is the total shown in every report.
        /// </summary>
        private readonly IList<string> _files;

        private readonly YoutubeProduct _product;

        private readonly YoutubeAccount _account;

        private readonly YoutubeMetadata _metadata;
        
        /// <summary>
        /// ユーチューブの複数動画ファイルの順次アップロードのタスクを初期化します。
        /// </summary>
        /// <param name="product">プロダクト情報。</param>
        /// <param name="account">ユーチューブアカウント情報。</param>
        /// <param name="metadata">動画情報。</param>
        /// <param name="files">動画ファイルパス群。</param>
        public YoutubeMultiUploadTask(
            YoutubeProduct product,
            YoutubeAccount account,
            YoutubeMetadata metadata,
            IList<string> files) {

            _product = product;
            _account = account;
            _metadata = metadata;
            _files = files;
        }

        /// <summary>
        /// タスクの実行方法を取得します。<para/>
        /// この処理は MTA 状態で実行します。
        /// </summary>
        public ApartmentState ApartmentState
        {
            get { return ApartmentState.MTA; }
        }

        /// <summary>
        /// ユーチューブへビデオクリップをアップロードします。
        /// </summary>
        /// <param name="reporter">処理の進捗レポートを通知するインターフェイス。</param>
        /// <param name="cancelToken">処理のキャンセルトークン。</param>
        /// <returns>ダミー。</returns>
        public NullResult Run(IProgressReporter reporter, ICancellationToken cancelToken) {
            int uploadedCount = 0;
            foreach (string filePath in _files) {
                // uploadedCount here is the number of files finished before this one, so the third
                // file of five reports 2 of 5.
                YoutubeMultiUploadProgressReporter fileReporter =
                    new YoutubeMultiUploadProgressReporter(
                        reporter,
                        _files.Count,
                        uploadedCount,
                        Path.GetFileName(filePath));

                YoutubeUploadTask uploadTask =
                    new YoutubeUploadTask(_product, _account, _metadata, filePath);
                // Runs synchronously. An exception from the upload or from cancellation propagates
                // out, and the remaining files are not uploaded.
                uploadTask.Run(fileReporter, cancelToken);

                // Counted only after the upload returns, so a failed file never counts as
                // uploaded.
                uploadedCount += 1;
            }

            // A last report with every file finished, so the count and percentage reach the total.
            reporter.Report(new YoutubeMultiUploadProgress(_files.Count, uploadedCount, null, new YoutubeUploadProgress(0, 0)));

            return NullResult.Null;
        }

    }
}
