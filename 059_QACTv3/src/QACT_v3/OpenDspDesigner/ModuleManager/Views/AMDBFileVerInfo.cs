/*
 * Holds a major and minor version pair as two unsigned integers, set either through the
 * constructor or through the read-write properties.
 */
using System;
using System.Xml.Serialization;

namespace QACT_v3.OpenDspDesigner.ModuleManager.Views
{
    public class AMDBFileVerInfo
    {
        
        private UInt32 _major;
        public UInt32 Major
        {
            get { return _major; }
            set { _major = value; }
        }
        private UInt32 _minor;
        public UInt32 Minor
        {
            get { return _minor; }
            set { _minor = value; }
        }

        public AMDBFileVerInfo(UInt32 major, UInt32 minor)
        {
            _major = major;
            _minor = minor;
        }
    }
}
