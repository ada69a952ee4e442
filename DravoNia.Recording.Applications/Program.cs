/*
 * Starts the recording application as a single instance guarded by a named mutex, then runs the
 * WPF App until it closes. Startup goes in this order: culture settings, mutex acquisition,
 * log4net configuration, an optional settings upgrade, then the UI loop. However the UI ends, the
 * finally block saves settings, shuts down the back-buffer recording service through its proxy and
 * releases the mutex. Both unhandled-exception handlers check the shared _loggerConfigured flag,
 * so they log only once logging is set up, but they show a message box either way.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows;
using log4net;
using DravoNia.Recording.Clients;
using DravoNia.Recording.Applications.Properties;
using DravoNia.Utils.Desktop;
using DravoNia.Utils.Interop;

namespace DravoNia.Recording.Applications
{
	internal static class Program
	{
		// log4netが初期化されてからロガーを取得しないと、
		// ログ出力の構成設定ができないため、ここに保持しておくフィールドが必要です。
		private static bool _loggerConfigured = false;

		/// <summary>
		/// Runs Upgrade at most once, because the flag is set in finally even when Upgrade throws,
		/// so a failing upgrade is logged and not retried. The flag persists only because Main
		/// later calls Settings.Default.Save.
		/// </summary>
		private static void UpgradeSettings(ILog logger)
		{
			if (!Settings.Default.IsSettingUpgraded)
			{
				try
				{
					Settings.Default.Upgrade();
				}
				catch (Exception ex)
				{
					logger.Error(ex);
				}
				finally
				{
					Settings.Default.IsSettingUpgraded = true;
				}
			}
		}

		private static void MakeSureShutdownService(ILog logger)
		{
			try
			{
				Process process = null;

				// The Process is looked up before Shutdown is sent so the service can still be
				// waited on afterwards. If GetProcessById fails, Shutdown is still sent and only
				// the wait is skipped.
				using (ClientOf<IBackBufferRecordingServiceProxy> proxy = BackBufferRecordingServiceProvider.GetService())
				{
					int pid = proxy.Service.GetProcessId();
					try
					{
						process = Process.GetProcessById(pid);
					}
					catch (Exception ex)
					{
						logger.Error(ex);
					}

					proxy.Service.Shutdown();
				}

				if (process != null)
				{
					try
					{
						process.WaitForExit();
					}
					catch (Exception ex)
					{
						logger.Error(ex);
					}

					process.Dispose();
				}
			}
			catch (Exception ex)
			{
				// Failures are logged and swallowed because this runs inside Main's finally, ahead
				// of the mutex release.
				logger.Error(ex);
			}
		}

		[STAThread]
		public static void Main(string[] args)
		{

			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

			// カーソルの描画に使っているので、変えちゃらめ。
			// 変えたら WindowsFormsHost 周りでていぼーする。
			Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

			if (!String.IsNullOrEmpty(Settings.Default.OverrideUILang))
				Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(Settings.Default.OverrideUILang);

			const int MutexTimeout = 30000;

			using (var mutex = new Mutex(false, @"Local\6C921249-F70D-4050-AB0A-E5C8C6E212A0"))
			{
				var commandLine = CommandLineArgs.Parse(args);

				int timeout;
				// An AbandonedMutexException still grants ownership, so startup continues and the
				// finally block releases the mutex later.
				try
				{
					// この時間は起動直後にインストーラに特殊な起動方法で起動した場合の待ち時間として使用される。

					// コマンドライン引数なしで起動された場合は一切待たない。
					timeout = commandLine.IsNothing ? 0 : MutexTimeout;

					// For example, a plain launch gives a timeout of 0, so a second instance fails
					// WaitOne at once and returns before logging is configured. A launch with
					// arguments waits up to 30000 ms for the running instance to exit.
					if (!mutex.WaitOne(timeout, false))
					{
						mutex.Close();
						return;
					}
				}
				catch (AbandonedMutexException)
				{
				}

				log4net.Config.XmlConfigurator.Configure();
				_loggerConfigured = true;

				var logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

				logger.InfoFormat("[Application startup.]{0}{1}",
					ProcessProcessorArchitecture.Current,
					Advapi32.GetTokenElevationType() == Advapi32.TOKEN_ELEVATION_TYPE.TokenElevationTypeFull ? "(Administorator)" : String.Empty
				);

				try
				{
					if (commandLine.IsNothing)
					{
						UpgradeSettings(logger);
					}

					var app = new App();
					app.InitializeComponent();

					app.DispatcherUnhandledException += app_DispatcherUnhandledException;
					app.Run();
				}
				catch (Exception ex)
				{
					// 再配布パッケージで setup.exe が呼び出した DravoNia.Recording.GameReccorder.exe が実行時に
					// XamlParseException を発生させることがある。
					logger.Fatal("Unhandled exception occurred.", ex);
				}
				finally
				{
					logger.Info("[Application save settings and cleanup.]");

					try
					{
						Settings.Default.Save();
					}
					catch (Exception ex)
					{
						logger.Error(ex);
					}

					// Runs after Save and before ReleaseMutex, so an instance waiting on the mutex
					// starts only after the service has exited or the shutdown attempt has failed.
					MakeSureShutdownService(logger);

					logger.Info("[Application exit.]");

					mutex.ReleaseMutex();
					mutex.Close();
				}
			}
		}

		private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			// ExceptionObject is typed as object and need not be an Exception, which is why the
			// else branch exists.
			var ex = e.ExceptionObject as Exception;

			if (ex != null)
			{
				if (_loggerConfigured)
				{
					var logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
					logger.Fatal("Unexpected thread exception occurred.", ex);
				}

				MessageBox.Show(String.Format("Unexpected thread exception occurred. {0}", ex));
			}
			else
			{
				if (_loggerConfigured)
				{
					var logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
					logger.Fatal("Unexpected thread exception occurred.(Unknown error)");
				}

				MessageBox.Show("Unexpected thread exception occurred.(Unknown error)");
			}
		}

		private static void app_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
		{
			// e.Handled is left unset, so after the message box the exception keeps propagating.
			if (e.Exception != null)
			{
				if (_loggerConfigured)
				{
					var logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
					logger.Fatal("Unexpected UI exception occurred.", e.Exception);
				}

				MessageBox.Show(String.Format("Unexpected UI exception occurred. {0}", e.Exception));
			}
			else
			{
				if (_loggerConfigured)
				{
					var logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
					logger.Fatal("Unexpected UI exception occurred.(Unknown error)");
				}

				MessageBox.Show("Unexpected UI exception occurred.(Unknown error)");
			}
		}
	}
}
