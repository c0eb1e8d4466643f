namespace CodecPlugin.Properties {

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
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CodecPlugin.Properties.Resources", typeof(Resources).Assembly);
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

        internal static string ADIE_Register_Definitions {
            get {
                return ResourceManager.GetString("ADIE_Register_Definitions", resourceCulture);
            }
        }
        
        internal static string Definition_Interfaces {
            get {
                return ResourceManager.GetString("Definition_Interfaces", resourceCulture);
            }
        }
        
        internal static string Defintions_IDs {
            get {
                return ResourceManager.GetString("Defintions_IDs", resourceCulture);
            }
        }

        internal static string PathVisualizerBlocks {
            get {
                return ResourceManager.GetString("PathVisualizerBlocks", resourceCulture);
            }
        }

        internal static string whs9410_meta_info {
            get {
                return ResourceManager.GetString("whs9410_meta_info", resourceCulture);
            }
        }
    }
}
