/*
 * Wraps one configurable element as a tree node. The label is the element's display name, or its
 * plain name when the display name is null or empty, and the description is written straight
 * through to the element. The label weight comes from the policy-to-weight map and is kept in a
 * field. That field is set at construction and recomputed whenever SetElementPolicy changes the
 * policy, which also raises a FontWeight change. SetDisplayType forwards to the element and clears
 * the element's children only after the new display type is accepted.
 */
using System.Collections.Generic;
using System.Windows;

using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ConfigurableViews.ViewModels
{
    internal class ConfigElementTreeViewModel : BaseTreeViewModel
    {
        private IConfigurableElement _configurableElement;
        /// <summary>
        /// Cached weight that only InitializeViewModel and UpdateFontWeightBasedOnElementPolicy
        /// write. Changing Policy directly on the element leaves it stale until SetElementPolicy is
        /// called.
        /// </summary>
        private FontWeight _fontWeight;
        public IConfigurableElement ConfigurableElement { get { return _configurableElement; } }
        public override string DisplayText
        {
            get
            {
                if( !string.IsNullOrEmpty( _configurableElement.DisplayName ) )
                {
                    return _configurableElement.DisplayName;
                }
                else
                {
                    return _configurableElement.Name;
                }
            }
        }
        public override string DescriptionText
        {
            get
            {
                return _configurableElement.Description;
            }
            set
            {
                _configurableElement.Description = value;
                RaisePropertyChanged( "DescriptionText" );
            }
        }
        public override FontWeight FontWeight
        {
            get
            {
                return _fontWeight;
            }
        }
        public ConfigElementTreeViewModel( BaseTreeViewModel parentNode, IConfigurableElement displayElement )
            : base( parentNode )
        {
            _configurableElement = displayElement;
            // The element is stored first because the InitializeViewModel override reads its
            // Policy.
            InitializeViewModel();
        }
        protected override void InitializeViewModel()
        {
            base.InitializeViewModel();
            // A policy with no entry in the map falls back to Regular weight instead of throwing
            // on the indexer.
            if( Utility.Constants.ElementPolicyToFontWeightMap.ContainsKey( _configurableElement.Policy ) )
            {
                _fontWeight = Utility.Constants.ElementPolicyToFontWeightMap[_configurableElement.Policy];
            }
            else
            {
                _fontWeight = FontWeights.Regular;
            }
        }
        public bool SetElementPolicy( ELEMENT_POLICY elementPolicy )
        {
            // The policy is stored on the element before the weight update, because the map lookup
            // there indexes by the element's stored Policy.
            _configurableElement.Policy = elementPolicy;
            UpdateFontWeightBasedOnElementPolicy( elementPolicy );
            return true;
        }
        private void UpdateFontWeightBasedOnElementPolicy( ELEMENT_POLICY elementPolicy )
        {
            if( Utility.Constants.ElementPolicyToFontWeightMap.ContainsKey( elementPolicy ) )
            {
                _fontWeight = Utility.Constants.ElementPolicyToFontWeightMap[_configurableElement.Policy];
            }
            else
            {
                _fontWeight = FontWeights.Regular;
            }
            // Raised on every call, so bound labels re-read FontWeight even when the weight did
            // not change.
            RaisePropertyChanged( "FontWeight" );
        }
        public bool SetDisplayType( DISPLAY_TYPE displayType, out string errorMsg )
        {
            // The && short-circuits, so the children list is cleared only when SetDisplayType
            // succeeds. The result is true only when both calls return true, and errorMsg comes
            // from SetDisplayType alone.
            return ( _configurableElement.SetDisplayType( displayType, out errorMsg ) && _configurableElement.SetChildrenList(null) );
        }
    }
}
