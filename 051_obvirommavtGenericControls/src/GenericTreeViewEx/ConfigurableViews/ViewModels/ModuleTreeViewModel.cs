/*
 * Tree node for a module definition, labelled by ModuleDisplayName in SemiBold, with a description
 * setter that writes ModuleDescription and raises DescriptionText. At construction it adds one
 * InterfaceTreeViewModel child per parameter definition, in the order ParamDefinitions yields
 * them. Each of those children builds its own subtree in its constructor, so creating this node
 * builds the whole tree beneath it.
 */
using System.Windows;

using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ConfigurableViews.ViewModels
{
    internal class ModuleTreeViewModel : BaseTreeViewModel
    {
        private IModuleDefinition _moduleDefinition;
        public IModuleDefinition ModuleDefinition { get { return _moduleDefinition; } }
        public override string DisplayText
        {
            get
            {
                return _moduleDefinition.ModuleDisplayName;
            }
        }
        public override string DescriptionText
        {
            get
            {
                return _moduleDefinition.ModuleDescription;
            }
            set
            {
                _moduleDefinition.ModuleDescription = value;
                RaisePropertyChanged( "DescriptionText" );
            }
        }
        public override FontWeight FontWeight
        {
            get
            {
                return FontWeights.SemiBold;
            }
        }

        public ModuleTreeViewModel( BaseTreeViewModel parentNode, IModuleDefinition moduleDefintion )
            : base( parentNode )
        {
            _moduleDefinition = moduleDefintion;
            InitializeViewModel();
        }
        protected override void InitializeViewModel()
        {
            base.InitializeViewModel();
            foreach( var paramDefinition in _moduleDefinition.ParamDefinitions )
            {
                // No factory call or null check here: every parameter definition becomes a child
                // node.
                _childNodes.Add( new InterfaceTreeViewModel( this, paramDefinition ) );
            }
        }
    }
}
