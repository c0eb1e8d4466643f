namespace obviro.mm.avt.CodecFeaturePlugin.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up the definitions this plugin ships.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("obviro.mm.avt.CodecFeaturePlugin.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   The ModuleDefinitions entry of the resources.
        /// </summary>
        internal static string ModuleDefinitions {
            get {
                return ResourceManager.GetString("ModuleDefinitions", resourceCulture);
            }
        }

        /// <summary>
        ///   The InterfaceDefinitions entry of the resources.
        /// </summary>
        internal static string InterfaceDefinitions {
            get {
                return ResourceManager.GetString("InterfaceDefinitions", resourceCulture);
            }
        }

        /// <summary>
        ///   The whs9410_meta_info entry of the resources.
        /// </summary>
        internal static string whs9410_meta_info {
            get {
                return ResourceManager.GetString("whs9410_meta_info", resourceCulture);
            }
        }
    }
}
