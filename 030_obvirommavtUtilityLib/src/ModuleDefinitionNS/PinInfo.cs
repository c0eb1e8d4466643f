/*
 * Groups a pin type with separate input and output pin sets. Clone calls Clone on both pin sets
 * and pairs the copies with the same pin type, so both sets must be non-null before cloning.
 */
namespace obviro.mm.avt.UtilityLib.ModuleDefinitionNS
{
    public class PinInfo : IPinInfo
    {
        public PIN_TYPE PinType { get; private set; }

        public IPin InputPins { get; set; }

        public IPin OutputPins { get; set; }

        public PinInfo(PIN_TYPE type, IPin inputPins, IPin outputPins)
        {
            PinType = type;

            InputPins = inputPins;
            OutputPins = outputPins;
        }

        public void SetPinType(PIN_TYPE pinType)
        {
            PinType = pinType;
        }

        public IPinInfo Clone()
        {
            IPin clonedInputPin = InputPins.Clone();
            IPin clonedOutputPin = OutputPins.Clone();

            return new PinInfo(PinType, clonedInputPin, clonedOutputPin);
        }
    }
}
