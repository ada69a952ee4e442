using System;

namespace DravoNia.Uploading {
    /// <summary>
    /// ユーチューブのカテゴリ情報を表現するクラス。
    /// </summary>
    public class YoutubeCategory {
        /// <summary>
        /// カテゴリ情報を初期化します。
        /// </summary>
        /// <param name="id">カテゴリＩＤ。</param>
        /// <param name="text">カテゴリ名。</param>
        public YoutubeCategory(string id, string text) {
            // Text may be null when the instance comes from OnlyId.
            Id = id;
            Text = text;
        }

        /// <summary>
        /// カテゴリＩＤを取得します。
        /// </summary>
        public string Id {
            get;
            private set;
        }
        
        /// <summary>
        /// カテゴリ名を取得します。
        /// </summary>
        public string Text {
            get;
            private set;
        }

        /// <summary>
        /// このインスタンスと他のオブジェクトが等しいかどうかを判断します。
        /// </summary>
        /// <param name="obj">現在のオブジェクトと比較するオブジェクト。</param>
        /// <returns>指定したオブジェクトが現在のオブジェクトと等しい場合は true、それ以外の場合は false。</returns>
        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }

            YoutubeCategory category = obj as YoutubeCategory;
            if (category == null) {
                return false;
            }

            // Equality and hashing use Id only, so a category with a null Text equals the full one
            // with the same Id.
            return Id.Equals(category.Id);
        }

        /// <summary>
        /// 既定のハッシュ関数として機能します。現在のオブジェクトの
        /// ハッシュ コードを取得します。
        /// </summary>
        /// <returns>ハッシュ コード。</returns>
        public override int GetHashCode() {
            // Id must not be null, or Equals and GetHashCode throw NullReferenceException.
            return Id.GetHashCode();
        }

        /// <summary>
        /// カテゴリ名が不明な場合に使用するインスタンスを作成します。
        /// </summary>
        /// <param name="id">指定したカテゴリＩＤのインスタンスを作成します。</param>
        /// <returns>指定したカテゴリＩＤのインスタンス。</returns>
        public static YoutubeCategory OnlyId(string id) {
            return new YoutubeCategory(id, null);
        }

    }
}
