using System;
using System.Xml;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.CodecPlugin.RealtimeTuning.ViewModels
{
    /// <summary>
    /// A register bit field edited as a number.
    /// </summary>
    public class TextBoxViewModel : BaseElementViewModel
    {
        private TextBoxViewModel(string name, uint bitMask, Action<uint, uint> onElementChanged)
            : base(name, bitMask, onElementChanged)
        {
        }

        /// <summary>
        /// The field node names the field ("name") and its bits in the register ("mask").
        /// </summary>
        public static TextBoxViewModel GetInstance(XmlNode elementNode, Action<uint, uint> onElementChanged)
        {
            return new TextBoxViewModel(elementNode.Attributes["name"].Value,
                ConverterUtils.ConvertStringToUI32(elementNode.Attributes["mask"].Value), onElementChanged);
        }
    }
}
