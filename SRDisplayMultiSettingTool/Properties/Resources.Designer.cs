namespace SRDisplayMultiSettingTool.Properties {

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SRDisplayMultiSettingTool.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all resource lookups using this class.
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
        ///   Returns the string like AudioVolume.
        /// </summary>
        public static string AudioVolume {
            get {
                return ResourceManager.GetString("AudioVolume", resourceCulture);
            }
        }

        /// <summary>
        ///   Returns the string like Brightness.
        /// </summary>
        public static string Brightness {
            get {
                return ResourceManager.GetString("Brightness", resourceCulture);
            }
        }

        /// <summary>
        ///   Returns the string like Device Settings.
        /// </summary>
        public static string DeviceSettings {
            get {
                return ResourceManager.GetString("DeviceSettings", resourceCulture);
            }
        }

        /// <summary>
        ///   Returns the string like Display Settings.
        /// </summary>
        public static string DisplaySettings {
            get {
                return ResourceManager.GetString("DisplaySettings", resourceCulture);
            }
        }

        /// <summary>
        ///   Returns the string like Duplicated output.
        /// </summary>
        public static string DuplicatedOutput {
            get {
                return ResourceManager.GetString("DuplicatedOutput", resourceCulture);
            }
        }

        /// <summary>
        ///   Returns the string like Grid.
        /// </summary>
        public static string Grid {
            get {
                return ResourceManager.GetString("Grid", resourceCulture);
            }
        }

        /// <summary>
        ///   Returns the string like Horizontal.
        /// </summary>
        public static string Horizontal {
            get {
                return ResourceManager.GetString("Horizontal", resourceCulture);
            }
        }

        /// <summary>
        ///   Returns the string like Multi Display.
        /// </summary>
        public static string MultiDisplay {
            get {
                return ResourceManager.GetString("MultiDisplay", resourceCulture);
            }
        }

        /// <summary>
        ///   Returns the string like Multi Display Settings.
        /// </summary>
        public static string MultiDisplaySettings {
            get {
                return ResourceManager.GetString("MultiDisplaySettings", resourceCulture);
            }
        }

        /// <summary>
        ///   Returns the string like PC Display Settings.
        /// </summary>
        public static string PCDisplaySettings {
            get {
                return ResourceManager.GetString("PCDisplaySettings", resourceCulture);
            }
        }

        /// <summary>
        ///   Returns the string like Single Display.
        /// </summary>
        public static string SingleDisplay {
            get {
                return ResourceManager.GetString("SingleDisplay", resourceCulture);
            }
        }

        /// <summary>
        ///   Returns the string like Vertical.
        /// </summary>
        public static string Vertical {
            get {
                return ResourceManager.GetString("Vertical", resourceCulture);
            }
        }
    }
}
