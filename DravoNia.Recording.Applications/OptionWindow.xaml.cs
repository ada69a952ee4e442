/*
 * Edits recording options: resolution, frame rate, JPEG quality, recorder mode, save folder,
 * status drawing, frame interpolation and a recording shortcut key. The choice lists are built
 * once per process from the enums and presets and shared by every window. The constructor loads
 * the controls from the settings and the facade. Most values are written back to the settings only
 * in Window_Closed, and Window_Closing keeps the window open until the folder names an existing
 * directory. The shortcut key is saved as soon as it is pressed, and the recorder mode and status
 * drawing go to the facade at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DravoNia.Recording.Facades;
using Microsoft.WindowsAPICodePack.Dialogs;
using VirtualKey = DravoNia.Utils.Interop.User32.VirtualKey;

#pragma warning disable 1591

namespace DravoNia.Recording.Applications
{
    /// <summary>
    /// オプションウィンドウ
    /// </summary>
    public partial class OptionWindow
    {
        /// <summary>
        /// 関連づけられているファサード
        /// </summary>
        private readonly RecordingFacade _facade;

        /// <summary>
        /// 解像度のコレクション
        /// </summary>
        private static readonly IList<TextWith<ResolutionPreset>> ResolutionList = new List<TextWith<ResolutionPreset>>();

        /// <summary>
        /// FPSのコレクション
        /// </summary>
        private static readonly IList<TextWith<FpsPreset>> FpsList = new List<TextWith<FpsPreset>>();

        /// <summary>
        /// Jpeg Qualityのコレクション
        /// </summary>
        private static readonly IList<TextWith<int>> QualityList = new List<TextWith<int>>();

        /// <summary>
        /// Recorder modes with their display text; the current mode comes from the facade, not from
        /// the settings.
        /// </summary>
        private static readonly IList<TextWith<RecorderMode>> RecorderModeList = new List<TextWith<RecorderMode>>();



        /// <summary>
        /// Runs once per type, so every OptionWindow shares these lists; the enum entries follow
        /// Enum.GetValues, which orders them by underlying value.
        /// </summary>
        static OptionWindow()
        {
            foreach (ResolutionPreset preset in Enum.GetValues(typeof(ResolutionPreset)))
            {
                ResolutionList.Add(new TextWith<ResolutionPreset>(ResolutionPresetTranslator.PresetToString(preset), preset));
            }
            foreach (FpsPreset preset in Enum.GetValues(typeof(FpsPreset)))
            {
                FpsList.Add(new TextWith<FpsPreset>(FpsPresetTranslator.PresetToString(preset), preset));
            }
            foreach (int quality in JpegQualityPreset.Enumerate())
            {
                // Quality numbers are displayed in the current UI culture's format.
                QualityList.Add(new TextWith<int>(quality.ToString(CultureInfo.CurrentUICulture), quality));
            }
            foreach (RecorderMode mode in Enum.GetValues(typeof(RecorderMode)))
            {
                RecorderModeList.Add(new TextWith<RecorderMode>(RecorderModeTranslator.RecorderModeToString(mode), mode));
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="facade"></param>
        public OptionWindow(RecordingFacade facade)
        {
            // Set before any control value is assigned, because the Checked and SelectionChanged
            // handlers below call the facade.
            _facade = facade;

            InitializeComponent();

            ComboBoxResolution.DataContext = ResolutionList;
            // The settings store the preset as an int; PresetAt turns it back into the enum value
            // the list holds.
            ComboBoxResolution.SelectedValue = ResolutionPresetConverter.PresetAt(Properties.Settings.Default.ResolutionPreset);

            ComboBoxFps.DataContext = FpsList;
            ComboBoxFps.SelectedValue = FpsPresetConverter.PresetAt(Properties.Settings.Default.FpsPreset);

            ComboBoxQuality.DataContext = QualityList;
            // The stored quality goes through JpegQualityPreset.Clip before it is matched against
            // the values in QualityList.
            ComboBoxQuality.SelectedValue = JpegQualityPreset.Clip(Properties.Settings.Default.JpegQuality);

            ComboBoxRecorderMode.DataContext = RecorderModeList;

            // Zero means no shortcut has been saved, so the text box is left empty.
            if (Properties.Settings.Default.ShortCutKeyRec != 0)
            {
                TextBoxShortCutKeyRec.Text = ((VirtualKey)Properties.Settings.Default.ShortCutKeyRec).ToString();
            }

            TextBoxFolder.Text = Properties.Settings.Default.SaveDirectoryPath;
            // The check box shows the opposite of the stored SkipStatusDrawing flag.
            CheckBoxStatusDrawing.IsChecked = !Properties.Settings.Default.SkipStatusDrawing;

            ComboBoxRecorderMode.SelectedValue = _facade.RecorderMode;

            CheckBoxVideoFrameInterpolationEnabled.IsChecked = Properties.Settings.Default.IsVideoFrameInterpolationEnabled;
        }

        /// <summary>
        /// フォルダボタンイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonFolder_Click(object sender, RoutedEventArgs e)
        {
            if (!CommonFileDialog.IsPlatformSupported)
            {
                // this means earlier than Windows Vista and we will do nothing
                return;
            }
            using (var dlg = new CommonOpenFileDialog())
            {
                // The picker opens at the folder currently typed; a chosen folder only fills the
                // text box and is saved when the window closes.
                dlg.InitialDirectory = TextBoxFolder.Text;
                dlg.EnsureReadOnly = false;
                dlg.IsFolderPicker = true;
                dlg.AllowNonFileSystemItems = false;
                if (dlg.ShowDialog() == CommonFileDialogResult.Ok)
                {
                    var folder = dlg.FileName;
                    TextBoxFolder.Text = folder;
                }
            }
        }

        /// <summary>
        /// 閉じるボタンイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            Properties.Settings.Default.SaveDirectoryPath = TextBoxFolder.Text;
            // The selections are cast back from the list values to the ints stored in the
            // settings.
            Properties.Settings.Default.ResolutionPreset = (int)(ResolutionPreset)ComboBoxResolution.SelectedValue;
            Properties.Settings.Default.FpsPreset = (int)(FpsPreset)ComboBoxFps.SelectedValue;
            Properties.Settings.Default.JpegQuality = (int)ComboBoxQuality.SelectedValue;
            // A null, indeterminate check state leaves the stored flag unchanged.
            if (CheckBoxStatusDrawing.IsChecked.HasValue)
            {
                Properties.Settings.Default.SkipStatusDrawing = !(CheckBoxStatusDrawing.IsChecked.Value);
            }
            if (CheckBoxVideoFrameInterpolationEnabled.IsChecked.HasValue)
            {
                Properties.Settings.Default.IsVideoFrameInterpolationEnabled = CheckBoxVideoFrameInterpolationEnabled.IsChecked.Value;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling keeps the window open, so Window_Closed only saves a folder that existed
            // when closing was allowed; the empty case gets its own message.
            if (string.IsNullOrEmpty(TextBoxFolder.Text))
            {
                MessageWindow.Show(this, Properties.Resources.OptionWindow_Window_Closing_SelectSavingFolder);
                e.Cancel = true;
            }
            else if (!Directory.Exists(TextBoxFolder.Text))
            {
                MessageWindow.Show(this, Properties.Resources.OptionWindow_Window_Closing_SavingFolderIsNotExist);
                e.Cancel = true;
            }
        }

        private void textBoxShortCutKeyRec_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var key = GetVirtualKey(e);
            // Every key pressed in the box becomes the shortcut and is saved at once, unlike the
            // other options.
            Properties.Settings.Default.ShortCutKeyRec = (int)key;
            TextBoxShortCutKeyRec.Text = key.ToString();
            // Marking the event handled stops the text box from also inserting the typed
            // character.
            e.Handled = true;
        }

        private VirtualKey GetVirtualKey(KeyEventArgs e)
        {
            // With Alt, or for F10, WPF reports Key.System and puts the real key in SystemKey.
            if (e.Key == Key.System)
            {
                return (VirtualKey)KeyInterop.VirtualKeyFromKey(e.SystemKey);
            }
            // While an IME handles input, the real key is in ImeProcessedKey.
            if (e.Key == Key.ImeProcessed)
            {
                return (VirtualKey)KeyInterop.VirtualKeyFromKey(e.ImeProcessedKey);
            }
            return (VirtualKey)KeyInterop.VirtualKeyFromKey(e.Key);
        }

        private void CheckBoxStatusDrawing_OnChecked(object sender, RoutedEventArgs e)
        {
            // Drawing is switched on in the facade at once; the setting itself is written in
            // Window_Closed.
            _facade.SetStatusDrawingEnable(true);
        }

        private void CheckBoxStatusDrawing_OnUnchecked(object sender, RoutedEventArgs e)
        {
            _facade.SetStatusDrawingEnable(false);
        }

        private void ComboBoxRecorderMode_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var mode = (RecorderMode)ComboBoxRecorderMode.SelectedValue;
            // The mode goes to the facade immediately and is not written to the settings here.
            _facade.SetRecorderMode(mode);
        }
        
    }
}

#pragma warning restore 1591
