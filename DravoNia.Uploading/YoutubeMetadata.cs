using System.Collections.Generic;

namespace DravoNia.Uploading {
    /// <summary>
    /// ビデオに関するメタデータを表現するクラス。
    /// </summary>
    public class YoutubeMetadata {

        /// <summary>
        /// メタデータを初期化します。
        /// </summary>
        /// <param name="title">タイトル。</param>
        /// <param name="description">説明文。</param>
        /// <param name="tags">タグ。</param>
        /// <param name="categoryId">カテゴリＩＤ。</param>
        /// <param name="privacy">動画の公開設定。</param>
        public YoutubeMetadata(
            string title,
            string description,
            IList<string> tags,
            string categoryId,
            YoutubePrivacy privacy) {

            // Title, Description and Tags must not be null, because building the upload XML
            // measures or enumerates them.
            this.Title = title;
            this.Description = description;
            this.Tags = tags;
            // The category id is written to the upload XML as given, without checking it against
            // the fetched list.
            this.CategoryId = categoryId;
            // Only Private adds an element to the upload XML; Public adds nothing.
            this.Privacy = privacy;
        }

        /// <summary>
        /// タイトルを取得します。
        /// </summary>
        public string Title {
            get;
            private set;
        }

        /// <summary>
        /// 説明文を取得します。
        /// </summary>
        public string Description {
            get;
            private set;
        }

        /// <summary>
        /// タグを取得します。
        /// </summary>
        public IList<string> Tags {
            get;
            private set;
        }

        /// <summary>
        /// カテゴリＩＤを取得します。
        /// </summary>
        public string CategoryId {
            get;
            private set;
        }

        /// <summary>
        /// 動画の公開設定を取得します。
        /// </summary>
        public YoutubePrivacy Privacy {
            get;
            private set;
        }

    }
}
