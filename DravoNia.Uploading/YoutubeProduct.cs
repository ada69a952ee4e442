/*
 * Identifies the application to YouTube. The name and key are passed to the YouTube service at
 * login, and the key is also sent as the X-GData-Key header of each upload.
 */
namespace DravoNia.Uploading {
    /// <summary>
    /// ユーチューブでサポートするプロダクト情報を提供するクラス。
    /// </summary>
    public class YoutubeProduct {

        private readonly string _name;

        private readonly string _developerKey;

        /// <summary>
        /// ユーチューブでプロダクト情報を初期化します。
        /// </summary>
        /// <param name="name">プロダクト名。</param>
        /// <param name="developerKey">開発元のキー。</param>
        public YoutubeProduct(string name, string developerKey) {
            // Neither value is checked for null or empty.
            _name = name;
            _developerKey = developerKey;
        }

        /// <summary>
        /// プロダクト名を取得します。
        /// </summary>
        public string Name {
            get {
                return _name;
            }
        }

        /// <summary>
        /// 開発元のキーを取得します。
        /// </summary>
        public string DeveloperKey {
            get {
                return _developerKey;
            }
        }

    }
}
