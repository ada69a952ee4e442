/*
 * A window that uploads a list of files to YouTube with a given account and metadata, showing
 * progress as it goes. The upload task is created in the constructor and started on Loaded.
 * Progress events update the counters and the bar, and completion shows a message and closes the
 * window. Closing while the upload runs cancels it and defers the close. Closed detaches the
 * handlers and disposes the runner.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using log4net;
using DravoNia.Recording.Applications.Properties;
using DravoNia.Uploading;
using DravoNia.Utils.Threading;

namespace DravoNia.Recording.Applications
{

	public partial class YoutubeUploadWindow
	{
		private readonly ILog _log;

		private readonly IProgressiveTask<NullResult> _task;
		private readonly ProgressiveTaskRunner<NullResult> _uploader;

		public YoutubeUploadWindow(YoutubeAccount account, YoutubeServiceClient serviceClient, YoutubeMetadata metadata, IList<string> files)
		{
			_log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

			InitializeComponent();

			_task = serviceClient.CreateMultiUploadTask(account, metadata, files);
            _uploader = new ProgressiveTaskRunner<NullResult>();
            _uploader.ProgressReported += _uploader_ProgressReported;
            _uploader.RunCompleted += _uploader_RunCompleted;
		}

        /// <summary>
        /// A failure and a success each show a message, while a cancellation closes silently;
        /// closing here finishes a close deferred by Window_Closing.
        /// </summary>
        private void _uploader_RunCompleted(object sender, RunCompletedEventArgs<NullResult> e)
        {
            if (e.Exception != null)
            {
                _log.Error(e.Exception);
                MessageWindow.Show(this, Properties.Resources.YoutubeUploadWindow__uploader_RunCompleted_Upload_to_Youtube_has_failed);
            }
            else if (!e.IsCancelled)
            {
                MessageWindow.Show(this, Properties.Resources.YoutubeUploadWindow__uploader_RunCompleted_UploadingCompleted);
            }

            Close();
        }

        private void _uploader_ProgressReported(object sender, ProgressReportedEventArgs e)
        {
            // Progress of any other type is ignored.
            YoutubeMultiUploadProgress progress = e.Progress as YoutubeMultiUploadProgress;
            if (progress == null)
                return;

            // For example, "2 / 5" after two of five files.
            TextBlockTotalProgress.Text = string.Format("{0} / {1}", progress.UploadedCount, progress.TotalCount);
            TextBlockCurrentName.Text = progress.CurrentName;

            // The bar is fixed at 0 to 100 and shows the percentage for the current file only.
            ProgressBarBytes.Minimum = 0;
            ProgressBarBytes.Maximum = 100;
            ProgressBarBytes.Value = progress.CurrentProgress.ProgressPercentage;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			_uploader.RunAsync(_task);
		}

		private void Window_Closed(object sender, EventArgs e)
		{
		    _uploader.ProgressReported -= _uploader_ProgressReported;
            _uploader.RunCompleted -= _uploader_RunCompleted;
            _uploader.Dispose();
		}
        
        /// <summary>
        /// Cancels a running upload and vetoes the close until the completion handler closes the
        /// window.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (_uploader.IsRunning)
            {
                _uploader.CancelAsync();
                e.Cancel = true;
            }
        }
	}
}
