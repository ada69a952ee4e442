/*
 * Saves one username/password pair per storage name as a file encrypted with the Windows data
 * protection API for the current user, under a per-company, per-application folder in local
 * application data. Store joins the two strings, encrypts them with the instance key as extra
 * entropy and writes <storageName>.auth. Restore reads, decrypts and splits that file, and
 * IsStored and Clear check for it or delete it. Every path goes through GetFilePath, which creates
 * the folder when it is missing.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Reflection;

namespace DravoNia.Uploading {
    /// <summary>
    /// ローカル マシン上に保存されている資格情報を操作するクラス。
    /// </summary>
    public class YoutubeCredencialStore {

        /// <summary>
        /// Base of the file name; this instance's file is always this value plus .auth.
        /// </summary>
        private readonly string _storageName;

        /// <summary>
        /// Encoded as UTF-16 and used as optional entropy; Restore needs the same key that Store
        /// used, or decryption fails.
        /// </summary>
        private readonly string _key;

        /// <summary>
        /// 資格情報ストアのインスタンスを初期化します。
        /// </summary>
        /// <param name="storageName">ストレージを一意に識別する名前。</param>
        /// <param name="key">暗号化に使う追加のエントロピー。</param>
        public YoutubeCredencialStore(string storageName, string key) {
            _storageName = storageName;
            _key = key;
        }

        /// <summary>
        /// アプリケーションのファイル名を取得します。<para/>
        /// この値はアプリケーション ストレージを一意に識別します。
        /// </summary>
        private static string ApplicationName {
            get {
                return Assembly.GetEntryAssembly().GetName().Name;
            }
        }

        /// <summary>
        /// アプリケーションの会社名を取得します。
        /// </summary>
        private static string CompanyName {
            get {
                object[] attrs =
                    Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                // Without an AssemblyCompanyAttribute the empty string is returned, and
                // SpecificPath then leaves out the company folder.
                if (0 == attrs.Length) {
                    return "";
                }
                return ((AssemblyCompanyAttribute)attrs[0]).Company;
            }
        }

        /// <summary>
        /// アプリケーションのファイル パスを取得します。<para/>
        /// このファイル パスはアプリケーション ストレージを一意に識別します。
        /// </summary>
        private static string SpecificPath {
            get {
                // The result is the base folder, then the company segment and the application
                // segment, each added only when non-empty.
                string basePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

                string path = basePath;

                string company = CompanyName;
                if (!string.IsNullOrEmpty(company)) {
                    path = Path.Combine(path, EscapeInvalidFileNameChars(company));
                }

                string application = ApplicationName;
                if (!string.IsNullOrEmpty(application)) {
                    path = Path.Combine(path, EscapeInvalidFileNameChars(application));
                }

                return path;
            }
        }

        /// <summary>
        /// 文字列中のファイル名として無効な文字をエスケープします。
        /// </summary>
        /// <param name="value">操作対象の文字列。</param>
        /// <returns>エスケープした文字列。</returns>
        private static string EscapeInvalidFileNameChars(string value) {
            char[] invalidChars = Path.GetInvalidFileNameChars();
            string buf = value;
            // Each invalid character becomes an underscore, so 'Foo:Bar' turns into 'Foo_Bar' and
            // the name stays a single path segment.
            foreach (char ch in invalidChars) {
                buf = buf.Replace(ch, '_');
            }

            return buf;
        }

        /// <summary>
        /// 指定したファイルのフル パスを取得します。<para/>
        /// パスにデータ保存用ディレクトリが含まれていません場合、そのディレクトリを作成します。
        /// </summary>
        /// <param name="file">パスを取得するファイル名。</param>
        /// <returns>フル パス。</returns>
        private static string GetFilePath(string file) {
            string dir = SpecificPath;
            // Every caller, including Exists and ReadFile, creates the folder on first use, so
            // merely checking for a file can create it.
            if (!Directory.Exists(dir)) {
                Directory.CreateDirectory(dir);
            }

            return Path.Combine(SpecificPath, file);
        }

        /// <summary>
        /// ローカルからファイルを読み込みます。<para/>
        /// ファイルみつからない場合は null を返します。
        /// </summary>
        /// <param name="file">読み込むファイル名。</param>
        /// <returns>読み込んだファイルのデータ、みつからない場合は null。</returns>
        private static byte[] ReadFile(string file) {
            string filepath = GetFilePath(file);
            // A missing file is the normal "nothing stored" case and yields null rather than an
            // exception.
            if (!File.Exists(filepath)) {
                return null;
            }

            return File.ReadAllBytes(filepath);
        }

        /// <summary>
        /// ローカルからファイルを削除します。
        /// </summary>
        /// <param name="file">削除ファイル名。</param>
        private static void DeleteFile(string file) {
            string filepath = GetFilePath(file);
            // Deleting a file that is absent does nothing.
            if (File.Exists(filepath)) {
                File.Delete(filepath);
            }
        }

        /// <summary>
        /// 指定したファイルが存在するかどうかを判断します。
        /// </summary>
        /// <param name="file">検索対象のファイル名。</param>
        /// <returns>指定したファイルが存在するかどうか。</returns>
        public static bool Exists(string file) {
            // Takes a bare file name, resolved inside the same application folder as the .auth
            // files.
            return File.Exists(GetFilePath(file));
        }
        
        /// <summary>
        /// 指定したファイルにデータを書き込みます。<para/>
        /// 既に存在する場合は上書き保存されます。
        /// </summary>
        /// <param name="file">書き込むファイル名。</param>
        /// <param name="contents">書き込むデータ。</param>
        private static void WriteFile(string file, byte[] contents) {
            string filepath = GetFilePath(file);

            // Replaces any existing file in full.
            File.WriteAllBytes(filepath, contents);
        }

        /// <summary>
        /// 資格情報を保存します。<para/>
        /// 保存時には暗号化してデータを保存します。
        /// </summary>
        /// <param name="credencial">保存する資格情報。</param>
        public void Store(YoutubeCredencial credencial) {
            // Username and password are joined with CRLF, the same separator Restore splits on.
            string body = credencial.Username + "\r\n" + credencial.Password;
            byte[] key = Encoding.Unicode.GetBytes(_key);
            
            // CurrentUser scope ties the ciphertext to the Windows user account, so another user
            // on the machine cannot decrypt it even with the same key.
            byte[] encrypted =
                ProtectedData.Protect(
                    Encoding.Unicode.GetBytes(body),
                    key,
                    DataProtectionScope.CurrentUser);

            string file = _storageName + ".auth";
            WriteFile(file, encrypted);
        }

        /// <summary>
        /// 保存されている資格情報を読み込みます。<para/>
        /// 読み込んだ結果は復号化した状態です。
        /// </summary>
        /// <returns>保存されている資格情報。保存されていない場合は null。</returns>
        public YoutubeCredencial Restore() {
            string file = _storageName + ".auth";
            byte[] encrypted = ReadFile(file);
            if (encrypted == null) {
                return null;
            }

            // Must match the bytes Store used as entropy; ProtectedData.Unprotect throws a
            // CryptographicException on a mismatch or a corrupted file.
            byte[] key = Encoding.Unicode.GetBytes(_key);
            byte[] decrypted =
                ProtectedData.Unprotect(
                    encrypted,
                    key,
                    DataProtectionScope.CurrentUser);
            // StringSplitOptions.None keeps empty entries, so an empty password still gives two
            // parts: 'user' followed by CRLF splits into 'user' and ''.
            string[] parts =
                Encoding.Unicode.GetString(decrypted).Split(
                    new string[] { "\r\n" },
                    StringSplitOptions.None);

            return new YoutubeCredencial(parts[0], parts[1]);
        }

        /// <summary>
        /// 資格情報が保存されるかどうかを取得します。<para/>
        /// 保存されているかどうかはメンバー変数 storageName を
        /// もとに判定されます。
        /// </summary>
        public bool IsStored {
            get {
                string file = _storageName + ".auth";
                // Only checks that the file exists; it does not try to decrypt it.
                return Exists(file);
            }
        }

        /// <summary>
        /// 保存されているすべての資格情報を消去します。
        /// </summary>
        public void Clear() {
            string file = _storageName + ".auth";
            DeleteFile(file);
        }

    }
}
