using System;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView
{
    /// <summary>
    /// This class HOLDs the alias name and the version of an interface ID.
    /// </summary>
    internal class InterfaceNameVersion
    {
        /// <summary>
        /// Both fields are set only in the constructor and have no setters, so an instance never
        /// changes after it is created.
        /// </summary>
        private string _aliasName;
        private uint _version;

        /// <summary>
        /// Getter for alias name.
        /// </summary>
        public string AliasName
        {
            get
            {
                return _aliasName;
            }
        }

        /// <summary>
        /// Getter for version.
        /// </summary>
        public string Version
        {
            get
            {
                // X4 pads to at least four upper-case hex digits but never truncates, so 26 gives
                // "0x001A" and 74565 gives "0x12345".
                return "0x" + _version.ToString("X4");
            }
        }

        /// <summary>
        /// Constructor for InterfaceNameVersion.
        /// </summary>
        /// <param name="aliasName">Alias name to be stored.</param>
        /// <param name="version">Version to be stored. It will be shown as hex.</param>
        public InterfaceNameVersion(string aliasName, uint version)
        {
            _aliasName = aliasName;
            _version = version;
        }
    }
}
