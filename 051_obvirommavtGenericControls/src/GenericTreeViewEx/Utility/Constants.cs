/*
 * Maps each element policy to the font weight its tree node is drawn with: BASIC elements appear
 * semi-bold and ADVANCED ones regular.
 */
using System.Collections.Generic;

using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System.Windows;


namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility
{
    class Constants
    {
        public Constants() { }
        public static Dictionary<ELEMENT_POLICY, FontWeight> ElementPolicyToFontWeightMap = new Dictionary<ELEMENT_POLICY, FontWeight>
        {
            { ELEMENT_POLICY.ADVANCED, FontWeights.Regular},
            { ELEMENT_POLICY.BASIC, FontWeights.SemiBold}
        };
    }
}
