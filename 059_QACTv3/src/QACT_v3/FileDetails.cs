using System.Linq;

namespace QACT_v3
{
    /// <summary>
    /// Provides information about a file as retrieved from the Show File Details view
    /// </summary>
    class FileDetails
    {

        public string fileName { get; set; }
        public string sizeBytes { get; set; }
        public string swp { get; set; }
        public string swp2 { get; set; }
        public string version { get; set; }
        public string codec { get; set; }
        public string modified { get; set; }
        public bool isReadonly { get; set; }
        /// <summary>
        /// Set only through the constructor, unlike the other properties, which callers may change.
        /// </summary>
        public bool isSWPNameEditable { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileDetails"/> class.
        /// </summary>
        /// <param name="_fName">Name of the _f.</param>
        /// <param name="_size">The _size.</param>
        /// <param name="_swp">The _swp.</param>
        /// <param name="_swp2">The _swp2.</param>
        /// <param name="_version">The _version.</param>
        /// <param name="_codec">The _codec.</param>
        /// <param name="_modified">The _modified.</param>
        /// <param name="_isReadonly">if set to <c>true</c> [_is readonly].</param>
        /// <param name="_isSWPNameEditable">if set to <c>true</c> [_is SWP name editable].</param>
        public FileDetails(string _fName, string _size, string _swp, string _swp2,
            string _version, string _codec, string _modified, bool _isReadonly, bool _isSWPNameEditable)
        {
            this.isSWPNameEditable = _isSWPNameEditable;
            this.fileName = _fName;
            this.sizeBytes = _size;
            this.swp = _swp;
            this.swp2 = _swp2;
            this.version = _version;
            this.codec = _codec;
            this.modified = _modified;
            this.isReadonly = _isReadonly;

        }
    }
}
