/*
 * Shows the capture devices, lets the user pick one and adjust its level, and saves the choices to
 * the application settings. OnLoaded enumerates the devices, picks a starting device and starts a
 * 10 ms timer. On each tick and on each selection or slider change, ReadyActiveItem lines the open
 * volume object up with the combo box's selection, reopening it when the device changes. The tick
 * mirrors the device level into the slider and draws a peak meter while the mic is enabled. On
 * closing, the timer stops before the volume and the device handles are released.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DravoNia.Recording.Core;
using DravoNia.Utils.SmartScopes;


namespace DravoNia.Recording.Applications
{
    /// <summary>
    /// MicSettingDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class MicSettingDialog : Window
    {
        /// <summary>
        /// Holds every device handle taken in OnLoaded until OnClosing disposes them all together.
        /// </summary>
        private readonly AudioDeviceEnumerator _audioDeviceEnumerator;

        private readonly ResourceHandles _resourceHandles = new ResourceHandles();

        private readonly DispatcherTimer _timer;

        /// <summary>
        /// Device whose volume is open; compared with the combo box's SelectedValue by Id to detect
        /// a changed selection.
        /// </summary>
        private AudioDeviceReference _selected;

        /// <summary>
        /// Volume control opened for _selected; null until a device is chosen and after a device
        /// change.
        /// </summary>
        private AudioVolume _volume;


        public MicSettingDialog(AudioDeviceEnumerator audioDeviceEnumerator)
        {
            _audioDeviceEnumerator = audioDeviceEnumerator;

            InitializeComponent();

            CheckBoxMicOnOff.IsChecked = Properties.Settings.Default.IsMicEnabled;
            StackPanelMicSettings.IsEnabled = Properties.Settings.Default.IsMicEnabled;
            CheckBoxDuckingEnable.IsChecked = Properties.Settings.Default.IsAudioDuckingEnabled;

            // Render priority and a 10 ms interval keep the meter and slider close to the live
            // device state.
            _timer = new DispatcherTimer(DispatcherPriority.Render)
            {
                Interval = TimeSpan.FromMilliseconds(10.0)
            };
            _timer.Tick += _timer_Tick;
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            // Skips any tick still queued after OnClosing has stopped the timer and disposed the
            // volume.
            if (!_timer.IsEnabled)
            {
                return;
            }

            ReadyActiveItem();

            if (_volume != null)
            {
                // A slider change raised here runs SliderVolume_OnValueChanged, which writes the
                // same level back to the device.
                SliderVolume.Value = _volume.Level;
            }

            if (CheckBoxMicOnOff.IsChecked == true)
            {
                if (_volume != null)
                {
                    if (_volume.IsMute)
                    {
                        _volume.IsMute = false;
                    }
                    // The peak is truncated to one decimal, e.g. 0.57 becomes (int)5.7 = 5, then
                    // 0.5.
                    ScaleTransformVolumeIndicator.ScaleX = (int)(_volume.PeakMeter * 10) / 10.0;
                }
            }
            else
            {
                ScaleTransformVolumeIndicator.ScaleX = 0.0;
            }
        }

        private void ReadyActiveItem()
        {
            // A null SelectedValue also counts as a change; if no item is selected, the old
            // _selected is kept and its volume reopened below.
            if (_selected == null || ((string)ComboBoxDevices.SelectedValue != _selected.Id))
            {
                if (_volume != null)
                {
                    _volume.Dispose();
                    _volume = null;
                }

                if (ComboBoxDevices.SelectedItem != null)
                {
                    _selected = (AudioDeviceReference)ComboBoxDevices.SelectedItem;
                }
            }
            if ((_selected != null) && (_volume == null))
            {
                _volume = _selected.OpenVolume();
            }
        }

        private void MicSettingDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            var list = new List<AudioDeviceReference>();
            // The using block releases the enumeration, while each device taken from it stays
            // owned by _resourceHandles.
            using (var availableDevices = _audioDeviceEnumerator.EnumerateCaptureDevices())
            {
                for (int n = 0; n < availableDevices.Count; n++)
                {
                    var device = _resourceHandles.Add(availableDevices.DeviceAt(n));
                    var reference = new AudioDeviceReference(device);
                    list.Add(reference);

                    // An empty saved id never matches, so the default-device rule below decides.
                    if (!string.IsNullOrEmpty(Properties.Settings.Default.MicDeviceId) && string.Equals(Properties.Settings.Default.MicDeviceId, device.Id))
                    {
                        _selected = reference;
                    }

                    // A default device replaces an earlier pick, but never the saved match. Without
                    // either, the first device is kept.
                    if (_selected == null || (device.IsDefault && !string.Equals(Properties.Settings.Default.MicDeviceId, _selected.Id)))
                    {
                        _selected = reference;
                    }
                }
            }

            if (list.Count > 0)
            {
                ComboBoxDevices.DataContext = list;
                if (_selected != null)
                {
                    // Selecting by Id raises ComboBoxDevices_OnSelectionChanged, and the Id is
                    // also saved here directly.
                    ComboBoxDevices.SelectedValue = _selected.Id;
                    Properties.Settings.Default.MicDeviceId = _selected.Id;
                }

                // The timer runs only when at least one device exists.
                _timer.Start();
            }
            else
            {
                // With no devices the mic is switched off and the check box locked; unchecking
                // also runs the Unchecked handler, which disables the settings panel.
                Properties.Settings.Default.IsMicEnabled = false;
                CheckBoxMicOnOff.IsChecked = false;
                CheckBoxMicOnOff.IsEnabled = false;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Stopping first keeps a tick from touching the volume while it is being disposed.
            _timer.Stop();

            if (_volume != null)
            {
                _volume.Dispose();
                _volume = null;
            }
            // The volume was opened from one of these devices, so it is disposed first.
            _resourceHandles.Dispose();
            base.OnClosing(e);
        }

        private void SliderVolume_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ReadyActiveItem();
            // The slider's double is narrowed to the float the volume object takes.
            _volume.Level = (float)e.NewValue;
        }

        private void CheckBoxMicOnOff_OnChecked(object sender, RoutedEventArgs e)
        {
            StackPanelMicSettings.IsEnabled = true;
            Properties.Settings.Default.IsMicEnabled = true;
        }

        private void CheckBoxMicOnOff_OnUnchecked(object sender, RoutedEventArgs e)
        {
            StackPanelMicSettings.IsEnabled = false;
            Properties.Settings.Default.IsMicEnabled = false;
        }

        private void ComboBoxDevices_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ReadyActiveItem();
            if (_selected != null)
            {
                Properties.Settings.Default.MicDeviceId = _selected.Id;
            }
        }

        private void CheckBoxDuckingEnable_Checked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.IsAudioDuckingEnabled = true;
        }

        private void CheckBoxDuckingEnable_Unchecked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.IsAudioDuckingEnabled = false;
        }

    }
}
