using System;
using System.Collections.Generic;
using System.Xml;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.CodecPlugin.RealtimeTuning.ViewModels
{
    /// <summary>
    /// A register bit field chosen from named values.
    /// </summary>
    public class ComboBoxViewModel : BaseElementViewModel
    {
        private Dictionary<string, uint> m_options = new Dictionary<string, uint>();

        /// <summary>
        /// Name to field value of each choice, in the order of the definition.
        /// </summary>
        public Dictionary<string, uint> Options
        {
            get { return m_options; }
        }

        private ComboBoxViewModel(string name, uint bitMask, Action<uint, uint> onElementChanged)
            : base(name, bitMask, onElementChanged)
        {
        }

        /// <summary>
        /// The field node names the field ("name") and its bits ("mask"); each child is one choice
        /// with its "name" and "value".
        /// </summary>
        public static ComboBoxViewModel GetInstance(XmlNode elementNode, Action<uint, uint> onElementChanged)
        {
            ComboBoxViewModel comboBoxViewModel = new ComboBoxViewModel(elementNode.Attributes["name"].Value,
                ConverterUtils.ConvertStringToUI32(elementNode.Attributes["mask"].Value), onElementChanged);
            foreach (XmlNode optionNode in elementNode.ChildNodes)
            {
                if (optionNode.NodeType == XmlNodeType.Element)
                {
                    comboBoxViewModel.m_options[optionNode.Attributes["name"].Value] = ConverterUtils.ConvertStringToUI32(optionNode.Attributes["value"].Value);
                }
            }
            return comboBoxViewModel;
        }
    }
}
