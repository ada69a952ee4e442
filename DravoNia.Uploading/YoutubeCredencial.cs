namespace DravoNia.Uploading {
    /// <summary>
    /// YouTube の資格情報を表現するクラス。
    /// </summary>
    public class YoutubeCredencial {

        /// <summary>
        /// Holds the plain user name and password until sign-in or until they are stored encrypted.
        /// </summary>
        private readonly string _username;

        private readonly string _password;

        /// <summary>
        /// YouTube の資格情報を初期化します。
        /// </summary>
        /// <param name="username">ユーザー名。</param>
        /// <param name="password">パスワード。</param>
        public YoutubeCredencial(string username, string password) {
            // Values are kept as given with no null or empty check.
            _username = username;
            _password = password;
        }

        /// <summary>
        /// ユーザー名を取得します。
        /// </summary>
        public string Username {
            get {
                return _username;
            }
        }

        /// <summary>
        /// パスワードを取得します。
        /// </summary>
        public string Password {
            get {
                return _password;
            }
        }

    }
}
