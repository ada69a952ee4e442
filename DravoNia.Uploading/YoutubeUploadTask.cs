/*
 * Uploads one file to YouTube. Run opens a YoutubeUploadStream, which sends the request headers
 * and metadata, then pulls chunks from it until it returns 0, reporting cumulative byte progress
 * after each chunk. The using block disposes the stream whether the loop ends normally, by
 * cancellation or by an upload error.
 */
using System.Threading;
using DravoNia.Utils.Threading;
using Google.YouTube;
using log4net;
using System.Reflection;

namespace DravoNia.Uploading {
    /// <summary>
    /// ユーチューブへのアップロードのタスク。
    /// </summary>
    internal class YoutubeUploadTask : IProgressiveTask<NullResult> {

        private readonly ILog _log;

        private readonly YoutubeProduct _product;

        private readonly YoutubeAccount _account;

        private readonly YoutubeMetadata _metadata;

        private readonly string _filePath;

        /// <summary>
        /// ユーチューブのアップロードのタスクを初期化します。
        /// </summary>
        /// <param name="product">プロダクト情報。</param>
        /// <param name="account">ユーチューブアカウント情報。</param>
        /// <param name="metadata">動画情報。</param>
        /// <param name="filePath">アップロード対象のビデオファイルのパス。</param>
        public YoutubeUploadTask(
            YoutubeProduct product,
            YoutubeAccount account,
            YoutubeMetadata metadata,
            string filePath) {

            _log = LogManager.GetLogger(
                MethodBase.GetCurrentMethod().DeclaringType);

            _product = product;
            _account = account;
            _metadata = metadata;
            _filePath = filePath;
        }

        /// <summary>
        /// タスクの実行方法を取得します。<para/>
        /// この処理は MTA 状態で実行します。
        /// </summary>
        public ApartmentState ApartmentState {
            get {
                return ApartmentState.MTA;
            }
        }

        /// <summary>
        /// ユーチューブへビデオクリップをアップロードします。
        /// </summary>
        /// <param name="reporter">処理の進捗レポートを通知するインターフェイス。</param>
        /// <param name="cancelToken">処理のキャンセルトークン。</param>
        /// <returns>ダミー。</returns>
        public NullResult Run(IProgressReporter reporter, ICancellationToken cancelToken) {
            using (YoutubeUploadStream ustream =
                YoutubeUploadStream.Open(_product, _account, _metadata, _filePath)) {
                // Captured once; it is the file size, so the last progress report reads 100% when
                // every file byte has been sent.
                long totalBytes = ustream.TotalBytes;
                long sentTotalBytes = 0;
                for (; ; ) {
                    // Checked before every chunk, including the final call that sends the footer
                    // and waits for the reply, so a cancel takes effect between chunks.
                    cancelToken.ThrowIfCancellationRequested();

                    int sentBytes = ustream.UploadChunk();
                    // A 0 means the footer was sent and the server replied; that last step
                    // produces no progress report. An empty file comes straight here.
                    if (sentBytes <= 0) {
                        break;
                    }
                    sentTotalBytes += sentBytes;

                    reporter.Report(new YoutubeUploadProgress(totalBytes, sentTotalBytes));
                }

                return NullResult.Null;
            }
        }

    }

}
