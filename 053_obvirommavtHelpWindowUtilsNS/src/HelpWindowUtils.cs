/*
 * Loads tooltip text for two UI types from an XML resource embedded in this assembly and opens the
 * QACT.chm help file found beside the entry executable. One shared instance from GetInstance holds
 * the tooltip tables and the quick-tip state. InitializeUtils must run before GetToolTipText;
 * otherwise the tables are empty and every lookup returns an empty string. Each table maps a
 * module or UI name to a keyword-to-description dictionary, and a lookup uses the text before the
 * first dot of a keyword as the outer key. The static members switch a window into Win32
 * context-help mode so the user can click a control to get help.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.HelpWindowUtilsNS
{
    /// <summary>
    /// Picks which table GetToolTipText reads: DSP_CALVIEW_UI selects DspUiToolTip and QACT_TOOL_UI
    /// selects QactUiToolTip.
    /// </summary>
    public enum UI_TYPE
    {
        DSP_CALVIEW_UI, 
        QACT_TOOL_UI,
    }
    public class HelpWindowUtils
    {
        /// <summary>
        /// Manifest name of the embedded XML; it must match a resource in the assembly that calls
        /// ReadResourceCallingAssembly, or the load throws.
        /// </summary>
        private const string HelpItems = "obviro.mm.avt.HelpWindowUtilsNS.Resources.HelpItems.xml";

        /// <summary>
        /// Filled by InitializeUtils from HELP_ITEMS/DSP_PARAMETERS/MODULE: module name to a
        /// dictionary of item keyword to description, plus the module's own keyword attribute
        /// stored under the module name.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> DspUiToolTip;
        /// <summary>
        /// Filled the same way from HELP_ITEMS/QACT_UI/UI_NAME, keyed by the UI name attribute.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> QactUiToolTip;

        /// <summary>
        /// Raised with the new value only when ShowQuickTip actually changes; setting the same
        /// value again raises nothing.
        /// </summary>
        public event Action<bool> OnShowQuickTipStatusChanged;

        private bool _showQuickTip = true;
        public bool ShowQuickTip
        {
            get { return _showQuickTip; }
            set
            {
                if (_showQuickTip == value)
                {
                    return;
                }
                _showQuickTip = value;

                if (OnShowQuickTipStatusChanged != null)
                {
                    OnShowQuickTipStatusChanged(_showQuickTip);
                }
            }
        }
        /// <summary>
        /// Index of the quick tip shown last; it lives on the shared instance, so it outlives each
        /// TipsViewer window, and TipsViewer wraps it into 0 to count-1.
        /// </summary>
        private int _showQuickTipIdx = 0;
        public int ShowQuickTipIdx
        {
            get
            {
                return _showQuickTipIdx;
            }
            set
            {
                if (_showQuickTipIdx == value)
                {
                    return;
                } 
                _showQuickTipIdx = value;
            }
        }

        private static HelpWindowUtils _singletonInstance = null;

        /// <summary>
        /// Creates the instance on the first call and returns that same object afterwards, so every
        /// caller shares the tooltip tables and quick-tip state.
        /// </summary>
        public static HelpWindowUtils GetInstance()
        {
            if (_singletonInstance == null)
            {
                _singletonInstance = new HelpWindowUtils();
            }
            return _singletonInstance;
        }


        private HelpWindowUtils()
        {
            DspUiToolTip = new Dictionary<string, Dictionary<string, string>>();
            QactUiToolTip = new Dictionary<string, Dictionary<string, string>>();
        }

        /// <summary>
        /// Initializes the utils
        /// </summary>
        public void InitializeUtils()
        {
            // Clearing first lets a second call reload the tables without duplicate-key errors on
            // the outer dictionaries.
            DspUiToolTip.Clear();
            QactUiToolTip.Clear();

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // Called from this assembly, so GetCallingAssembly inside it resolves to this
                // assembly and finds the embedded resource; its bool result is not checked here.
                ReadResourceCallingAssembly(HelpItems, ref xmlDoc);

                XmlNodeList helpItemform = xmlDoc.SelectNodes("HELP_ITEMS/DSP_PARAMETERS/MODULE");

                if (helpItemform != null)
                {
                    foreach (XmlNode item in helpItemform)
                    {
                        // A MODULE without a name attribute, or an ITEM without keyword or
                        // description, causes a null reference; the catch below logs it and ends
                        // the load, and entries added so far stay in place.
                        string moduleName = item.Attributes.GetNamedItem("name").Value;

                        Dictionary<String, String> toolTipDict = new Dictionary<String, String>();
                        XmlNodeList childNodes = item.SelectNodes("ITEM");

                        foreach (XmlNode node in childNodes)
                        {
                            // Add throws on a repeated keyword within one module, and the outer
                            // Add throws on a repeated module name; both end the load in the same
                            // way.
                            toolTipDict.Add(node.Attributes.GetNamedItem("keyword").Value,
                                node.Attributes.GetNamedItem("description").Value);

                        }
                        // The optional keyword attribute on the module element is stored under the
                        // module name, e.g. name="EQ" keyword="K" adds EQ → K to EQ's own
                        // dictionary.
                        if (item.Attributes.GetNamedItem("keyword") != null)
                        {
                        toolTipDict.Add(moduleName, item.Attributes.GetNamedItem("keyword").Value);
                        }
                        DspUiToolTip.Add(moduleName, toolTipDict);
                    }
                }

                XmlNodeList nodeList = xmlDoc.SelectNodes("HELP_ITEMS/QACT_UI/UI_NAME");

                if (nodeList != null)
                {
                    foreach (XmlNode oneItem in nodeList)
                    {
                        string uiName = oneItem.Attributes.GetNamedItem("name").Value;

                        Dictionary<String, String> toolTipDict = new Dictionary<String, String>();
                        XmlNodeList childNodes = oneItem.SelectNodes("ITEM");

                        foreach (XmlNode node in childNodes)
                        {
                            toolTipDict.Add(node.Attributes.GetNamedItem("keyword").Value,
                                node.Attributes.GetNamedItem("description").Value);
                        }
                        if (oneItem.Attributes.GetNamedItem("keyword") != null)
                        {
                        toolTipDict.Add(uiName, oneItem.Attributes.GetNamedItem("keyword").Value);
                        }
                        QactUiToolTip.Add(uiName, toolTipDict);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Errors are logged and not rethrown; the tables keep whatever was added before
                // the failure.
                Logger.Instance.LogEx(LogMsgTypes.Error
                                    , GetType().Name
                                    , "Exception in Initializing ToolTipUtils()"
                                    , ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Loads an XML manifest resource from the assembly that called this method into xmlDoc,
        /// creating the document if it is null. It returns true on success; a load error is written
        /// to the console and gives false. A missing resource makes XmlReader.Create throw on the
        /// null stream before the try, so that case reaches the caller as an exception.
        /// </summary>
        public static bool ReadResourceCallingAssembly(string resourceName, ref XmlDocument xmlDoc)
        {
            System.Reflection.Assembly loadedAssembly = System.Reflection.Assembly.GetCallingAssembly();
            Stream manifestResourceStream = loadedAssembly.GetManifestResourceStream(resourceName);            
            XmlReader reader = XmlReader.Create(manifestResourceStream);

            bool result = false;
            try
            {
                if (xmlDoc == null)
                {
                    xmlDoc = new XmlDocument();
                }
                xmlDoc.Load(reader);
                result = true;
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                // Runs whether Load succeeded or not, so the reader and the resource stream are
                // always closed.
                reader.Close();
                manifestResourceStream.Close();
            }

            return result;
        }

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        public static extern bool ReleaseCapture();

        /// <summary>
        /// Standard Win32 values: WM_SYSCOMMAND with wParam SC_CONTEXTHELP puts a window into
        /// context-help mode.
        /// </summary>
        public const int WM_SYSCOMMAND = 0x0112;
        public const int SC_CONTEXTHELP = 0xF180;

        /// <summary>
        /// Invokes ToolTip lookup mode.
        /// The mouse cursor will change to an arrow with a question mark next to it, and the user can click wherever he wants help.
        /// </summary>
        /// <param name="controlHandle"></param>
        public static void ShowSelectionPointer(IntPtr controlHandle)
        {
            // Mouse capture is released first so that context-help mode can take over the mouse.
            ReleaseCapture();
            SendMessage(controlHandle, WM_SYSCOMMAND, (IntPtr)SC_CONTEXTHELP, (IntPtr)0);
        }



        public void ShowHelpWindow(string keyword)
        {
            // QACT.chm is expected in the folder of the entry executable.
            string dir = System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            string filePath = dir + @"\QACT.chm";

            // A null keyword becomes empty, so ShowHelp still opens the index.
            if (keyword == null)
            {
                keyword = "";
            }
            else
            {
                try
                {
                    if (keyword.IndexOf('.') > 0)
                    {
                        keyword.Substring(0, keyword.IndexOf('.'));
                    }
                }
                catch (System.Exception ex)
                {
                    Logger.Instance.LogEx(LogMsgTypes.Error
                                        , GetType().Name
                                        , "Exception in ShowHelpWindow()"
                                        , ex.Message + "\r\n" + ex.StackTrace);
                    return;                    
                }
            }

            System.Windows.Forms.Help.ShowHelp(null, "file:///" + dir + @"\QACT.chm"
                                             , System.Windows.Forms.HelpNavigator.KeywordIndex, keyword);
        }

        /// <summary>
        /// Opens the same help file at its default page, with no keyword.
        /// </summary>
        public void ShowHelpWindow()
        {
            string dir = System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

            System.Windows.Forms.Help.ShowHelp(null, "file:///" + dir + @"\QACT.chm");
        }

        /// <summary>
        /// Returns the ToolTipt text for the specified keyword
        /// </summary>
        /// <param name="keyword">Parameter Keyword</param>
        /// <returns>ToolTip text</returns>
        public string GetToolTipText(UI_TYPE type, string keyword)
        {
            // Null or empty keywords give an empty string, not the no-tooltip message.
            if (keyword == null || keyword == "")
            { 
                return "";
            }

            try
            {
                string nameSpace = "";
                // The keyword needs a dot after at least one character. The part before the first
                // dot selects the outer dictionary, and the whole keyword is the inner key.
                // Example: "EQ.Gain" reads DspUiToolTip["EQ"]["EQ.Gain"], while "Gain" or ".Gain"
                // returns the no-tooltip message.
                if (keyword.IndexOf('.') > 0)
                {
                    nameSpace = keyword.Substring(0, keyword.IndexOf('.'));
                }
                else
                {
                    return "No tooltip available for this parameter";
                }

                string ret = "";
                if (type == UI_TYPE.DSP_CALVIEW_UI)
                {
                    // An unknown module or keyword throws KeyNotFoundException, which is logged
                    // below and yields an empty string.
                    ret = DspUiToolTip[nameSpace][keyword];
                }
                else if (type == UI_TYPE.QACT_TOOL_UI)
                {
                    ret = QactUiToolTip[nameSpace][keyword];
                }

                // Reached with an empty description, or with a UI_TYPE value other than the two
                // handled above.
                if (ret == "")
                {
                    return "No tooltip available for this parameter";
                }

                return ret;
                
            }
            catch (System.Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error
                                    , GetType().Name
                                    , "Exception in GetToolTipText() = " + ex.Message
                                    , ex.StackTrace);
            }
            return "";
        }
    }
}
