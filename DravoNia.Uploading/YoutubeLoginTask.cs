/*
 * Signs in to YouTube with a username and password and returns the account used for uploads. Run
 * builds a GData YouTube service from the product name and developer key, exchanges the
 * credentials for a client-login token, and uses that token to fetch the signed-in user's profile.
 * It then packs the token and the profile's names into a YoutubeAccount.
 */
using System;
using System.Threading;
using DravoNia.Utils.Threading;
using Google.YouTube;
using Google.GData.YouTube;

namespace DravoNia.Uploading {
    /// <summary>
    /// ユーチューブにログインするタスク。
    /// </summary>
    internal class YoutubeLoginTask : IProgressiveTask<YoutubeAccount> {

        private readonly YoutubeProduct _product;

        private readonly YoutubeCredencial _credencial;

        /// <summary>
        /// ユーチューブにログインするタスクを初期化します。
        /// </summary>
        public YoutubeLoginTask(YoutubeProduct product, YoutubeCredencial credencial) {
            _product = product;
            _credencial = credencial;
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
        /// ユーチューブにログインします。
        /// </summary>
        /// <param name="reporter">処理の進捗レポートを通知するインターフェイス。</param>
        /// <param name="cancelToken">処理のキャンセルトークン。</param>
        /// <returns>ユーチューブのログイン情報。</returns>
        public YoutubeAccount Run(IProgressReporter reporter, ICancellationToken cancelToken) {
            YouTubeService service = new YouTubeService(_product.Name, _product.DeveloperKey);
            service.setUserCredentials(_credencial.Username, _credencial.Password);
            // YoutubeUploadStream later sends this token as GoogleLogin auth; it must be set on
            // the service before the profile request.
            string authToken = service.QueryClientLoginToken();

            service.SetAuthenticationToken(authToken);
            ProfileEntry profile =
                (ProfileEntry)service.Get("https://gdata.youtube.com/feeds/api/users/default?v=2");

            // Only a completion report is sent, and the cancel token is never checked.
            reporter.Report(new Progress(100));

            return new YoutubeAccount(
                authToken,
                profile.Firstname,
                profile.Lastname);
        }

    }
}
