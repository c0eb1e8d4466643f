/*
 * A PIN_TYPE with separate IPin sets for inputs and outputs.
 */
namespace obviro.mm.avt.UtilityLib.ModuleDefinitionNS
{
    public interface IPinInfo
    {
        PIN_TYPE PinType { get; }

        IPin InputPins { get; }

        IPin OutputPins { get; }

        void SetPinType(PIN_TYPE pinType);

        IPinInfo Clone();
    }
}
