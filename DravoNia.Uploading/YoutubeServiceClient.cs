/*
 * Creates, but does not run, the YouTube tasks for listing categories, logging in, and uploading
 * one or several files. It holds only the product, which it passes to the login and upload tasks.
 * The caller runs the login task first, passes the resulting YoutubeAccount to the upload
 * factories, and then runs each returned task through the IProgressiveTask interface.
 */
using System.Collections.Generic;
using DravoNia.Utils.Threading;
using System.Globalization;

namespace DravoNia.Uploading {
    /// <summary>
    /// ユーチューブのサービスアクセスを操作するクライアント。
    /// </summary>
    public class YoutubeServiceClient {

        private readonly YoutubeProduct _product;

        /// <summary>
        /// ユーチューブのサービスアクセスを操作するクライアントを初期化します。
        /// </summary>
        /// <param name="product">対象プロダクト。</param>
        public YoutubeServiceClient(YoutubeProduct product) {
            // The only state, shared by the login and upload tasks that this client creates.
            _product = product;
        }

        /// <summary>
        /// ユーチューブのカテゴリ情報一覧を取得するタスクの作成。
        /// </summary>
        /// <param name="cultureInfo">呼び出し元のカルチャ情報。</param>
        /// <returns>ユーチューブのカテゴリ情報一覧を取得するタスク。</returns>
        public IProgressiveTask<IList<YoutubeCategory>> CreateListCategoriesTask(CultureInfo cultureInfo) {
            // The product is not used here; the category list is fetched with no account or token,
            // in the given culture.
            return new YoutubeCategoryListTask(cultureInfo);
        }

        /// <summary>
        /// ユーチューブにログインするタスクの作成。
        /// </summary>
        /// <param name="credencial">ユーチューブの資格情報。</param>
        /// <returns>ユーチューブにログインするタスク。</returns>
        public IProgressiveTask<YoutubeAccount> CreateLoginTask(
            YoutubeCredencial credencial) {
            return new YoutubeLoginTask(_product, credencial);
        }

        /// <summary>
        /// ユーチューブへビデオクリップをアップロードするタスクの作成。
        /// </summary>
        /// <param name="account">ユーチューブのアカウント情報。</param>
        /// <param name="metadata">ビデオに関するメタデータ。</param>
        /// <param name="filePath">アップロード対象のビデオファイルのパス。</param>
        /// <returns>ビデオクリップをアップロードするタスク。</returns>
        public IProgressiveTask<NullResult> CreateUploadTask(
            YoutubeAccount account,
            YoutubeMetadata metadata,
            string filePath) {
            return new YoutubeUploadTask(_product, account, metadata, filePath);
        }

        /// <summary>
        /// ユーチューブへ複数動画ファイルを順次アップロードするタスクの作成。<para/>
        /// 動画情報はすべて同一のものを使用する。
        /// </summary>
        /// <param name="account">ユーチューブのアカウント情報。</param>
        /// <param name="metadata">動画情報。</param>
        /// <param name="files">動画ファイルパス群。</param>
        /// <returns>複数動画ファイルを順次アップロードするタスク。</returns>
        public IProgressiveTask<NullResult> CreateMultiUploadTask(
            YoutubeAccount account,
            YoutubeMetadata metadata,
            IList<string> files) {
            // The same metadata is applied to every file in the list.
            return new YoutubeMultiUploadTask(_product, account, metadata, files);
        }

    }
}
