namespace DravoNia.Uploading {
    /// <summary>
    /// 動画の公開設定を表現する列挙型。
    /// </summary>
    public enum YoutubePrivacy {
		/// <summary>
		/// 動画を公開ビデオとして設定し、すべてのユーザーが表示できるようにします。
		/// </summary>
        Public = 0,
		/// <summary>
		/// 動画を非公開に設定します。
		/// </summary>
        Private = 1
    }
}
