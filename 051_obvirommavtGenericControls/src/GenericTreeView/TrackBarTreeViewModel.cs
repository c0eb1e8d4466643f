/*
 * Drives a slider for a numeric node. The constructor reads the element's type, min and max to set
 * the slider's range and step. Float nodes step by 0.5 without snapping, other types step by 1
 * with snapping. The slider is hidden when the range cannot be parsed or is 0 to 0. The initial
 * value, given as hex or decimal, is converted to decimal text for TrackValue. Moving the slider
 * sets TrackValue, which passes the same text to Value for validation, and the SetValue override
 * keeps TrackValue in step and raises its change.
 */
using System;
using System.Xml;
using obviro.mm.avt.GenericControls.Utility;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Windows.Threading;

namespace obviro.mm.avt.GenericControls.GenericTreeView
{
    public class TrackBarTreeViewModel : DataNodeTreeViewModel
    {
        #region Property
        string m_valType;
        float m_Minvalue;
        float m_Maxvalue;        
        float m_SmallChange;
        string m_TrackValue;
        bool m_IsSnapToTickEnabled;
        string m_Visisbility;
        public string Visible
        {
            get { return this.m_Visisbility; }
            set {  m_Visisbility = value; }
        }
        public string TrackValue
        {
            get { return this.m_TrackValue; }
            set { SetTrackValue(value); }
        }
        public float SmallUpdate
        {
            get { return this.m_SmallChange; }
            set { m_SmallChange = value; }
        }

        public bool IsInterger
        {
            get { return this.m_IsSnapToTickEnabled; }
            set { m_IsSnapToTickEnabled = value;  }
        }

        public float MinValue
        {
            get { return this.m_Minvalue; }
            set { m_Minvalue = value; }
        }
        public float MaxValue
        {
            get { return this.m_Maxvalue; }
            set { m_Maxvalue = value; }
        }

        #endregion
        public TrackBarTreeViewModel(Utils utilsInstance, GenericTreeViewModel parent, string varName, XmlNode node, string value, DataValueType type, MODIFIED_STATUS isModified)
            :base(utilsInstance, parent, varName, node, value, type, isModified)
        {
            string nmin = "", nmax = "";
            if(node.Attributes["type"] != null)
                m_valType = node.Attributes["type"].Value;
            if(node.Attributes["min"] != null)
                nmin = node.Attributes["min"].Value;
            if(node.Attributes["max"] != null)
                nmax = node.Attributes["max"].Value;
            // The test is against a single space, so a missing min or max arrives here as an empty
            // string. float.Parse rejects it, and the catch hides the slider with a range of 0 to
            // 0.
            if (nmin != " " && nmax != " ")
            {
                try
                {
                    MinValue = float.Parse(nmin);
                    MaxValue = float.Parse(nmax);
                    // A parsed range of 0 to 0 hides the slider but keeps those limits.
                    if (MinValue == 0 && MaxValue == 0)
                    {
                        Visible = "Hidden";
                    }
                }
                catch (Exception)
                {
                    MinValue = 0;
                    MaxValue = 0;
                    Visible = "Hidden";
                }
            }
            else
            {
                MinValue = 0;
                MaxValue = 0;
                Visible = "Hidden";
            }
            
            if (m_valType == "float")
            {                
                SmallUpdate = 0.5f;
                IsInterger = false;
            }
            else
            {
                SmallUpdate = 1;
                IsInterger = true;
            }
            // Every TrackValue assignment below goes through SetTrackValue into Value. The decimal
            // text is therefore validated and, when accepted and different from the stored text,
            // written to the XML during construction. Example for an integer type: "0x1F" gives
            // "31", and "25" stays "25".
            if (value.StartsWith("0x"))
            {
                string tmpStr = value.Substring(2);
                if (m_valType == "float")
                {
                    // The hex bytes are reinterpreted as floats in the platform's byte order, and
                    // the first one is shown. For example, "0x0000803F" gives bytes 00 00 80 3F,
                    // which is 1 on a little-endian machine.
                    var vBytes = ConverterUtils.ConvertHexStringToBytes(tmpStr);
                    var floatArr = new float[vBytes.Length / 4];
                    Buffer.BlockCopy(vBytes, 0, floatArr, 0, vBytes.Length);
                    TrackValue = floatArr[0].ToString();
                }
                else
                {                    
                    // Hex is read as a signed 32-bit number, so eight digits above 7FFFFFFF come
                    // out negative; for example, "0xFFFFFFFF" gives "-1".
                    TrackValue = int.Parse(tmpStr, System.Globalization.NumberStyles.HexNumber).ToString();
                }
            }
            else
            {
                if (m_valType == "float")
                {
                    TrackValue = float.Parse(value).ToString();
                }
                else
                {
                    TrackValue = int.Parse(value).ToString();
                }
            }            
        }

        private void SetTrackValue(string value)
        {
            if (value == m_TrackValue)
            {
                return;
            }            
            // The slider text is stored before validation, so the slider keeps its position even
            // if Value rejects the text.
            m_TrackValue = value;
            Value = value;
        }
        protected override bool SetValue(string value)
        {
            bool valid = base.SetValue(value);
            if (valid)
            {
                // Keeps TrackValue equal to an accepted Value that was set by another route.
                if (m_TrackValue != value)
                {
                    m_TrackValue = value;
                }
                NotifyPropertyChanged("TrackValue");
                NotifyPropertyChanged("DisplayText");
            }
            return valid;
        }
    }
}
