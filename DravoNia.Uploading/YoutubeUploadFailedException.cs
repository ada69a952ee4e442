using System;
using System.Runtime.Serialization;

namespace DravoNia.Uploading {
    /// <summary>
    /// ユーチューブへのアップロード処理に失敗したときの例外を表現するクラス。
    /// </summary>
	[Serializable]
	public class YoutubeUploadFailedException : Exception {

        /// <summary>
        /// ユーチューブへのアップロードエラー情報を初期化します。
        /// </summary>
		public YoutubeUploadFailedException() {
		}

        /// <summary>
        /// ユーチューブへのアップロードエラー情報を初期化します。
        /// </summary>
        /// <param name="message">エラーメッセージ。</param>
		public YoutubeUploadFailedException(string message) : base(message) {
		}

        /// <summary>
        /// ユーチューブへのアップロードエラー情報を初期化します。
        /// </summary>
        /// <param name="message">エラーメッセージ。</param>
        /// <param name="inner">内部的な例外の原因。</param>
		public YoutubeUploadFailedException(string message, Exception inner) : base(message, inner) {
		}

        /// <summary>
        /// ユーチューブへのアップロードエラー情報を初期化します。
        /// </summary>
        /// <param name="info">スローされている例外に関する、シリアル化されたオブジェクト データを保持する
        /// SerializationInfo。</param>
        /// <param name="context">転送元または転送先に関するコンテキスト情報を含んでいる StreamingContext。</param>
		protected YoutubeUploadFailedException(SerializationInfo info, StreamingContext context) : base(info, context) {
		}
		
	}
}
