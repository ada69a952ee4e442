using DravoNia.Utils.Desktop;
using System;

namespace DravoNia.Recording.Facades {
	/// <summary>
	/// 録画機能を提供するインターフェイス
	/// </summary>
	public interface IRecorder: IDisposable {
		/// <summary>
		/// 1フレームあたりの平均時間を100ナノ秒単位で指定する。
		/// </summary>
		void SetFramerate(long avg100NsPerFrame);
		/// <summary>
		/// 録画の対象が設定されているか。
		/// </summary>
		bool HasTarget { get; }

		/// <summary>
		/// 録画対象のウィンドウが存在し、録画を続けられる状態か。
		/// </summary>
		bool IsAliveTarget { get; }

		/// <summary>
		/// 録画が可能な状態にあるか。
		/// </summary>
		bool CanRecording { get; }

		/// <summary>
		/// 録画対象のリセットを行う。
		/// </summary>
		/// <returns></returns>
		bool ResetTarget();

		/// <summary>
		/// 録画対象をターゲット指定に変更する。
		/// </summary>
		/// <param name="identity">対象ウィンドウとプロセスの識別情報</param>
		/// <returns></returns>
		bool SetTarget(IWindowProcessIdentity identity);

		/// <summary>
		/// 対象の準備状態を確認し、録画可能になった場合に true を返す。
		/// </summary>
		bool UpdateState(IWindowProcessIdentity identity);

		RecordingStatus RecordingStatus { get; }

		/// <summary>
		/// 録画を開始する
		/// </summary>
		void StartRecording(RecordSettings settings);

		/// <summary>
		/// 録画を終了する
		/// </summary>
		void StopRecording();

		/// <summary>
		/// 録画機能へイベントを通知する
		/// </summary>
		void HandleEvent();

		/// <summary>
		/// マイク使用の有無と使用するデバイスを設定する。
		/// </summary>
		void SetMicSettings(bool enabled, string deviceId);
	}
}
