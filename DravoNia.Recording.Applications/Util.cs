/*
 * Turns recording enum values into display text and opens Windows sound tools.
 * RecorderModeToString uses localized resource strings for all three modes and throws for any
 * other value, while PresetToString localizes only Original. Each launcher method starts an
 * external process without waiting for it. If the start fails, it logs the failure and shows it in
 * a MessageWindow owned by the given window, without rethrowing.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using System.Reflection;
using log4net;
using System.Diagnostics;
using System.ComponentModel;
using DravoNia.Recording.Facades;
using DravoNia.Recording.Applications.Properties;


namespace DravoNia.Recording.Applications {
    public static class RecorderModeTranslator {
        #region Methods
        /// <summary>
        /// GrabBackBuffer maps to the DirectX_OpenGL string, WindowShot to WindowOnlyTarget and
        /// ScreenShot to Window. Any other value, including an undefined integer cast to
        /// RecorderMode, throws ArgumentOutOfRangeException.
        /// </summary>
        public static string RecorderModeToString(this RecorderMode mode) {
            switch (mode) {
                case RecorderMode.GrabBackBuffer: {
                        return Resources.RecorderModeTranslator_RecorderModeToString_DirectX_OpenGL;
                    }
                case RecorderMode.WindowShot: {
                        return Resources.RecorderModeTranslator_RecorderModeToString_WindowOnlyTarget;
                    }
                case RecorderMode.ScreenShot: {
                        return Resources.RecorderModeTranslator_RecorderModeToString_Window;
                    }
                default: {
                        throw new ArgumentOutOfRangeException();
                    }

            }
        }
        #endregion
    }

    public static class ResolutionPresetTranslator {
        #region Methods
        /// <summary>
        /// Only Original is localized. The rest are fixed labels, e.g. _1280x_720 gives "720p（1280x720）".
        /// Unlike RecorderModeToString, unknown values return "Unknown" instead of throwing.
        /// </summary>
        public static string PresetToString(this ResolutionPreset preset) {
            switch (preset) {
                case ResolutionPreset.Original: {
                        return Resources.ResolutionPresetTranslator_PresetToString_Original;
                    }
                case ResolutionPreset._1920x1080: {
                        return "1080p（1920x1080）";
                    }
                case ResolutionPreset._1280x_720: {
                        return "720p（1280x720）";
                    }
                case ResolutionPreset.__854x_480: {
                        return "480p（854x480）";
                    }
                case ResolutionPreset.__640x_360: {
                        return "360p（640x360）";
                    }
                default:
                    return "Unknown";
            }
        }

        #endregion
    }

    internal static class SoundControlLauncher {
        #region Static Methods

        public static void LaunchVolumeMixer(Window messageOwner) {
            var logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
            try {
                // Process.Start may return null, which a using statement accepts. Otherwise
                // disposing only releases this process's handle, and SndVol keeps running.
                using (Process.Start("SndVol.exe")) {
                }
            }
            catch (Win32Exception ex) {
                // A Win32Exception covers start failures such as a missing executable, and the
                // user sees the exception's own message.
                logger.Error(ex);
                MessageWindow.Show(messageOwner, ex.Message);
            }
            catch (InvalidOperationException ex) {
                logger.Error(ex);
                MessageWindow.Show(messageOwner, ex.Message);
            }
        }

        public static void LaunchSoundControl(Window messageOwner) {
            var logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
            try {
                // The ",,1" argument opens the applet on its tab at index 1 instead of the first
                // tab.
                using (Process.Start("control", "mmsys.cpl,,1")) {
                }
            }
            catch (Win32Exception ex) {
                logger.Error(ex);
                MessageWindow.Show(messageOwner, ex.Message);
            }
            catch (InvalidOperationException ex) {
                logger.Error(ex);
                MessageWindow.Show(messageOwner, ex.Message);
            }
        }

        #endregion
    }
}
