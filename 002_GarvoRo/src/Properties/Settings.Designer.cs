namespace GarvoRo.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2082")]
        public int metadata_listen_port {
            get {
                return ((int)(this["metadata_listen_port"]));
            }
            set {
                this["metadata_listen_port"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2083")]
        public int command_listen_port {
            get {
                return ((int)(this["command_listen_port"]));
            }
            set {
                this["command_listen_port"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://admin.gallatia.example/api/")]
        public string cmd_base_url {
            get {
                return ((string)(this["cmd_base_url"]));
            }
            set {
                this["cmd_base_url"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("000000000000000000")]
        public string stream_id {
            get {
                return ((string)(this["stream_id"]));
            }
            set {
                this["stream_id"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PAU_USR")]
        public string pau_user_id {
            get {
                return ((string)(this["pau_user_id"]));
            }
            set {
                this["pau_user_id"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PAU_PASS")]
        public string pau_user_password {
            get {
                return ((string)(this["pau_user_password"]));
            }
            set {
                this["pau_user_password"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool debugging {
            get {
                return ((bool)(this["debugging"]));
            }
            set {
                this["debugging"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("STRING")]
        public string metadata_format {
            get {
                return ((string)(this["metadata_format"]));
            }
            set {
                this["metadata_format"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool kick_listeners_on_enable {
            get {
                return ((bool)(this["kick_listeners_on_enable"]));
            }
            set {
                this["kick_listeners_on_enable"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("hh\\:mm\\:ss\\.ff")]
        public string duration_format {
            get {
                return ((string)(this["duration_format"]));
            }
            set {
                this["duration_format"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://admin.gallatia.example/api/v2/metadata/")]
        public string meta_base_url {
            get {
                return ((string)(this["meta_base_url"]));
            }
            set {
                this["meta_base_url"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://api.ipify.org/")]
        public string public_ip_url {
            get {
                return ((string)(this["public_ip_url"]));
            }
            set {
                this["public_ip_url"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("127.0.0.1")]
        public string command_allowed_ip {
            get {
                return ((string)(this["command_allowed_ip"]));
            }
            set {
                this["command_allowed_ip"] = value;
            }
        }
    }
}
