namespace DravoNia.Recording.Applications.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DravoNia.Recording.Applications.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   SelsaFen に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ApplicationName {
            get {
                return ResourceManager.GetString("ApplicationName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   キャンセル に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ButtonCancel_Content {
            get {
                return ResourceManager.GetString("ButtonCancel.Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   閉じる に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ButtonClose_Content {
            get {
                return ResourceManager.GetString("ButtonClose.Content", resourceCulture);
            }
        }

        /// <summary>
        ///   編集 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ButtonEdit_Content {
            get {
                return ResourceManager.GetString("ButtonEdit.Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   いいえ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string buttonNo_Content {
            get {
                return ResourceManager.GetString("buttonNo.Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OK に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ButtonOK_Content {
            get {
                return ResourceManager.GetString("ButtonOK.Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   投稿する に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ButtonUpload_Content {
            get {
                return ResourceManager.GetString("ButtonUpload.Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   はい に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string buttonYes_Content {
            get {
                return ResourceManager.GetString("buttonYes.Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   音声禁止装置 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CheckBoxDuckingEnable_Content {
            get {
                return ResourceManager.GetString("CheckBoxDuckingEnable.Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マイクオン／オフ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CheckBoxMicOnOff_Content {
            get {
                return ResourceManager.GetString("CheckBoxMicOnOff.Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   描画 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CheckBoxStatusDrawing_Content {
            get {
                return ResourceManager.GetString("CheckBoxStatusDrawing.Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フレームレート補完をする に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CheckBoxVideoFrameInterpolationEnabled_Content {
            get {
                return ResourceManager.GetString("CheckBoxVideoFrameInterpolationEnabled.Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   DirectX/OpenGL に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string FileListItem_RecMode_DirectXOpenGLMode {
            get {
                return ResourceManager.GetString("FileListItem_RecMode_DirectXOpenGLMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ウィンドウ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string FileListItem_RecMode_WindowMode {
            get {
                return ResourceManager.GetString("FileListItem_RecMode_WindowMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   互換性のヘルプ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string GroupBoxCompatibility_Header {
            get {
                return ResourceManager.GetString("GroupBoxCompatibility.Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マイク設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string GroupBoxMicSettings_Header {
            get {
                return ResourceManager.GetString("GroupBoxMicSettings.Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   キャプチャモード に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string GroupBoxRecMode_Header {
            get {
                return ResourceManager.GetString("GroupBoxRecMode.Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   保存フォルダ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string GroupBoxSaveDirectory_Header {
            get {
                return ResourceManager.GetString("GroupBoxSaveDirectory.Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ショートカットキー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string GroupBoxShortCutKeys_Header {
            get {
                return ResourceManager.GetString("GroupBoxShortCutKeys.Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   描画設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string GroupBoxStatusDrawing_Header {
            get {
                return ResourceManager.GetString("GroupBoxStatusDrawing.Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ビデオ設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string GroupBoxVideo_Header {
            get {
                return ResourceManager.GetString("GroupBoxVideo.Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   YouTube Loiloのアカウントからログアウトする に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HyperlinkLogout_Run_Text {
            get {
                return ResourceManager.GetString("HyperlinkLogout.Run.Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   カテゴリ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelCategory_Content {
            get {
                return ResourceManager.GetString("LabelCategory.Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サウンド録音デバイス に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelConboBoxDevices_Content {
            get {
                return ResourceManager.GetString("LabelConboBoxDevices.Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   説明 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelDescription_Content {
            get {
                return ResourceManager.GetString("LabelDescription.Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   タグ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelTag_Content {
            get {
                return ResourceManager.GetString("LabelTag.Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   タイトル に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelTitle_Content {
            get {
                return ResourceManager.GetString("LabelTitle.Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ボリュメータ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelVolumeIndicator_Content {
            get {
                return ResourceManager.GetString("LabelVolumeIndicator.Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   録画ファイルを削除してよろしいですか？ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainWindow_buttonDelete_Click_ConfirmDeletingFiles {
            get {
                return ResourceManager.GetString("MainWindow_buttonDelete_Click_ConfirmDeletingFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   録画ファイルの削除に失敗しました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainWindow_buttonDelete_Click_FailedToDeletingFiles {
            get {
                return ResourceManager.GetString("MainWindow_buttonDelete_Click_FailedToDeletingFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   削除する録画動画を、リストで選択して下さい。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainWindow_buttonDelete_Click_SelectTargetBeforeDeleting {
            get {
                return ResourceManager.GetString("MainWindow_buttonDelete_Click_SelectTargetBeforeDeleting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   録画を開始できませんでした。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainWindow_ToggleRec_FailedToStartRecording {
            get {
                return ResourceManager.GetString("MainWindow_ToggleRec_FailedToStartRecording", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ログイン情報が取得できません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainWindow_Upload_FailedToAuthorize {
            get {
                return ResourceManager.GetString("MainWindow_Upload_FailedToAuthorize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   投稿する録画動画を、リストで選択して下さい。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainWindow_Upload_SelectTargetBeforeUploading {
            get {
                return ResourceManager.GetString("MainWindow_Upload_SelectTargetBeforeUploading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   録画の停止に失敗しました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainWindow_WndProc_FailedToStopRecording {
            get {
                return ResourceManager.GetString("MainWindow_WndProc_FailedToStopRecording", resourceCulture);
            }
        }
        
        /// <summary>
        ///   編集{K} に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuItemEdit_Header {
            get {
                return ResourceManager.GetString("MenuItemEdit.Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   投稿する{P} に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuItemUpload_Header {
            get {
                return ResourceManager.GetString("MenuItemUpload.Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   保存先フォルダが存在しません。デフォルトの保存先フォルダを指定して下さい。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionWindow_Window_Closing_SavingFolderIsNotExist {
            get {
                return ResourceManager.GetString("OptionWindow_Window_Closing_SavingFolderIsNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   保存先フォルダを選択して下さい。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionWindow_Window_Closing_SelectSavingFolder {
            get {
                return ResourceManager.GetString("OptionWindow_Window_Closing_SelectSavingFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   限定公開 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string RadioButtonPrivate_Content {
            get {
                return ResourceManager.GetString("RadioButtonPrivate.Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   全体公開 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string RadioButtonPublic_Content {
            get {
                return ResourceManager.GetString("RadioButtonPublic.Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   DirectX / OpenGL に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string RecorderModeTranslator_RecorderModeToString_DirectX_OpenGL {
            get {
                return ResourceManager.GetString("RecorderModeTranslator_RecorderModeToString_DirectX_OpenGL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   自由なウインドウ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string RecorderModeTranslator_RecorderModeToString_Window {
            get {
                return ResourceManager.GetString("RecorderModeTranslator_RecorderModeToString_Window", resourceCulture);
            }
        }
        
        /// <summary>
        ///   単一キャプチャ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string RecorderModeTranslator_RecorderModeToString_WindowOnlyTarget {
            get {
                return ResourceManager.GetString("RecorderModeTranslator_RecorderModeToString_WindowOnlyTarget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   入力画面に合わせる に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ResolutionPresetTranslator_PresetToString_Original {
            get {
                return ResourceManager.GetString("ResolutionPresetTranslator_PresetToString_Original", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Youtube の動画を、Dravonia/ゲームレコーダー から投稿する為のアカウントを取得する。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string RunYoutubeBecomMember {
            get {
                return ResourceManager.GetString("RunYoutubeBecomMember", resourceCulture);
            }
        }
        
        /// <summary>
        ///   次回以降は入力を省略する に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SaveAccountCheckBox_Content {
            get {
                return ResourceManager.GetString("SaveAccountCheckBox.Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   選択 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TextBlockButtonSelectText_Text {
            get {
                return ResourceManager.GetString("TextBlockButtonSelectText.Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   (標準の録音デバイスを使用する) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TextBlockDefaultDevice_Text {
            get {
                return ResourceManager.GetString("TextBlockDefaultDevice.Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フォルダ: に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TextBlockFolderLabel_Text {
            get {
                return ResourceManager.GetString("TextBlockFolderLabel.Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フレームレート に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TextBlockFramerateLabel_Text {
            get {
                return ResourceManager.GetString("TextBlockFramerateLabel.Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ここに説明文が表示されます に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TextBlockMessage_Text {
            get {
                return ResourceManager.GetString("TextBlockMessage.Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///  のアップデートが利用可能です。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TextBlockNewVersionAvailableMessage_Text {
            get {
                return ResourceManager.GetString("TextBlockNewVersionAvailableMessage.Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   画質 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TextBlockQualityLabel_Text {
            get {
                return ResourceManager.GetString("TextBlockQualityLabel.Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ここに説明文が表示されます に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TextBlockRecModeDescription_Text {
            get {
                return ResourceManager.GetString("TextBlockRecModeDescription.Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   解像度 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TextBlockResolutionLabel_Text {
            get {
                return ResourceManager.GetString("TextBlockResolutionLabel.Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   録画開始/停止 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TextBlockShortCutKeyRecLabel_Text {
            get {
                return ResourceManager.GetString("TextBlockShortCutKeyRecLabel.Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   録画対象 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TextBlockTargetLabel_Text {
            get {
                return ResourceManager.GetString("TextBlockTargetLabel.Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パスワード に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TextBlockYoutubePasswordText {
            get {
                return ResourceManager.GetString("TextBlockYoutubePasswordText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ユーザーID に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TextBlockYoutubeUserIdText {
            get {
                return ResourceManager.GetString("TextBlockYoutubeUserIdText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   画面
        ///プロセス名: から選択して、対象のファイル名を直接入力して下さい。
        /// に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TextBoxTarget_Text {
            get {
                return ResourceManager.GetString("TextBoxTarget.Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   [自動取得] に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string WindowProcessIdentityItem_WindowProcessIdentityItem_Auto {
            get {
                return ResourceManager.GetString("WindowProcessIdentityItem_WindowProcessIdentityItem_Auto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   #Dravonia #ゲームレコーダー #ゲーム実況 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string YoutubeUploadSettingsWindow__categoryListTask_RunCompleted_DefaultYoutubeUploadDescription {
            get {
                return ResourceManager.GetString("YoutubeUploadSettingsWindow__categoryListTask_RunCompleted_DefaultYoutubeUploadDes" +
                        "cription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ゲームレコーダーで撮影した動画 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string YoutubeUploadSettingsWindow__categoryListTask_RunCompleted_DefaultYoutubeUploadTitle {
            get {
                return ResourceManager.GetString("YoutubeUploadSettingsWindow__categoryListTask_RunCompleted_DefaultYoutubeUploadTitl" +
                        "e", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ログインに失敗しました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string YoutubeUploadSettingsWindow__loginTaskRunner_RunCompleted_Failed {
            get {
                return ResourceManager.GetString("YoutubeUploadSettingsWindow__loginTaskRunner_RunCompleted_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アカウント： に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string YoutubeUploadSettingsWindow__UserNameFormat {
            get {
                return ResourceManager.GetString("YoutubeUploadSettingsWindow__UserNameFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   投稿に失敗しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string YoutubeUploadWindow__uploader_RunCompleted_Upload_to_Youtube_has_failed {
            get {
                return ResourceManager.GetString("YoutubeUploadWindow__uploader_RunCompleted_Upload_to_Youtube_has_failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   投稿が完了しました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string YoutubeUploadWindow__uploader_RunCompleted_UploadingCompleted {
            get {
                return ResourceManager.GetString("YoutubeUploadWindow__uploader_RunCompleted_UploadingCompleted", resourceCulture);
            }
        }
    }
}
