namespace CodecPlugin.Properties
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CodecPlugin.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string acdb_abview_9340
        {
            get
            {
                return ResourceManager.GetString("acdb_abview_9340", resourceCulture);
            }
        }

        public static string acdb_abview_anc_9340
        {
            get
            {
                return ResourceManager.GetString("acdb_abview_anc_9340", resourceCulture);
            }
        }

        public static string ADIE_Register_Definitions
        {
            get
            {
                return ResourceManager.GetString("ADIE_Register_Definitions", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap bongo_diagram
        {
            get
            {
                object obj = ResourceManager.GetObject("bongo_diagram", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string default_anc_9340
        {
            get
            {
                return ResourceManager.GetString("default_anc_9340", resourceCulture);
            }
        }

        public static string default_event_9340
        {
            get
            {
                return ResourceManager.GetString("default_event_9340", resourceCulture);
            }
        }

        public static string Definition_Interfaces
        {
            get
            {
                return ResourceManager.GetString("Definition_Interfaces", resourceCulture);
            }
        }

        public static string Defintions_IDs
        {
            get
            {
                return ResourceManager.GetString("Defintions_IDs", resourceCulture);
            }
        }

        public static string PathVisualizerBlocks
        {
            get
            {
                return ResourceManager.GetString("PathVisualizerBlocks", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap tavil_diagram
        {
            get
            {
                object obj = ResourceManager.GetObject("tavil_diagram", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string wcd9340_meta_info
        {
            get
            {
                return ResourceManager.GetString("wcd9340_meta_info", resourceCulture);
            }
        }
    }
}
