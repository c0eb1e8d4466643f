/*
 * Copies a parameter definition's name and ID, plus a string form of that ID, into properties that
 * are set once in the constructor and have no setters.
 */
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.ComponentModel;

namespace obviro.mm.avt.ObteRa.DnDDesigners
{
    internal class ParamInfoViewModel : INotifyPropertyChanged
    {
        private string _paramName;
        private uint _paramId;
        private string _paramIdStr;
       
        public string ParamName { get { return _paramName; } }

        public uint ParamId { get { return _paramId; } }

        public string ParamIdStr { get { return _paramIdStr; } }   

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // Copying the event to a local first means a handler removed between the null check
            // and the call cannot cause a null invocation.
            var handler = PropertyChanged;

            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }      

        public ParamInfoViewModel(IParamDefinition paramDefinition)
        {
            _paramName = paramDefinition.ParamName;
            _paramId = paramDefinition.ParamId;
            // Built from the ID just copied, so both ID properties describe the same value.
            _paramIdStr = ConverterUtils.ConvertIDUInt32ToStr(_paramId); 
        }        
    }
}
