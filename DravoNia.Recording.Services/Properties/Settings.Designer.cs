#pragma warning disable 1591

namespace DravoNia.Recording.Services.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Dx9DevicePresentAddressCache {
            get {
                return ((string)(this["Dx9DevicePresentAddressCache"]));
            }
            set {
                this["Dx9DevicePresentAddressCache"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Dx9SwapChainPresentAddressCache {
            get {
                return ((string)(this["Dx9SwapChainPresentAddressCache"]));
            }
            set {
                this["Dx9SwapChainPresentAddressCache"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DxgiSwapChainPresentAddressCache {
            get {
                return ((string)(this["DxgiSwapChainPresentAddressCache"]));
            }
            set {
                this["DxgiSwapChainPresentAddressCache"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsSettingUpgraded {
            get {
                return ((bool)(this["IsSettingUpgraded"]));
            }
            set {
                this["IsSettingUpgraded"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Dx9FilePath {
            get {
                return ((string)(this["Dx9FilePath"]));
            }
            set {
                this["Dx9FilePath"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DxgiFilePath {
            get {
                return ((string)(this["DxgiFilePath"]));
            }
            set {
                this["DxgiFilePath"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Dx9DeviceExPresentExAddressCache {
            get {
                return ((string)(this["Dx9DeviceExPresentExAddressCache"]));
            }
            set {
                this["Dx9DeviceExPresentExAddressCache"] = value;
            }
        }
    }
}

#pragma warning restore 1591
