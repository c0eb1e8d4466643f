namespace obviro.mm.avt.CodecPlugin.Dirana3.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("obviro.mm.avt.CodecPlugin.Dirana3.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string dirana3_meta_info {
            get {
                return ResourceManager.GetString("dirana3_meta_info", resourceCulture);
            }
        }
        
        internal static string Definitions_IDs {
            get {
                return ResourceManager.GetString("Definitions_IDs", resourceCulture);
            }
        }

        internal static string TableDefinitions {
            get {
                return ResourceManager.GetString("TableDefinitions", resourceCulture);
            }
        }
        
        internal static string Supported_Codec_Features {
            get {
                return ResourceManager.GetString("Supported_Codec_Features", resourceCulture);
            }
        }
    }
}
