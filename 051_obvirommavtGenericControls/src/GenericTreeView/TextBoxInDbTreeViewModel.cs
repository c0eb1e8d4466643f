/*
 * Shows a node's stored raw value in a second unit next to the raw text. When the element has a
 * showNUnit attribute, the conversion uses the natural-unit helpers and the label from
 * showNUnitlabel. Otherwise the value is converted to dB and labelled "dB". QFactor is passed to
 * every conversion. Editing dBValue converts the text back to raw hex, validates it with the
 * shared Utils against the element's min and max, and writes it to the model. Editing Value goes
 * through the base SetValue and then refreshes the converted text. dB errors have their own flag
 * and tooltip but use the same invalid-node registration as base errors.
 */
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using System;
using System.Xml;

namespace obviro.mm.avt.GenericControls.GenericTreeView
{
    public class TextBoxInDbTreeViewModel : DataNodeTreeViewModel
    {
        #region Property
        int m_qfactor;
        /// <summary>
        /// Holds the converted text. After a rejected dB edit it keeps the typed text while the XML
        /// keeps the old raw value.
        /// </summary>
        string m_dbValue;
        string m_dbLabel;
        public int QFactor { get { return this.m_qfactor; } }
        public string dBValue
        {
            get { return this.m_dbValue; }
            set  { SetdBValue(value); }
        }
        public string dBLabel { get { return this.m_dbLabel; } }

        bool m_showDbError;
        public bool ShowDbError
        {
            get { return this.m_showDbError; }
            set { SetShowDbError(value); }
        }

        string m_dbErrorTooltipText;
        public string DbErrorToolTipText
        {
            get { return this.m_dbErrorTooltipText; }
            set { SetDbErrorToolTipText(value); }
        }
        #endregion

        #region Initialization
        public TextBoxInDbTreeViewModel(Utils utilsInstance, GenericTreeViewModel parent, string varName, XmlNode tag, string value, DataValueType type, int qfactor, MODIFIED_STATUS isModified)
            :base(utilsInstance,parent, varName, tag, value, type, isModified)
        {
            m_qfactor = qfactor;
            // The unit is chosen per element. The same attribute test appears in both setters, so
            // display and write-back use the same conversion.
            if (((XmlElement)Tag).HasAttribute("showNUnit"))
            {
                m_dbValue = Utils.GetNaturalPointvaluefromFixedPoint(type, qfactor, value);
                m_dbLabel = ((XmlElement)Tag).Attributes["showNUnitlabel"].Value.ToString();
            }
            else
            {
                m_dbValue = Utils.GetStringdBValueFromLinearValue(type, qfactor, value);
                m_dbLabel = "dB";
            }
        }
        #endregion

        #region models
        private void SetdBValue(string value)
        {
            // Identical text returns before any conversion or validation.
            if (value == m_dbValue)
            {
                return;
            }
            
            string curValue = Tag.Attributes["value"].Value;
            var nMin = "";
            var nMax = "";

            if (Tag.Attributes["min"] != null)
            {
                nMin = Tag.Attributes["min"].Value;
            }
            if (Tag.Attributes["max"] != null)
            {
                nMax = Tag.Attributes["max"].Value;
            }
            // Stored before conversion, so even failing input stays visible in the dB box.
            m_dbValue = value;
            string err;
            string hexVal = "";  
            string dataType = "";
            // Maps DataType to the type name passed to IsValidValue; an enum value not listed
            // leaves dataType empty.
            if (DataType == DataValueType.BOOLEAN)
                dataType = "boolean";
            else if (DataType == DataValueType.ENUM)
                dataType = "enum";
            else if (DataType == DataValueType.INT16)
                dataType = "int16";
            else if (DataType == DataValueType.INT32)
                dataType = "int32";
            else if (DataType == DataValueType.INT64)
                dataType = "int64";
            else if (DataType == DataValueType.INT8)
                dataType = "int8";
            else if (DataType == DataValueType.UINT16)
                dataType = "uint16";
            else if (DataType == DataValueType.UINT32)
                dataType = "uint32";
            else if (DataType == DataValueType.FLOAT)
                dataType = "float";
            else if (DataType == DataValueType.UNKNOWN)
                dataType = "unknown";

            try
            {
                if (((XmlElement)Tag).HasAttribute("showNUnit"))
                {
                    // Any exception from conversion or validation is reported through the catch
                    // below as a dB error carrying the exception message.
                    hexVal = Utils.GetFixedPointvaluefromNaturalUnit(DataType, QFactor, value);
                }
                else
                {
                    hexVal = Utils.GetStringLinearValueFromdBValue(DataType, QFactor, value);
                }
                bool isValid;
                String wrnMsg = "";
                // A true return means only that validation ran. On this path both error indicators
                // are cleared, yet the model is written only when the converted text is non-empty
                // and isValid is true.
                if (_utilsInstance.IsValidValue(dataType, hexVal, ref wrnMsg, curValue, nMin, nMax, out isValid, out err))
                {
                    if (ShowDbError)
                    {
                        ShowDbError = false;
                        DbErrorToolTipText = null;
                        this.RemoveInvalidDataNode(this);
                    }
                    if(ShowError)
                    {
                        ShowError = false;
                        ErrorToolTipText = null;
                        this.RemoveInvalidDataNode(this);
                    }
                    if(hexVal != "")
                    {
                        if (isValid)
                        {
                            // SetDataToModel bypasses the base SetValue, so no base validation,
                            // paired-field handling or SetValue override runs; Value is raised
                            // explicitly below.
                            SetDataToModel(hexVal);
                        }
                    }
                   
                    NotifyPropertyChanged("dBValue");
                    NotifyPropertyChanged("Value");
                }
                else
                {
                    // err is passed by reference to GetCustomDbErrorMessage, and the error is
                    // shown only if the text is non-empty afterwards.
                    _utilsInstance.GetCustomDbErrorMessage(Tag, DataType, QFactor, nMin, nMax, ref err);
                    if (err != "")
                    {
                        ShowDbError = true;
                        DbErrorToolTipText = err;
                        this.AddInvalidDataNode(this);
                    }
                }               
            }
            catch (Exception e)
            {
                ShowDbError = true;
                DbErrorToolTipText = e.Message;
                this.AddInvalidDataNode(this);
            }
        }

        protected override bool SetValue(string value)
        {
            // For an accepted raw value, the converted text is rebuilt from it and any dB error is
            // cleared, since the raw and converted values now agree.
            bool valid = base.SetValue(value);
            if (valid)
            {
                if (((XmlElement)Tag).HasAttribute("showNUnit"))
                {
                    m_dbValue = Utils.GetNaturalPointvaluefromFixedPoint(DataType, QFactor, value);
                }
                else
                {
                    m_dbValue = Utils.GetStringdBValueFromLinearValue(DataType, QFactor, value);
                }
                if (ShowDbError)
                {
                    ShowDbError = false;
                    DbErrorToolTipText = null;
                    this.RemoveInvalidDataNode(this);
                }
            }
            // Raised even when the value was rejected, so the view reads the unchanged converted
            // text again.
            NotifyPropertyChanged("dBValue");
            return valid;
        }

        private void SetShowDbError(bool value)
        {
            if (value == m_showDbError)
            {
                return;
            }
            m_showDbError = value;
            NotifyPropertyChanged("ShowDbError");
        }

        private void SetDbErrorToolTipText(string value)
        {
            if (value == m_dbErrorTooltipText)
            {
                return;
            }
            m_dbErrorTooltipText = value;
            NotifyPropertyChanged("DbErrorToolTipText");
        }
        #endregion
    }
}
